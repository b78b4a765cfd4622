/*
 * Shows the selected craft recipe: its result item, its ingredients with held/required counts, and
 * a craft button enabled only when every ingredient is available. While shown, the panel listens
 * to inventory changes and rebuilds the ingredient rows on each change. Crafting rechecks
 * availability, removes each element's amount from backpack and cargo, adds one result item, saves
 * the inventory and plays a sound. CraftRequirements and IngredientRequirements carry the
 * per-ingredient query results that drive both the display and the ready check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManagementWindowCraftItemInfoPanel : AbstractUIItem
{
    [SerializeField]
    private GameObject container;
    [SerializeField]
    private LocalizedText resultNameLabel;
    [SerializeField]
    private Text resultDescriptionLabel;
    [SerializeField]
    private InventoryItem resultItem;
    [SerializeField]
    private Coffee.UIExtensions.UIEffect resultItemEffect;
    [SerializeField]
    private ManagementWindowCraftIngredientItem ingredientItemTemplate;
    [SerializeField]
    private RectTransform ingredientItemLayout;
    [SerializeField]
    private Button craftButton;
    [SerializeField]
    private Coffee.UIExtensions.UIEffect craftButtonEffect;

    private readonly List<ManagementWindowCraftIngredientItem> ingredientItemsList = new List<ManagementWindowCraftIngredientItem>();

    public CraftEntity entity { get; private set; }

    public Material greyscaleMaterial { get; private set; }

    protected override void Awake()
    {
        if (container == null)
        {
            // This runs before base.Awake, so container is set by the time base setup runs. With
            // no container assigned, the panel shows and hides its own object.
            container = gameObject;
        }

        base.Awake();

        if (ingredientItemTemplate != null)
        {
            ingredientItemTemplate.gameObject.SetActive(false);
        }
    }

    public void Show(CraftEntity entity)
    {
        container.SetActive(true);

        this.entity = entity;

        // The entity must not be null, and its result item must resolve, because itemEntity is
        // used below without checks.
        BaseItemEntity itemEntity = GameDictionaries.GetBaseItemEntityById(entity.ResultItemId);

        if (resultNameLabel != null)
        {
            resultNameLabel.LocaleKey = itemEntity.NameLocaleKey;
        }

        if (resultDescriptionLabel != null)
        {
            resultDescriptionLabel.text = Item.ToLocalizedHistoryAndDescription(itemEntity, StaticCharacters.EMPTY);
        }

        if (resultItem != null)
        {
            resultItem.SetupItem(new ItemInfo(itemEntity.Id, 1u));
        }

        RefillIngredients();

        // Removing the handler before adding it keeps a single subscription when Show is called
        // again without Hide.
        GamerController.gamer.inventoryInfo.onItemChanged -= OnAnyItemChanged;
        GamerController.gamer.inventoryInfo.onItemChanged += OnAnyItemChanged;
    }

    public void Hide()
    {
        // Paired with the subscription in Show, so a hidden panel stops rebuilding on inventory
        // changes.
        GamerController.gamer.inventoryInfo.onItemChanged -= OnAnyItemChanged;

        container.SetActive(false);
    }

    void OnAnyItemChanged(int slotId, EInventoryLocation location)
    {
        // Any inventory change in any slot or location rebuilds all ingredient rows and the ready
        // state from scratch.
        RefillIngredients();
    }

    void RefillIngredients()
    {
        ClearList(ingredientItemsList);

        // Readiness is recomputed from current inventory each time, not cached from the previous
        // refill.
        CraftRequirements craftInfo = GetCraftInfo(entity);

        if (resultItemEffect != null)
        {
            resultItemEffect.toneLevel = craftInfo.isReady ? 0 : 1;
        }

        for (int i = 0; i < craftInfo.ingredientInfos.Count; i++)
        {
            IngredientRequirements itemInfo = craftInfo.ingredientInfos[i];

            if (ingredientItemTemplate != null)
            {
                ManagementWindowCraftIngredientItem item = Instantiate(ingredientItemTemplate);
                item.gameObject.SetActive(true);
                item.SetupScript(ingredientItemLayout);
                item.SetupIngredient(itemInfo);
                ingredientItemsList.Add(item);
            }
        }

        if (craftButton != null)
        {
            // The craft button is interactable only when every ingredient is enough, and it is
            // toned when not.
            craftButton.interactable = craftInfo.isReady;
        }

        if (craftButtonEffect != null)
        {
            craftButtonEffect.toneLevel = craftInfo.isReady ? 0 : 1;
        }
    }

    public void OnPressCraftButton()
    {
        CraftRequirements craftInfo = GetCraftInfo(entity);
        // Readiness is checked again at press time, so a press after an inventory change cannot
        // craft with missing items.
        if (craftInfo.isReady)
        {
            for (int i = 0; i < entity.Elements.Length; i++)
            {
                ItemElement craftElement = entity.Elements[i];
                // Each element's removal query covers the backpack and cargo together, the same
                // locations used for the ready check.
                QueryFindRequiredInventoryItem query = GamerController.gamer.inventoryInfo.QueryFindRequiredInventoryItem(craftElement.ItemId, craftElement.Amount,
                    EInventoryLocation.BACKPACK, EInventoryLocation.CARGO);
                GamerController.gamer.inventoryInfo.RemoveItem(query);
            }

            // Exactly one result item is added per craft, then only the inventory part of the
            // player data is saved.
            GamerController.gamer.inventoryInfo.AddItem(new ItemInfo(entity.ResultItemId, 1u));
            GamerController.gamer.Save(ELoadInfoMask.INVENTORY);

            GlobalSoundController.PlaySound(BuiltinSettingsController.UIActionCraftDoneSoundId);
        }
    }

    private CraftRequirements GetCraftInfo(CraftEntity entity)
    {
        BaseItemEntity resultItemEntity = GameDictionaries.GetBaseItemEntityById(entity.ResultItemId);

        List<IngredientRequirements> ingredientInfos = new List<IngredientRequirements>();
        for (int i = 0; i < entity.Elements.Length; i++)
        {
            ItemElement craftElement = entity.Elements[i];
            QueryFindRequiredInventoryItem query = GamerController.gamer.inventoryInfo.QueryFindRequiredInventoryItem(craftElement.ItemId, craftElement.Amount,
                EInventoryLocation.BACKPACK, EInventoryLocation.CARGO);
            // The ingredient's entity comes from the query's required item id, not directly from
            // the craft element.
            BaseItemEntity itemEntity = GameDictionaries.GetBaseItemEntityById(query.requiredItemId);
            ingredientInfos.Add(new IngredientRequirements(itemEntity, query));
        }

        return new CraftRequirements(resultItemEntity, ingredientInfos);
    }
}

public struct CraftRequirements
{
    public BaseItemEntity resultItemEntity;
    public List<IngredientRequirements> ingredientInfos;
    public bool isReady;

    public CraftRequirements(BaseItemEntity resultItemEntity, List<IngredientRequirements> ingredientInfos)
    {
        this.resultItemEntity = resultItemEntity;
        this.ingredientInfos = ingredientInfos;

        // Counts the ingredients that are enough. For example, 2 of 3 enough gives 2 != 3, so
        // isReady is false. An empty ingredient list gives 0 == 0, so isReady is true.
        int totalReadyCount = 0;
        for (int i = 0; i < ingredientInfos.Count; i++)
        {
            if (ingredientInfos[i].isEnough)
            {
                totalReadyCount++;
            }
        }

        isReady = totalReadyCount == ingredientInfos.Count;
    }
}

public struct IngredientRequirements
{
    public BaseItemEntity itemEntity;
    public QueryFindRequiredInventoryItem itemQuery;

    public IngredientRequirements(BaseItemEntity itemEntity, QueryFindRequiredInventoryItem itemQuery)
    {
        this.itemEntity = itemEntity;
        this.itemQuery = itemQuery;
    }

    public bool isEnough
    {
        // Delegates to the inventory query's own ready flag, so one ingredient's availability has
        // one source.
        get { return itemQuery.isReady; }
    }
}
