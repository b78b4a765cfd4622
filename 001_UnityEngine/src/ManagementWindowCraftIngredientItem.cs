/*
 * Shows one crafting ingredient as an inventory item with a held/required count. Text and
 * greyscale mark whether enough is held. A null item entity empties the icon and label.
 */
using UnityEngine;

using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;

public class ManagementWindowCraftIngredientItem : InventoryItem
{
    public IngredientRequirements ingredientInfo { get; private set; }

    public Material greyscaleMaterial { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        if (icon != null && icon.material != null)
        {
            // Copies the icon's material so greyscale changes affect only this instance's icon and
            // not other icons sharing the material.
            greyscaleMaterial = new Material(icon.material);
            icon.material = greyscaleMaterial;
        }
    }

    public void SetupIngredient(IngredientRequirements ingredientInfo)
    {
        this.ingredientInfo = ingredientInfo;

        if (ingredientInfo.itemEntity != null)
        {
            SetupItem(new ItemInfo(ingredientInfo.itemEntity.Id, 1u));

            if (icon != null)
            {
                icon.sprite = Resources.Load<Sprite>(ingredientInfo.itemEntity.IconName);
            }

            if (countLabel != null)
            {
                // Shows total held over required, for example "3/5". Since isEnough is false in
                // that case, the label uses the negative colour and the icon is greyscaled.
                countLabel.text = string.Concat(ingredientInfo.itemQuery.totalAmount, '/', ingredientInfo.itemQuery.requiredAmount);
                countLabel.color = ingredientInfo.isEnough ? GlobalAssetsController.NeutralColor : GlobalAssetsController.NegativeColor;
            }

            // Greyscale is set only in this branch. A null-entity setup leaves it as it was.
            Greyscale.SetGreyscale(greyscaleMaterial, !ingredientInfo.isEnough);
        }
        else
        {
            SetupItem(null);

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
}
