/*
 * Shows the details panel for one ability group of a character: a numbered title, a text saying
 * whether research is available, the ingredient rows research needs, and a research button. Show
 * copies the character, group index and group element from the chosen list item.
 * OnPressResearchButton later relies on those stored values, so Show must have run with a valid
 * item before the button can do anything. Hide resets that state to null and -1 and deactivates
 * the panel. Ingredient availability is checked against the player's CARGO inventory when the
 * panel is shown and again when the button is pressed.
 */
using System.Collections.Generic;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;

public class ManagementWindowAbilitiesItemInfoPanelAbilityGroupInfo : AbstractUIItem
{
    [SerializeField]
    private LocalizedText nameLabel;

    [SerializeField]
    private Text descriptionLabel;

    [SerializeField]
    private Button researchButton;

    [SerializeField]
    private UIEffect researchButtonEffect;

    [SerializeField]
    private RectTransform ingredientItemLayout;

    [SerializeField]
    private ManagementWindowCraftIngredientItem ingredientItemTemplate;

    /// <summary>
    /// Rows cloned from ingredientItemTemplate for the current group. They are cleared on every
    /// Show, on Hide and on destroy, so rows from an earlier group never pile up.
    /// </summary>
    private readonly List<ManagementWindowCraftIngredientItem> ingredientItemsList = new List<ManagementWindowCraftIngredientItem>();

    public CharacterInfo characterInfo { get; private set; }

    public int abilityGroupIdx { get; private set; }

