/*
 * Tooltip panel that checks every frame which InventoryItemTooltipTrigger is under the mouse and
 * shows that item's localized name, type and description, clearing the labels when there is none.
 * Lookups and label writes happen only when the shown item changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemTooltipPanel : MonoBehaviour
{
    [SerializeField]
    private Text nameLabel;

    [SerializeField]
    private Text typeLabel;

    [SerializeField]
    private Text descriptionLabel;

    private ItemInfo currentItemInfo;

    private void Awake()
    {
        // currentItemInfo already starts as null, so without immediately the null call would be
        // skipped and the labels would keep their scene text.
        ApplyItemInfo(null, true);
    }

	private void Update()
	{
		InventoryItemTooltipTrigger mouseOver = UniversalInput.GetMouseOver<InventoryItemTooltipTrigger>(1);
		if (mouseOver != null)
		{
			ApplyItemInfo(mouseOver.GetItemInfo());
		}
		else
		{
			ApplyItemInfo(null);
		}
	}

	public void ApplyItemInfo(ItemInfo itemInfo, bool immediately = false)
	{
		// The check compares references, so hovering the same item on later frames skips the
		// dictionary lookup and localization.
		if (currentItemInfo != itemInfo || immediately)
		{
			currentItemInfo = itemInfo;
			if (itemInfo != null)
			{
				BaseItemEntity baseItemEntityById = GameDictionaries.GetBaseItemEntityById(itemInfo.itemId);
				string nameText = Item.ToLocalizedName(baseItemEntityById);
				string typeText = Item.ToLocalizedType(baseItemEntityById);
				string descriptionText = Item.ToLocalizedDescription(baseItemEntityById);
				SetItemInfo(nameText, typeText, descriptionText);
			}
			else
			{
				SetItemInfo(string.Empty, string.Empty, string.Empty);
			}
		}
	}

	private void SetItemInfo(string nameText, string typeText, string descriptionText)
	{
		if (nameLabel != null)
		{
			// The name is shown upper case and the type lower case, whatever case the localized
			// strings have.
			nameLabel.text = nameText.ToUpperInvariant();
		}
		if (typeLabel != null)
		{
			typeLabel.text = typeText.ToLowerInvariant();
		}
		if (descriptionLabel != null)
		{
			descriptionLabel.text = descriptionText;
		}
	}
}
