/*
 * Shows a bestiary entry for one creature, with a button per level, and gates what it reveals by
 * an info mask. Show stores the entity, the mask and the sets of known strengths and weaknesses,
 * decides how many level buttons to show, then renders level 1. Each level button calls OnShow
 * with its level, which looks up the entity for that base id and level. OnShow then fills the
 * name, description, icon and parameter labels and rebuilds the strength and weakness icons. Name
 * and description need the PAGE flag, and the parameter groups need ATTRIBUTES1, 2 and 3; where a
 * flag is missing, "???" is shown instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManagementWindowBestiaryCharacterInfoPanel : AbstractUIItem
{
    [SerializeField]
    private LocalizedText nameLabel;

    [SerializeField]
    private LocalizedText descriptionLabel;

    [SerializeField]
    private Image icon;

    /// <summary>
    /// These labels are mapped by parameter into paramValuesItems in Awake.
    /// </summary>
    [SerializeField]
    private List<CharacterParamLabel> characterValuesList;

    [SerializeField]
    private List<GameObject> visibleGameObjects;

    [SerializeField]
    private ManagementWindowFoldButton level1Button;

    [SerializeField]
    private ManagementWindowFoldButton level2Button;

    [SerializeField]
    private ManagementWindowFoldButton level3Button;

    [SerializeField]
    private ManagementWindowFoldButton level4Button;

    [SerializeField]
    private ManagementWindowFoldButton level5Button;

    [SerializeField]
    private RectTransform strengthsLayout;

    [SerializeField]
    private RectTransform weaknessLayout;

    [SerializeField]
    private ManagementWindowBestiaryWeaknessItem weaknessItemTemplate;

    private CharacterEntity entity;
    private ECharacterInfoMask mask;
    private HashSet<ECharacterWeakness> strengths;
    private HashSet<ECharacterWeakness> weaknesses;
    /// <summary>
    /// Always holds five entries in level order, with null for an unassigned button, so index i is
    /// level i + 1.
    /// </summary>
    private readonly List<ManagementWindowFoldButton> levelButtons = new List<ManagementWindowFoldButton>(5);
    /// <summary>
    /// One label per parameter. A parameter without a label is ignored by SetParamItem.
    /// </summary>
    private readonly Dictionary<ECharacterParam, Text> paramValuesItems = new Dictionary<ECharacterParam, Text>();
    /// <summary>
    /// Values of the level currently shown, rebuilt on every OnShow.
    /// </summary>
    private readonly Dictionary<ECharacterParam, int> paramValuesInfo = new Dictionary<ECharacterParam, int>();
    private readonly Dictionary<int, List<CharacterEntity>> bestiaryCharacterEntitiesByPageIndex = new Dictionary<int, List<CharacterEntity>>();
    private readonly List<ManagementWindowBestiaryCharacterItem> bestiaryCharacterListItems = new List<ManagementWindowBestiaryCharacterItem>();
    /// <summary>
    /// Icons for both strengths and weaknesses share this list, so one ClearList removes both rows.
    /// </summary>
    private readonly List<ManagementWindowBestiaryWeaknessItem> bestiaryWeaknessListItems = new List<ManagementWindowBestiaryWeaknessItem>();

    protected override void Awake()
    {
        base.Awake();

        if (weaknessItemTemplate != null)
        {
            weaknessItemTemplate.gameObject.SetActive(false);
        }

        // Fills paramValuesItems from the serialized labels before any Show.
        CharacterParamLabel.FillParamItems(characterValuesList, paramValuesItems);

        if (level1Button != null)
        {
            level1Button.SetFoldCallback(OnPressLevel1Button);
            levelButtons.Add(level1Button);
        }
        else
        {
            // A null is added rather than skipped, keeping list positions aligned with levels.
            levelButtons.Add(null);
        }
        if (level2Button != null)
        {
            level2Button.SetFoldCallback(OnPressLevel2Button);
            levelButtons.Add(level2Button);
        }
        else
        {
            levelButtons.Add(null);
        }
        if (level3Button != null)
        {
            level3Button.SetFoldCallback(OnPressLevel3Button);
            levelButtons.Add(level3Button);
        }
        else
        {
            levelButtons.Add(null);
        }
        if (level4Button != null)
        {
            level4Button.SetFoldCallback(OnPressLevel4Button);
            levelButtons.Add(level4Button);
        }
        else
        {
            levelButtons.Add(null);
        }
        if (level5Button != null)
        {
            level5Button.SetFoldCallback(OnPressLevel5Button);
            levelButtons.Add(level5Button);
        }
        else
        {
            levelButtons.Add(null);
        }
    }

    public void Show(CharacterEntity entity, ECharacterInfoMask mask, HashSet<ECharacterWeakness> strengths, HashSet<ECharacterWeakness> weaknesses)
    {
        this.entity = entity;
        this.mask = mask;
        this.strengths = strengths;
        this.weaknesses = weaknesses;

        for (int index = 0; index < levelButtons.Count; ++index)
        {
            ManagementWindowFoldButton button = levelButtons[index];

            if (button == null)
            {
                continue;
            }

            // NORMAL creatures only show level 1. Others show as many buttons as
            // GetCharacterEntityMaxLevel returns; for example, a maximum of 3 shows indices 0 to 2
            // and hides levels 4 and 5.
            int maxLevel = entity.SubType == ECharacterSubType.NORMAL ? 1 : GameDictionaries.GetCharacterEntityMaxLevel(entity.BaseId);
            button.gameObject.SetActive(index + 1 <= maxLevel);
        }

        // Every Show starts at level 1, whatever level was open before.
        OnShow(1);
    }

    public void Hide()
    {
        OnHide();

        entity = null;
        mask = ECharacterInfoMask.NONE;
        strengths = null;
        weaknesses = null;
    }

    void OnShow(int level)
    {
        base.gameObject.SetActive(true);

        // Old icons are removed before the new level's icons are added.
        AbstractUIItem.ClearList<ManagementWindowBestiaryWeaknessItem>(bestiaryWeaknessListItems);

        for (int index = 0; index < levelButtons.Count; ++index)
        {
            ManagementWindowFoldButton button = levelButtons[index];
            if (button == null)
            {
                continue;
            }

            // Only the button of the shown level is unfolded. OnShow(3) unfolds index 2 and folds
            // all the others.
            button.Unfold(level - 1 == index);
        }

        // The stored entity only supplies BaseId, and the displayed data comes from the
        // level-specific entity. If none exists for that level, the labels and icons keep their
        // previous contents.
        CharacterEntity entity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(this.entity.BaseId, level);
        if (entity != null)
        {
            if (icon != null)
            {
                icon.sprite = Resources.Load<Sprite>(entity.BestiaryIconName);
            }
            if (nameLabel != null)
            {
                nameLabel.LocaleKey = mask.Has(ECharacterInfoMask.PAGE) ? entity.NameLocaleKey : "Glossary/???";
            }
            if (descriptionLabel != null)
            {
                descriptionLabel.LocaleKey = mask.Has(ECharacterInfoMask.PAGE) ? entity.DescriptionLocaleKey : "Glossary/???";
            }

            paramValuesInfo.Clear();
            for (int i = 0; i < Constants.Characters.PARAMS_ARRAY.Length; i++)
            {
                ECharacterParam cParam = Constants.Characters.PARAMS_ARRAY[i];
                // The ContainsKey check stops a repeated parameter in PARAMS_ARRAY from throwing
                // on Add.
                if (!paramValuesInfo.ContainsKey(cParam))
                {
                    int cParamValue = entity.GetParamValue(cParam);
                    paramValuesInfo.Add(cParam, cParamValue);
                }
            }

            if (mask.Has(ECharacterInfoMask.ATTRIBUTES1))
            {
                SetParamItem(ECharacterParam.MAX_HP);
                SetParamItem(ECharacterParam.MAX_GUTS);
            }
            else
            {
                SetParamItem(ECharacterParam.MAX_HP, "???");
                SetParamItem(ECharacterParam.MAX_GUTS, "???");
            }

            if (mask.Has(ECharacterInfoMask.ATTRIBUTES2))
            {
                SetParamItem(ECharacterParam.STAMINA);
            }
            else
            {
                SetParamItem(ECharacterParam.STAMINA, "???");
            }

            if (mask.Has(ECharacterInfoMask.ATTRIBUTES3))
            {
                SetParamItem(ECharacterParam.STR);
                SetParamItem(ECharacterParam.VIT);
                SetParamItem(ECharacterParam.WIS);
                SetParamItem(ECharacterParam.SPIRIT);
            }
            else
            {
                SetParamItem(ECharacterParam.STR, "???");
                SetParamItem(ECharacterParam.VIT, "???");
                SetParamItem(ECharacterParam.WIS, "???");
                SetParamItem(ECharacterParam.SPIRIT, "???");
            }

            // The known sets are the ones passed to Show, so the same sets decide which icons are
            // revealed at every level.
            FillWeaknesses(strengthsLayout, entity.StrengthsElements, strengths);
            FillWeaknesses(weaknessLayout, entity.WeaknessElements, weaknesses);
        }

        Utils.SetVisibility(visibleGameObjects, true);
    }

    void FillWeaknesses(RectTransform layout, WeaknessElement[] elements, HashSet<ECharacterWeakness> knowns)
    {
        if (weaknessItemTemplate != null)
        {
            for (int i = 0; i < elements.Length; i++)
            {
                WeaknessElement element = elements[i];
                // Elements whose id has no CharacterWeaknessEntity are skipped.
                CharacterWeaknessEntity cWeaknessEntity = GameDictionaries.GetEntityById<int, CharacterWeaknessEntity>(element.WeaknessId);
                if (cWeaknessEntity == null)
                {
                    continue;
                }

                // A null set counts as nothing known.
                bool isKnown = knowns != null && knowns.Contains(cWeaknessEntity.Weakness);

                ManagementWindowBestiaryWeaknessItem cWeaknessItem = Instantiate(weaknessItemTemplate);
                cWeaknessItem.gameObject.SetActive(true);
                cWeaknessItem.SetupScript(layout);
                cWeaknessItem.SetupWeakness(cWeaknessEntity, isKnown, true);
                bestiaryWeaknessListItems.Add(cWeaknessItem);
            }
        }
    }

    void OnHide()
    {
        AbstractUIItem.ClearList<ManagementWindowBestiaryWeaknessItem>(bestiaryWeaknessListItems);

        Utils.SetVisibility(visibleGameObjects, false);
        base.gameObject.SetActive(false);
    }

    void SetParamItem(ECharacterParam param)
    {
        // A parameter absent from the values shows "-", as opposed to "???" for one hidden by the
        // mask.
        if (paramValuesInfo.ContainsKey(param))
        {
            SetParamItem(param, paramValuesInfo[param].ToString());
        }
        else
        {
            SetParamItem(param, "-");
        }
    }

    void SetParamItem(ECharacterParam param, string text)
    {
        if (paramValuesItems.ContainsKey(param))
        {
            paramValuesItems[param].text = text;
        }
    }

    /// <summary>
    /// Bound through SetFoldCallback in Awake. Each level handler redraws the panel at that level.
    /// </summary>
    void OnPressLevel1Button()
    {
        OnShow(1);
    }

    void OnPressLevel2Button()
    {
        OnShow(2);
    }

    void OnPressLevel3Button()
    {
        OnShow(3);
    }

    void OnPressLevel4Button()
    {
        OnShow(4);
    }

    void OnPressLevel5Button()
    {
        OnShow(5);
    }
}