    public AbilityGroupElement abilityGroupElement { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        // The template stays inactive in the layout, and only its clones are switched on.
        if (ingredientItemTemplate != null)
        {
            ingredientItemTemplate.gameObject.SetActive(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        UIUtils.Clear<ManagementWindowCraftIngredientItem>(ingredientItemsList);
    }

    public void Show(ManagementWindowAbilitiesAbilityGroupItem item)
    {
        // Clearing first makes a repeated Show replace the previous rows instead of appending to
        // them.
        UIUtils.Clear<ManagementWindowCraftIngredientItem>(ingredientItemsList);

        // The panel is activated before validation. Each invalid case below calls Hide, which
        // deactivates it again and resets the stored state.
        gameObject.SetActive(true);

        if (item == null)
        {
            Hide();
            return;
        }

        if (item.characterInfo == null)
        {
            Hide();
            return;
        }

        if (item.abilityGroupElement == null)
        {
            Hide();
            return;
        }

        characterInfo = item.characterInfo;
        abilityGroupIdx = item.abilityGroupIdx;
        abilityGroupElement = item.abilityGroupElement;

        if (nameLabel != null)
        {
            nameLabel.LocaleKey = "UI/ManagementWindow/Abilities/AbilityGroup/Title";
            // The index is zero-based, so group 0 gets the numeral for 1 and group 2 the numeral
            // for 3.
            nameLabel.AdditionalText = " " + TextUtils.ToRoman(abilityGroupIdx + 1);
        }
        if (descriptionLabel != null)
        {
            descriptionLabel.text = item.canResearch ? LocaleResources.GetStringByName("UI/ManagementWindow/Abilities/AbilityGroup/Research/Available") : LocaleResources.GetStringByName("UI/ManagementWindow/Abilities/AbilityGroup/Research/Unavailble");
        }
        
        if (item.canResearch)
        {
            // This stays true when the group has no research items, so a group with nothing to pay
            // can be researched at once.
            bool ready = true;
            List<IngredientRequirements> list = new List<IngredientRequirements>();

            if (abilityGroupElement.AbilityGroupResearchItems.Length > 0)
            {
                // Only the CARGO location is searched. isReady reflects whether every requirement
                // is met there, and each list entry carries the required item id used for the
                // lookup below.
                QueryFindRequiredInventoryItems queryFindRequiredInventoryItems = GamerController.gamer.inventoryInfo.QueryFindRequiredInventoryItems(abilityGroupElement.AbilityGroupResearchItems, new EInventoryLocation[] { EInventoryLocation.CARGO });
                ready = queryFindRequiredInventoryItems.isReady;
                for (int i = 0; i < queryFindRequiredInventoryItems.list.Count; i++)
                {
                    QueryFindRequiredInventoryItem item2 = queryFindRequiredInventoryItems.list[i];
                    BaseItemEntity baseItemEntityById = GameDictionaries.GetBaseItemEntityById(item2.requiredItemId);
                    list.Add(new IngredientRequirements(baseItemEntityById, item2));
                }
            }

            for (int j = 0; j < list.Count; j++)
            {
                IngredientRequirements ingredient = list[j];
                if (ingredientItemTemplate != null)
                {
                    // Clones are made only when a template is assigned. Without one, the
                    // requirements are still computed but no rows are listed.
                    ManagementWindowCraftIngredientItem craftIngredientItem = Instantiate(ingredientItemTemplate);
                    craftIngredientItem.gameObject.SetActive(true);
                    craftIngredientItem.SetupScript(ingredientItemLayout);
                    craftIngredientItem.SetupIngredient(ingredient);
                    ingredientItemsList.Add(craftIngredientItem);
                }
            }

            if (researchButton != null)
            {
                researchButton.gameObject.SetActive(true);
                researchButton.interactable = ready;
            }

            if (researchButtonEffect != null)
            {
                // Tone 0 leaves the button looking normal, and 1 applies the full effect to match
                // a button that can't be pressed.
                researchButtonEffect.toneLevel = ready ? 0f : 1f;
            }
        }
        else
        {
            // When research isn't possible, the button is hidden and its effect is left at full
            // tone.
            if (researchButton != null)
            {
                researchButton.gameObject.SetActive(false);
            }
            if (researchButtonEffect != null)
            {
                researchButtonEffect.toneLevel = 1f;
            }
        }
    }

    public void Hide()
    {
        UIUtils.Clear<ManagementWindowCraftIngredientItem>(ingredientItemsList);

        characterInfo = null;
        // -1 marks that no group is selected.
        abilityGroupIdx = -1;
        abilityGroupElement = null;

        if (nameLabel != null)
        {
            nameLabel.LocaleKey = string.Empty;
            nameLabel.AdditionalText = string.Empty;
        }
        if (descriptionLabel != null)
        {
            descriptionLabel.text = string.Empty;
        }

        gameObject.SetActive(false);
    }

    public void OnPressResearchButton()
    {
        if (characterInfo == null)
        {
            logger.Error("OnPressSelectButton: character is null");
            return;
        }

        // The query is run again rather than reusing Show's result, so a press made after the
        // inventory changed is judged on current contents. A press with missing items only logs an
        // error.
        QueryFindRequiredInventoryItems queryFindRequiredInventoryItems = GamerController.gamer.inventoryInfo.QueryFindRequiredInventoryItems(abilityGroupElement.AbilityGroupResearchItems, new EInventoryLocation[] { EInventoryLocation.CARGO });
        if (!queryFindRequiredInventoryItems.isReady)
        {
            logger.Error("OnPressSelectButton: query is not ready");
            return;
        }

        // Items are removed only after ResearchAbilityGroup returns true, so a refused research
        // costs nothing. The removal uses the entries found by this fresh query.
        bool result = characterInfo.ResearchAbilityGroup(abilityGroupIdx);
        if (result)
        {
            for (int i = 0; i < queryFindRequiredInventoryItems.list.Count; i++)
            {
                GamerController.gamer.inventoryInfo.RemoveItem(queryFindRequiredInventoryItems.list[i]);
            }

            // Inventory and party data are saved together, and only after a successful research.
            GamerController.gamer.Save(ELoadInfoMask.INVENTORY | ELoadInfoMask.PARTY, -1);
        }
    }
}
