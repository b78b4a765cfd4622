/*
 * Rebuilds the weakness row from a hidden template on each Setup. Old copies are destroyed, then
 * one copy is made per dictionary entry. A known weakness shows its entity's icon and factor; any
 * other shows the unknown sprite and "?".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary> A popup tooltip's row of weaknesses: the icon and damage factor of each known one, "?" for the others. </summary>
public class PopupTooltipWeaknesses : AbstractUIItem
{
	[SerializeField] private RectTransform layout = null;
	[SerializeField] private Image iconTemplate = null;
	[SerializeField] private Sprite unknownSprite = null;

	private readonly List<GameObject> items = new List<GameObject>();

	public void Setup(Dictionary<ECharacterWeakness, float> weaknesses, HashSet<ECharacterWeakness> known)
	{
		// Clearing runs first, so a Setup with null weaknesses or no template leaves the row
		// empty.
		foreach (GameObject item in items)
		{
			Destroy(item);
		}
		items.Clear();
		if (iconTemplate == null || weaknesses == null)
		{
			return;
		}
		iconTemplate.gameObject.SetActive(false);

		List<CharacterWeaknessEntity> entities = GameDictionaries.GetAllDictionaryObjects<int, CharacterWeaknessEntity>();
		foreach (KeyValuePair<ECharacterWeakness, float> weakness in weaknesses)
		{
			bool isKnown = known != null && known.Contains(weakness.Key);
			CharacterWeaknessEntity entity = entities.Find(x => x.Weakness == weakness.Key);

			Image icon = Instantiate(iconTemplate, layout != null ? layout : transform);
			icon.gameObject.SetActive(true);
			// A known weakness without a matching entity gets the unknown sprite but still shows
			// its factor.
			icon.sprite = isKnown && entity != null ? Resources.Load<Sprite>(entity.IconName) : unknownSprite;
			Text label = icon.GetComponentInChildren<Text>();
			if (label != null)
			{
				// "0.##" drops trailing zeros: 1.5 gives "x1.5" and 2.0 gives "x2".
				label.text = isKnown ? "x" + weakness.Value.ToString("0.##") : "?";
			}
			items.Add(icon.gameObject);
		}
	}
}
