/*
 * Shows the details of one ability within a group and lets the player make a researched ability
 * the current one. Show stores the character, group index, ability index and entity from the
 * chosen list item. OnPressSelectButton passes the two indices to CharacterInfo.SelectAbility and
 * saves party data only when that call succeeds. Hide resets both indices to -1 and hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;

public class ManagementWindowAbilitiesItemInfoPanelAbilityInfo : AbstractUIItem
{
    [SerializeField]
    private LocalizedText nameLabel;

    [SerializeField]
    private Text descriptionLabel;

    [SerializeField]
    private Button selectButton;

    [SerializeField]
    private UIEffect selectButtonEffect;

    public CharacterInfo characterInfo { get; private set; }

    public int abilityGroupIdx { get; private set; }

    public int abilityIdx { get; private set; }

    public AbilityEntity abilityEntity { get; private set; }

    public void Show(ManagementWindowAbilitiesAbilityItem item)
    {
        // The panel is activated first. A null item or character makes Hide deactivate it again.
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

        characterInfo = item.characterInfo;
        abilityGroupIdx = item.abilityGroupIdx;
        abilityIdx = item.abilityIdx;
        abilityEntity = item.abilityEntity;

        if (nameLabel != null)
        {
            nameLabel.LocaleKey = abilityEntity.AbilityNameLocaleKey;
        }
        if (descriptionLabel != null)
        {
            descriptionLabel.text = Ability.ToLocalizedDescription(abilityEntity, item.characterInfo);
        }

        if (selectButton != null)
        {
            // The select button is visible only for researched abilities.
            selectButton.gameObject.SetActive(item.isAbilityResearched);
        }

        if (item.isAbilityResearched)
        {
            if (selectButton != null)
            {
                // The ability that is already current can't be selected again, so its button is
                // disabled and given the full tone effect. Other researched abilities get tone 0.
                selectButton.interactable = !item.isAbilityCurrent;
            }

            if (selectButtonEffect != null)
            {
                selectButtonEffect.toneLevel = item.isAbilityCurrent ? 1f : 0f;
            }
        }
    }

    public void Hide()
    {
        characterInfo = null;
        abilityGroupIdx = -1;
        abilityIdx = -1;
        abilityEntity = null;

        if (nameLabel != null)
        {
            nameLabel.LocaleKey = string.Empty;
        }
        if (descriptionLabel != null)
        {
            descriptionLabel.text = string.Empty;
        }

        if (selectButton != null)
        {
            selectButton.gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
    }

    public void OnPressSelectButton()
    {
        if (characterInfo == null)
        {
            logger.Error("OnPressSelectButton: character is null");
            return;
        }

        // Save runs only when SelectAbility returns true, so a rejected selection writes nothing.
        bool result = characterInfo.SelectAbility(abilityGroupIdx, abilityIdx);
        if (result)
        {
            GamerController.gamer.Save(ELoadInfoMask.PARTY, -1);
        }
    }
}
