using System.Collections.Generic;
using UnityEngine;

// The banter of one battle side: one phrase at a time, shown by the HUD through the global banter events.
// Phrases said when a character is damaged or takes its turn are the locale keys under "Banters/Battle/Damaged/" and ".../Selected/".
public class BanterSubController : MonoBehaviour
{
	private const float BANTER_DURATION = 3f;
	private const string DAMAGED_PREFIX = "Banters/Battle/Damaged/";
	private const string SELECTED_PREFIX = "Banters/Battle/Selected/";

	private BanterInfo current;
	private float hideTime;

	public bool ShowBanter(string localeKey, IBanterPosition position)
	{
		if (string.IsNullOrEmpty(localeKey) || position == null || !position.valid)
		{
			return false;
		}
		Hide();
		current = new BanterInfo(localeKey, position);
		hideTime = Time.time + BANTER_DURATION;
		if (GlobalBanterController.onBanterAdded != null)
		{
			GlobalBanterController.onBanterAdded(current);
		}
		return true;
	}

	public void OnCharacterDamaged(Character character)
	{
		ShowRandomBanter(DAMAGED_PREFIX, character);
	}

	public void OnCharacterSelected(Character character)
	{
		ShowRandomBanter(SELECTED_PREFIX, character);
	}

	private void ShowRandomBanter(string prefix, Character character)
	{
		if (current != null)
		{
			return;
		}
		var keys = new List<string>();
		LocaleResources.GetKeysByPrefix(prefix, keys);
		if (keys.Count > 0)
		{
			ShowBanter(keys.ToArray().Random(), new CharacterBanterPosition(character));
		}
	}

	private void Update()
	{
		if (current != null && (Time.time >= hideTime || !current.position.valid))
		{
			Hide();
		}
	}

	private void OnDestroy()
	{
		Hide();
	}

	private void Hide()
	{
		if (current != null)
		{
			var info = current;
			current = null;
			if (GlobalBanterController.onBanterRemoved != null)
			{
				GlobalBanterController.onBanterRemoved(info);
			}
		}
	}
}
