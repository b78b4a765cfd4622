/*
 * Shows a paged bestiary list of characters for one sub-type and drives a shared info panel from
 * it. Awake reads the level-1 character entities, keeps those allowed in the bestiary, and groups
 * them by sub-type into pages. ShowByCharacterSubType resets the page scroll and builds the first
 * page. The page-scroll callback rebuilds the list for whichever sub-type was last shown. Each
 * rebuild instantiates one item per character, auto-selects the first known one and shows its
 * details, or clears the selection and hides the info panel when none is known.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManagementWindowBestiaryItemListPanel : AbstractUIItem
{
    [SerializeField]
    private LocalizedText bestiaryCharacterItemListTitleLabel;
    [SerializeField]
    private ManagementWindowBestiaryCharacterItem bestiaryCharacterItemTemplate;
    [SerializeField]
    private ManagementWindowBestiaryCharacterInfoPanel bestiaryCharacterInfoPanel;
    [SerializeField]
    private RectTransform bestiaryCharacterListLayout;
    [SerializeField]
    private PageScroll bestiaryPageScroll;
    [SerializeField]
    private int bestiaryItemsPerPage;

    /// <summary>
    /// Written by ShowByCharacterSubType and read by page changes and ShowByLastCharacterSubType.
    /// Until the first show, it holds the enum's default value.
    /// </summary>
    private ECharacterSubType lastCharacterSubType;
    /// <summary>
    /// Filled once in Awake. For each sub-type it maps page index to the characters on that page,
    /// and its entry count is used as that sub-type's page count.
    /// </summary>
    private readonly Dictionary<ECharacterSubType, Dictionary<int, List<CharacterEntity>>> characterEntitiesByType = new Dictionary<ECharacterSubType, Dictionary<int, List<CharacterEntity>>>();
    /// <summary>
    /// Item instances for the page on screen. It is emptied and refilled on every page or sub-type
    /// change, and emptied when the panel is hidden through a null sub-type.
    /// </summary>
    private readonly List<ManagementWindowBestiaryCharacterItem> bestiaryItemsList = new List<ManagementWindowBestiaryCharacterItem>();

    protected override void Awake()
    {
        base.Awake();

        if (bestiaryCharacterItemTemplate != null)
        {
            // The template stays inactive so only its clones are shown. Each clone is activated
            // explicitly when a page is built.
            bestiaryCharacterItemTemplate.gameObject.SetActive(false);
        }

        if (bestiaryPageScroll != null)
        {
            // Paired with the removal in OnDestroy, so the scroll does not call back into a
            // destroyed panel.
            bestiaryPageScroll.onPageIndexChanged += OnPageScrollIndexChanged;
        }

        Dictionary<ECharacterSubType, List<CharacterEntity>> entitiesByType = new Dictionary<ECharacterSubType, List<CharacterEntity>>();
        // Only the level-1 entity list is read. Entities whose AllowBestiary is false never get a
        // page.
        List<CharacterEntity> allCharacterEntities = GameDictionaries.GetCharacterEntitiesByLevel(1);
        for (int i = 0; i < allCharacterEntities.Count; i++)
        {
            CharacterEntity entity = allCharacterEntities[i];
            if (!entity.AllowBestiary)
            {
                continue;
            }

            List<CharacterEntity> entitiesOfType = null;
            // Groups by SubType, keeping the source order inside each group. A sub-type gets a
            // list only when at least one entity has it.
            if (!entitiesByType.TryGetValue(entity.SubType, out entitiesOfType))
            {
                entitiesOfType = new List<CharacterEntity>();
                entitiesByType.Add(entity.SubType, entitiesOfType);
            }

            entitiesOfType.Add(entity);
        }

        // Turns the grouped lists into pages of bestiaryItemsPerPage, written into
        // characterEntitiesByType.
        UIUtils.GetDictionaryWithPages(entitiesByType, bestiaryItemsPerPage, characterEntitiesByType);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (bestiaryPageScroll != null)
        {
            bestiaryPageScroll.onPageIndexChanged -= OnPageScrollIndexChanged;
        }
    }

    public void ShowByCharacterSubType(ECharacterSubType? characterSubType)
    {
        gameObject.SetActive(true);

        if (characterSubType.HasValue)
        {
            ECharacterSubType type = characterSubType.Value;

            int pageCount = 0;

            Dictionary<int, List<CharacterEntity>> pagesByType = null;
            if (characterEntitiesByType.TryGetValue(type, out pagesByType))
            {
                // A sub-type with no entries keeps pageCount at 0, and the scroll is still reset
                // to page 0.
                pageCount = pagesByType.Count;
            }

            if (bestiaryPageScroll != null)
            {
                bestiaryPageScroll.SetupScript(0, pageCount);
            }

            ShowBestiaryItemsList(type, 0);

            // Stored after the list is built. OnPageScrollIndexChanged and
            // ShowByLastCharacterSubType both rely on this value.
            lastCharacterSubType = type;
        }
        else
        {
            // A null sub-type clears the list and title. Hide then deactivates the object that was
            // just activated above and hides the info panel.
            HideBestiaryItemsList();
            Hide();
        }
    }

    public void ShowByLastCharacterSubType()
    {
        // The stored value becomes a non-null nullable, so this always takes the show branch and
        // restarts at page 0.
        ShowByCharacterSubType(lastCharacterSubType);
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        if (bestiaryCharacterInfoPanel != null)
        {
            bestiaryCharacterInfoPanel.Hide();
        }
    }

    private void OnPageScrollIndexChanged(int index)
    {
        ShowBestiaryItemsList(lastCharacterSubType, index);
    }

    private void ShowBestiaryItemsList(ECharacterSubType characterSubType, int pageIndex)
    {
        ClearList(bestiaryItemsList);

        if (bestiaryCharacterItemListTitleLabel != null)
        {
            // The title is set before the lookups, so it still changes when the sub-type or page
            // has no entries.
            bestiaryCharacterItemListTitleLabel.LocaleKey = characterSubType.ToLocaleKey();
        }

        Dictionary<int, List<CharacterEntity>> pagesByType = null;
        if (!characterEntitiesByType.TryGetValue(characterSubType, out pagesByType))
        {
            // With no pages for this sub-type, or no entry for pageIndex, the method returns here
            // and leaves the info panel as it was.
            return;
        }

        List<CharacterEntity> charactersByPage = null;
        if (!pagesByType.TryGetValue(pageIndex, out charactersByPage))
        {
            return;
        }

        if (bestiaryCharacterItemTemplate != null)
        {
            for (int i = 0; i < charactersByPage.Count; i++)
            {
                CharacterEntity characterEntity = charactersByPage[i];
                // Mask, strengths and weaknesses are looked up per character, by BaseId (the mask
                // also by Level). The item keeps them for use when it is selected.
                ECharacterInfoMask mask = BestiaryHelper.GetBestiaryMask(characterEntity.BaseId, characterEntity.Level);
                HashSet<ECharacterWeakness> strengths = BestiaryHelper.GetBestiaryStrengths(characterEntity.BaseId);
                HashSet<ECharacterWeakness> weaknesses = BestiaryHelper.GetBestiaryWeaknesses(characterEntity.BaseId);

                ManagementWindowBestiaryCharacterItem item = Instantiate(bestiaryCharacterItemTemplate);
                item.gameObject.SetActive(true);
                item.SetupScript(bestiaryCharacterListLayout);
                item.SetupCharacter(characterEntity, mask, strengths, weaknesses, OnPressCharacterItemButton);
                bestiaryItemsList.Add(item);
            }
        }

        if (bestiaryCharacterInfoPanel != null)
        {
            if (bestiaryItemsList.Count > 0)
            {
                // Picks the first known item in page order. For example, on a page of unknown,
                // known, known, the second item gets selected and shown.
                ManagementWindowBestiaryCharacterItem item = bestiaryItemsList.Find(x => x.isKnown);
                if (item != null)
                {
                    CharacterEntity entity = item.entity;
                    ECharacterInfoMask mask = item.mask;
                    HashSet<ECharacterWeakness> strengths = item.strengths;
                    HashSet<ECharacterWeakness> weaknesses = item.weaknesses;

                    item.Select();
                    bestiaryCharacterInfoPanel.Show(entity, mask, strengths, weaknesses);
                }
                else
                {
                    // Clears the selection for this item type, so a selection from an earlier page
                    // does not remain without a matching info panel.
                    AbstractSelectableUIItem.StaticDeselect(typeof(ManagementWindowBestiaryCharacterItem));
                    bestiaryCharacterInfoPanel.Hide();
                }
            }
            else
            {
                AbstractSelectableUIItem.StaticDeselect(typeof(ManagementWindowBestiaryCharacterItem));
                bestiaryCharacterInfoPanel.Hide();
            }
        }
    }

    private void OnPressCharacterItemButton(ManagementWindowBestiaryCharacterItem button)
    {
        // Presses on unknown items do nothing, so hidden characters never reach the info panel.
        if (bestiaryCharacterInfoPanel != null && button.isKnown)
        {
            CharacterEntity entity = button.entity;
            ECharacterInfoMask mask = button.mask;
            HashSet<ECharacterWeakness> strengths = button.strengths;
            HashSet<ECharacterWeakness> weaknesses = button.weaknesses;

            if (entity != null)
            {
                button.Select();
                bestiaryCharacterInfoPanel.Show(entity, mask, strengths, weaknesses);
            }
        }
    }

    private void HideBestiaryItemsList()
    {
        ClearList(bestiaryItemsList);

        if (bestiaryCharacterItemListTitleLabel != null)
        {
            bestiaryCharacterItemListTitleLabel.LocaleKey = string.Empty;
        }
    }
}
