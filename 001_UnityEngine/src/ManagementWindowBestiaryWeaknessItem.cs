/*
 * Shows one bestiary strength or weakness icon. A known entry shows its own icon, toned when not
 * available. An unknown or null entry shows the unknown sprite with no tone. The entity and both
 * flags are kept on public properties for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;

using Image = UnityEngine.UI.Image;

public class ManagementWindowBestiaryWeaknessItem : AbstractUIItem
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Coffee.UIExtensions.UIEffect iconEffect;
    [SerializeField]
    private Sprite unknownSprite;

    public CharacterWeaknessEntity entity { get; private set; }

    public bool isKnown { get; private set; }

    public bool isAvailable { get; private set; }

    public void SetupWeakness(CharacterWeaknessEntity entity, bool isKnown, bool isAvailable)
    {
        this.entity = entity;
        this.isKnown = isKnown;
        this.isAvailable = isAvailable;

        if (entity != null)
        {
            if (isKnown)
            {
                if (icon != null)
                {
                    icon.sprite = Resources.Load<Sprite>(entity.IconName);
                }

                if (iconEffect != null)
                {
                    // Known but not available gives tone level 1, and known and available gives 0.
                    // For example, a known weakness with isAvailable false shows its real icon
                    // fully toned.
                    iconEffect.toneLevel = isAvailable ? 0f : 1f;
                }
            }
            else
            {
                if (icon != null)
                {
                    // The unknown sprite replaces the real icon, so an unknown entry does not
                    // reveal what it is.
                    icon.sprite = unknownSprite;
                }

                if (iconEffect != null)
                {
                    iconEffect.toneLevel = 0f;
                }
            }
        }
        else
        {
            if (icon != null)
            {
                icon.sprite = unknownSprite;
            }

            if (iconEffect != null)
            {
                iconEffect.toneLevel = 0f;
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Drops the entity reference when the item is destroyed.
        entity = null;
    }
}
