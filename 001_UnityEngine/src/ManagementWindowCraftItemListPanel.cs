/*
 * Shows a paged list of craft recipes for one craft type, wired to a shared info panel.
 * FillCraftEntitiesByType must run first: it groups the given recipes by type into pages and
 * stores whether recipe knowledge is checked. ShowByCraftType resets the page scroll and builds
 * page 0. Page-scroll changes rebuild the list for the type last shown. Each rebuild auto-selects
 * the first known recipe and shows it in the info panel, or clears the selection and hides the
 * panel when none is known.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ManagementWindowCraftItemListPanel : AbstractUIItem
{
    [SerializeField]
    private ManagementWindowCraftItemIconItem craftItemTemplate;
    [SerializeField]
    private ManagementWindowCraftItemInfoPanel craftItemInfoPanel;
    [SerializeField]
    private LocalizedText craftItemListTitleLabel;
    [SerializeField]
    private RectTransform craftItemListLayout;
    [SerializeField]
    private PageScroll craftPageScroll;
    [SerializeField]
    private int craftPageMaxCount;

    private ECraftType lastCraftType;
    /// <summary>
    /// Set by FillCraftEntitiesByType and passed to every item created afterwards. False makes
    /// every non-null recipe count as known.
    /// </summary>
    private bool checkRecipeRequired;
    private readonly Dictionary<ECraftType, Dictionary<int, List<CraftEntity>>> craftEntitiesByType = new Dictionary<ECraftType, Dictionary<int, List<CraftEntity>>>();
    private readonly List<ManagementWindowCraftItemIconItem> craftItemsList = new List<ManagementWindowCraftItemIconItem>();

    protected override void Awake()
    {
        base.Awake();

        if (craftItemTemplate != null)
        {
            craftItemTemplate.gameObject.SetActive(false);
        }

        if (craftPageScroll != null)
        {
            craftPageScroll.onPageIndexChanged += OnPageScrollIndexChanged;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (craftPageScroll != null)
        {
            craftPageScroll.onPageIndexChanged -= OnPageScrollIndexChanged;
        }
    }

    public void FillCraftEntitiesByType(List<CraftEntity> entities, bool checkRecipeRequired = true)
    {
        // Stored before grouping. Items already on screen keep their old known state until the
        // list is rebuilt.
        this.checkRecipeRequired = checkRecipeRequired;

        Dictionary<ECraftType, List<CraftEntity>> entitiesByType = new Dictionary<ECraftType, List<CraftEntity>>();
        for (int i = 0; i < entities.Count; i++)
        {
            CraftEntity entity = entities[i];
            List<CraftEntity> entitiesOfType = null;
            // Groups by Type, keeping input order inside each type, so page contents follow the
            // order of the list passed in.
            if (!entitiesByType.TryGetValue(entity.Type, out entitiesOfType))
            {
                entitiesOfType = new List<CraftEntity>();
                entitiesByType.Add(entity.Type, entitiesOfType);
            }

            entitiesOfType.Add(entity);
        }

        // The grouped lists become pages of craftPageMaxCount, written into craftEntitiesByType.
        UIUtils.GetDictionaryWithPages(entitiesByType, craftPageMaxCount, craftEntitiesByType);
    }

    public bool HasCraftEntitiesByCraftType(ECraftType craftType)
    {
        Dictionary<int, List<CraftEntity>> pagesByType = null;
        if (craftEntitiesByType.TryGetValue(craftType, out pagesByType) && pagesByType != null && pagesByType.Count > 0)
        {
            // Only the page keyed 0 is checked. A type counts as having entries when that first
            // page is non-empty.
            return pagesByType[0].Count > 0;
        }

        return false;
    }

    public void ShowByCraftType(ECraftType? craftType)
    {
        gameObject.SetActive(true);

        if (craftType.HasValue)
        {
            ECraftType type = craftType.Value;

            int pageCount = 0;

            Dictionary<int, List<CraftEntity>> pagesByType = null;
            if (craftEntitiesByType.TryGetValue(type, out pagesByType))
            {
                // A type with no entries keeps pageCount at 0, and the scroll is still reset to
                // page 0.
                pageCount = pagesByType.Count;
            }

            if (craftPageScroll != null)
            {
                craftPageScroll.SetupScript(0, pageCount);
            }

            ShowCraftItemsList(type, 0);

            // Saved after the list is built, for later page changes and ShowByLastCraftType.
            lastCraftType = type;
        }
        else
        {
            // A null type clears the list and title. Hide then deactivates the object activated
            // above and hides the info panel, which also stops its inventory listening.
            HideCraftItemsList();
            Hide();
        }
    }

    public void ShowByLastCraftType()
    {
        // Always takes the show branch and restarts at page 0. Before any show, lastCraftType is
        // the enum's default value.
        ShowByCraftType(lastCraftType);
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        if (craftItemInfoPanel != null)
        {
            craftItemInfoPanel.Hide();
        }
    }

    private void OnPageScrollIndexChanged(int index)
    {
        ShowCraftItemsList(lastCraftType, index);
    }

    private void ShowCraftItemsList(ECraftType craftType, int pageIndex)
    {
        ClearList(craftItemsList);

        if (craftItemListTitleLabel != null)
        {
            // The title is updated before the lookups, so it changes even when the type or page
            // has no entries.
            craftItemListTitleLabel.LocaleKey = craftType.ToLocaleKey();
        }

        Dictionary<int, List<CraftEntity>> pagesByType = null;
        if (!craftEntitiesByType.TryGetValue(craftType, out pagesByType))
        {
            // Returns without touching the info panel when the type or page index has no entries.
            return;
        }

        List<CraftEntity> entitiesByType = null;
        if (!pagesByType.TryGetValue(pageIndex, out entitiesByType))
        {
            return;
        }

        if (craftItemTemplate != null)
        {
            for (int i = 0; i < entitiesByType.Count; i++)
            {
                CraftEntity entity = entitiesByType[i];

                ManagementWindowCraftItemIconItem item = Instantiate(craftItemTemplate);
                item.gameObject.SetActive(true);
                item.SetupScript(craftItemListLayout);
                // Each fresh instance gets setup once, so its button listeners are added only
                // once.
                item.SetupCraftItem(entity, checkRecipeRequired, OnPressCraftItemButton);
                craftItemsList.Add(item);
            }
        }

        if (craftItemInfoPanel != null)
        {
            if (craftItemsList.Count > 0)
            {
                // Selects the first known recipe in page order. With unknown, known, known, the
                // second is selected and shown.
                ManagementWindowCraftItemIconItem item = craftItemsList.Find(x => x.isKnown);
                if (item != null)
                {
                    item.Select();
                    craftItemInfoPanel.Show(item.entity);
                }
                else
                {
                    // Clears this item type's selection group, so nothing stays highlighted while
                    // the info panel is hidden.
                    AbstractSelectableUIItem.StaticDeselect(typeof(ManagementWindowCraftItemIconItem));
                    craftItemInfoPanel.Hide();
                }
            }
            else
            {
                AbstractSelectableUIItem.StaticDeselect(typeof(ManagementWindowCraftItemIconItem));
                craftItemInfoPanel.Hide();
            }
        }
    }

    private void OnPressCraftItemButton(ManagementWindowCraftItemIconItem button)
    {
        // Unknown recipes ignore presses, so their contents never reach the info panel.
        if (craftItemInfoPanel != null && button.isKnown)
        {
            button.Select();
            craftItemInfoPanel.Show(button.entity);
        }
    }

    private void HideCraftItemsList()
    {
        ClearList(craftItemsList);

        if (craftItemListTitleLabel != null)
        {
            craftItemListTitleLabel.LocaleKey = string.Empty;
        }
    }
}
