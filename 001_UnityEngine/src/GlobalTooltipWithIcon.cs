using UnityEngine;
using UnityEngine.UI;

/// <summary> A global notice with an icon and a name: an item gained or lost (with its amount), a character joined. </summary>
public class GlobalTooltipWithIcon : AbstractGlobalTooltip
{
	[SerializeField] private Image icon = null;
	[SerializeField] private LocalizedText nameLabel = null;
	[SerializeField] private Text amountLabel = null;

	public void SetupItem(BaseItemEntity entity, int delta)
	{
		Setup(entity.IconName, entity.NameLocaleKey, (delta > 0 ? "+" : "") + delta);
	}

	public void SetupItem(CharacterEntity entity)
	{
		Setup(entity.IconName, entity.NameLocaleKey, string.Empty);
	}

	private void Setup(string iconName, string nameLocaleKey, string amount)
	{
		if (icon != null)
		{
			icon.sprite = Resources.Load<Sprite>(iconName);
		}
		if (nameLabel != null)
		{
			nameLabel.LocaleKey = nameLocaleKey;
		}
		if (amountLabel != null)
		{
			amountLabel.text = amount;
			amountLabel.gameObject.SetActive(amount.Length > 0);
		}
	}
}
