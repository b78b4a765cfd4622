/*
 * Represents one creature slot in the bestiary list. It shows the creature's small icon and
 * upper-case name when the PAGE flag is set in its mask, a placeholder sprite and "???" otherwise,
 * and an invisible slot when the entity is null. SetupCharacter stores the data the info panel
 * later reads and wires the click to a callback supplied by the caller. OnSelected swaps the
 * button's sprite set to match the selection and known state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManagementWindowBestiaryCharacterItem : AbstractSelectableUIItem
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Text label;

    [SerializeField]
    private Sprite unknownSprite;

    [SerializeField]
    private ButtonSpritesSet normalSpritesSet;

    [SerializeField]
    private ButtonSpritesSet selectedSpritesSet;

    [SerializeField]
    private ButtonSpritesSet unknownSpritesSet;

    /// <summary>
    /// Every instance returns the same Type object, placing all character items in one shared
    /// group.
    /// </summary>
    public override object group
    {
        get
        {
            return typeof(ManagementWindowBestiaryCharacterItem);
        }
    }

    public CharacterEntity entity { get; private set; }

    public ECharacterInfoMask mask { get; private set; }

    public HashSet<ECharacterWeakness> strengths { get; private set; }

    public HashSet<ECharacterWeakness> weaknesses { get; private set; }

    public bool isKnown
    {
        get
        {
            return IsKnown(mask);
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        entity = null;
        mask = ECharacterInfoMask.NONE;
        strengths = null;
        weaknesses = null;
    }

    public void SetupCharacter(CharacterEntity entity, ECharacterInfoMask mask, HashSet<ECharacterWeakness> strengths, HashSet<ECharacterWeakness> weaknesses, Action<ManagementWindowBestiaryCharacterItem> callback)
    {
        this.entity = entity;
        this.mask = mask;
        this.strengths = strengths;
        this.weaknesses = weaknesses;

        if (icon != null)
        {
            if (entity != null)
            {
                bool isKnown = IsKnown(mask);
                icon.sprite = isKnown ? Resources.Load<Sprite>(entity.SmallIconName) : unknownSprite;
                // Alpha is forced to 1 here and to 0 below, so a reused slot switches between
                // visible and empty.
                icon.color = Utils.ChangeAlpha(icon.color, 1f);

                // The localized name is fetched even for an unknown creature; the label then shows
                // "???" instead.
                string text = LocaleResources.GetStringByName(entity.NameLocaleKey).ToUpperInvariant();
                label.text = isKnown ? text : "???";
            }
            else
            {
                icon.color = Utils.ChangeAlpha(icon.color, 0f);
                label.text = string.Empty;
            }
        }

        if (button != null)
        {
            // Listeners are added, not replaced, so each further SetupCharacter call attaches
            // another pair to the same button.
            button.onClick.AddListener(OnPlayButtonClick);
            // The lambda passes this item to the callback, telling the caller which slot was
            // clicked.
            button.onClick.AddListener(() => callback(this));
        }
    }

    public bool IsKnown(ECharacterInfoMask mask)
    {
        return mask.Has(ECharacterInfoMask.PAGE);
    }

    protected override void OnSelected(bool value)
    {
        base.OnSelected(value);

        if (button != null)
        {
            ButtonSpritesSet spritesSet;

            // Selection takes priority, so a selected unknown creature still gets
            // selectedSpritesSet rather than unknownSpritesSet.
            if (value)
            {
                spritesSet = selectedSpritesSet;
            }
            else
            {
                if (isKnown)
                {
                    spritesSet = normalSpritesSet;
                }
                else
                {
                    spritesSet = unknownSpritesSet;
                }
            }

            button.CopySprites(spritesSet);
        }
    }
}
