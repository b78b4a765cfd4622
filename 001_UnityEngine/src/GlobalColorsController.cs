/*
 * Serves the UI's button, gradient-text and glowing text-button color sets through static
 * GetColors overloads, one per color-type enum. Awake stores the component as the static instance.
 * Each lookup scans that instance's serialized array and returns the first set whose colorType
 * matches, so with duplicates the earlier entry wins. It returns the type's empty set when no
 * instance has woken yet or nothing matches.
 */
using UnityEngine;

/// <summary> The UI's color sets by type, serialized on the object that holds them; an empty set when there is none. </summary>
public class GlobalColorsController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the last instance to wake replaces any earlier one.
	/// </summary>
	private static GlobalColorsController instance = null;

	[SerializeField] private GlobalButtonColor[] buttonColors = new GlobalButtonColor[0];
	[SerializeField] private GlobalGradientTextColor[] gradientTextColors = new GlobalGradientTextColor[0];
	[SerializeField] private GlobalTextButtonWithGlowColor[] textButtonWithGlowColors = new GlobalTextButtonWithGlowColor[0];

	private void Awake()
	{
		instance = this;
	}

	public static GlobalButtonColor GetColors(EGlobalButtonColorType type)
	{
		if (instance != null)
		{
			foreach (GlobalButtonColor colors in instance.buttonColors)
			{
				if (colors.colorType == type) return colors;
			}
		}
		return GlobalButtonColor.empty;
	}

	public static GlobalGradientTextColor GetColors(EGlobalGradientTextColorType type)
	{
		if (instance != null)
		{
			foreach (GlobalGradientTextColor colors in instance.gradientTextColors)
			{
				if (colors.colorType == type) return colors;
			}
		}
		return GlobalGradientTextColor.empty;
	}

	public static GlobalTextButtonWithGlowColor GetColors(EGlobalTextButtonWithGlowColorType type)
	{
		if (instance != null)
		{
			foreach (GlobalTextButtonWithGlowColor colors in instance.textButtonWithGlowColors)
			{
				if (colors.colorType == type) return colors;
			}
		}
		return GlobalTextButtonWithGlowColor.empty;
	}
}
