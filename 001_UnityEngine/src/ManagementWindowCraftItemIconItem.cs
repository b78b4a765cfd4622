/*
 * Renders one selectable craft entry in the craft list: its result icon, its name and whether the
 * recipe is known. SetupCraftItem decides isKnown, fills the icon and label, and wires the button
 * to the caller's callback. OnSelected swaps the button sprites among selected, normal and unknown
 * states, using the serialized state list. All instances share one selection group keyed by this
 * type.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;

public class ManagementWindowCraftItemIconItem : AbstractSelectableUIItem
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Coffee.UIExtensions.UIEffect iconEffect;
    [SerializeField]
    private Text label;
    [SerializeField]
    private List<ManagementWindowCraftItemIconItemState> itemStates;

    public override object group
    {
        // The group is keyed by this type, which is the key the list panel passes to
        // StaticDeselect to clear this group's selection.
        get { return typeof(ManagementWindowCraftItemIconItem); }
    }

    public CraftEntity entity { get; private set; }

    public bool isKnown { get; private set; }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        entity = null;
        isKnown = false;
    }

    public void SetupCraftItem(CraftEntity entity, bool checkRecipeRequired, Action<ManagementWindowCraftItemIconItem> callback)
    {
        this.entity = entity;
        isKnown = true;

        if (checkRecipeRequired)
        {
            // With the check on, a craft counts as known when it needs no recipe or the player
            // knows it. For example, a recipe-required craft the player has not learned gives
            // false, and a null entity gives false. With the check off, isKnown stays true.
            isKnown = entity != null && (!GameDictionaries.IsCraftRequiredRecipe(entity.Id) || GamerController.gamer.craftsInfo.IsCraftKnown(entity.Id));
        }

        if (icon == null || entity == null)
        {
            if (icon != null)
            {
                // With no entity or no icon, the icon is made fully transparent and the label is
                // emptied.
                icon.color = Utils.ChangeAlpha(icon.color, 0);
            }
            label.text = string.Empty;
        }
        else
        {
            BaseItemEntity itemEntity = GameDictionaries.GetBaseItemEntityById(entity.ResultItemId);
            if (itemEntity != null)
            {
                // A recipe-specific sprite takes priority, and the result item's icon is the
                // fallback.
                Sprite craftSprite = GameDictionaries.GetRecipeSpriteByCraftId(entity.Id);
                if (craftSprite == null)
                {
                    craftSprite = Resources.Load<Sprite>(itemEntity.IconName);
                }

                icon.sprite = craftSprite;
                icon.color = Utils.ChangeAlpha(icon.color, 1);
                iconEffect.toneLevel = isKnown ? 0 : 1;

                string itemName = LocaleResources.GetStringByName(itemEntity.NameLocaleKey).ToUpperInvariant();
                // The name is upper-cased. An unknown craft shows "???" instead of it, and its
                // icon is toned.
                label.text = isKnown ? itemName : "???";
            }
            else
            {
                icon.color = Utils.ChangeAlpha(icon.color, 0);
                label.text = string.Empty;
            }
        }

        if (button != null)
        {
            // Pressing the button calls the owner's callback first and then OnPlayButtonClick.
            button.onClick.AddListener(() => callback(this));
            button.onClick.AddListener(OnPlayButtonClick);
        }
    }

    protected override void OnSelected(bool value)
    {
        base.OnSelected(value);

        if (button != null)
        {
            EManagementWindowCraftItemIconItemState state;
            // Deselection falls back to NORMAL or UNKNOWN based on isKnown, so unknown crafts keep
            // their distinct look.
            if (value)
            {
                state = EManagementWindowCraftItemIconItemState.SELECTED;
            }
            else
            {
                if (isKnown)
                {
                    state = EManagementWindowCraftItemIconItemState.NORMAL;
                }
                else
                {
                    state = EManagementWindowCraftItemIconItemState.UNKNOWN;
                }
            }

            var spritesSet = GetSpritesSet(state);
            button.CopySprites(spritesSet);
        }
    }

    private ButtonSpritesSet GetSpritesSet(EManagementWindowCraftItemIconItemState state)
    {
        for (int i = 0; i < itemStates.Count; i++)
        {
            if (itemStates[i].state == state)
            {
                return itemStates[i].spritesSet;
            }
        }

        // With no matching entry in itemStates, an empty sprite set is returned instead of null.
        return new ButtonSpritesSet();
    }
}
