/*
 * Shows one inventory slot. SetupItem stores the ItemInfo and fills the icon and count label from
 * the item dictionary. A null info shows the empty-slot icon from GetEmptyIcon. An unknown item id
 * clears both the icon and the label. A known id loads its sprite from Resources and shows the
 * amount only for stackable items. isEmpty checks only for a null info, so a slot with an unknown
 * id is not empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : AbstractUIItem
{
    [SerializeField]
    protected Image icon;

    [SerializeField]
    protected Text countLabel;

    public Sprite sprite
    {
		get
		{
			// Returns whatever the icon currently shows, including the empty-slot sprite.
			return (icon == null) ? null : icon.sprite;
		}
    }

    public ItemInfo itemInfo { get; private set; }

    public bool isEmpty
    {
        get
        {
            return itemInfo == null;
        }
    }

	public virtual void SetupItem(ItemInfo itemInfo)
    {
        // The info is stored before the lookup, so it is kept even when the dictionary has no
        // entry for the id.
        this.itemInfo = itemInfo;
        if (itemInfo != null)
        {
            BaseItemEntity baseItemEntityById = GameDictionaries.GetBaseItemEntityById(itemInfo.itemId);
            if (baseItemEntityById != null)
            {
                // Resources.Load returns null when no sprite exists at that path, which leaves the
                // icon blank.
                Sprite sprite = Resources.Load<Sprite>(baseItemEntityById.IconName);
                if (icon != null)
                {
                    icon.sprite = sprite;
                }
                if (countLabel != null)
                {
                    // A stackable item with amount 5 shows "5". A non-stackable item shows no
                    // count.
                    countLabel.text = (GameDictionaries.isStackableItem(itemInfo.itemId) ? itemInfo.amount.ToString() : string.Empty);
                }
            }
            else
            {
                if (icon != null)
                {
                    icon.sprite = null;
                }
                if (countLabel != null)
                {
                    countLabel.text = string.Empty;
                }
            }
        }
        else
        {
            if (icon != null)
            {
                icon.sprite = GetEmptyIcon();
            }
            if (countLabel != null)
            {
                countLabel.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Returns null by default, so empty slots have no sprite unless a subclass overrides this.
    /// </summary>
    protected virtual Sprite GetEmptyIcon()
    {
        return null;
    }
}
