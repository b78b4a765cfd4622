/*
 * Drives one ability button on the map HUD. SetupAbility binds an AbstractRogueLikeAbility, loads
 * its icon, and mirrors its ready state, cooldown and selection through event handlers.
 * OnPressButton turns a press into an immediate use or into the start of tile selection, depending
 * on the ability's use type. Passing null hides the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class RogueLikeMapHUDWindowAbilityButton : AbstractUIItem
{
    [SerializeField]
    private LocalizedText label;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Button button;
    [SerializeField]
    private Image selectedIcon;

    private Material greyscaleMaterial;

    public AbstractRogueLikeAbility ability
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        base.Awake();

        // Copies the image's material so that writing the greyscale amount later changes only this
        // button, not every graphic that shares the original material.
        if (image != null && image.material != null)
        {
            greyscaleMaterial = new Material(image.material); image.material = greyscaleMaterial;
        }
    }
    public void SetupAbility(AbstractRogueLikeAbility ability)
    {
        // Unhooks the previous ability first, so a reused button stops reacting to events of an
        // ability it no longer shows.
        if (this.ability != null)
        {
            this.ability.onStateChanged -= OnRogueLikeMapAbilityStateChanged;
            this.ability.onSelected -= OnRogueLikeMapAbilitySelected;
            this.ability = null;
        }

        this.ability = ability;
        if (this.ability != null)
        {
            gameObject.SetActive(true);

            if (image != null)
            {
                var sprite = Resources.Load<Sprite>(ability.entity.IconName);
                image.sprite = sprite;
            }

            // Each handler is called once with the current values before subscribing, so the
            // button is correct at once rather than only after the next change.
            OnRogueLikeMapAbilityStateChanged(ability.isReady, ability.cooldown);
            ability.onStateChanged += OnRogueLikeMapAbilityStateChanged;

            OnRogueLikeMapAbilitySelected(ability.isSelected);
            ability.onSelected += OnRogueLikeMapAbilitySelected;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    public void OnPressButton()
    {
        // Nothing happens when the party is dead or no ability is bound, and PASSIVE abilities
        // ignore presses as well.
        if (GamerController.gamer.partyInfo.IsPartyAlive() && ability != null)
        {
            switch (ability.abilityUseType)
            {
                case ERogueLikeAbilityUseType.INSTANT:
                    if (ability.CanSelect())
                    {
                        // INSTANT abilities skip targeting and are used right away on the tile at
                        // the party's last recorded position.
                        var position = RogueLikeController.GetPosition(ERogueLikePositionType.LAST_POSITION);
                        var tile = RogueLikeController.GetTile(position);

                        bool isSuccess;
                        RogueLikeController.UseAbility(ability, tile, out isSuccess);
                    }

                    break;

                case ERogueLikeAbilityUseType.SELECT_TILE:
                    if (ability.CanSelect())
                    {
                        ability.StartSelect();
                    }

                    break;

                case ERogueLikeAbilityUseType.PASSIVE:
                    break;
            }
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (ability != null)
        {
            ability.onStateChanged -= OnRogueLikeMapAbilityStateChanged;
        }
    }
    private void OnRogueLikeMapAbilityStateChanged(bool isReady, int cooldown)
    {
        UpdateState(isReady, cooldown);
    }
    private void OnRogueLikeMapAbilitySelected(bool value)
    {
        if (selectedIcon != null)
        {
            selectedIcon.enabled = value;
        }
    }
    private void UpdateState(bool isReady, int cooldown)
    {
        if (label != null)
        {
            if (greyscaleMaterial != null)
            {
                // Ready gives full colour (0) and not ready gives full greyscale (1). For example,
                // cooldown 3 gives the label text "3", and cooldown 0 gives an empty text.
                greyscaleMaterial.SetFloat("_GrayscaleAmount", isReady ? 0 : 1);
            }

            label.LocaleKey = string.Empty;
            label.AdditionalText = cooldown > 0 ? cooldown.ToString() : string.Empty;
        }
    }
}
