/*
 * Event button that shows a roguelike ability. SetupAbility stores the ability, sets its localized
 * name as the label text and loads its icon sprite from Resources by the entity's icon name.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterAbilityEventButton : AbstractEventButton
{
	[SerializeField] private Image abilityIcon;

	public AbstractRogueLikeAbility ability { get; private set; }

	public void SetupAbility(AbstractRogueLikeAbility ability)
	{
		this.ability = ability;
		text = LocaleResources.GetStringByName(ability.entity.NameLocaleKey);

		if (abilityIcon != null)
		{
			var spriteAsset = Resources.Load<Sprite>(ability.entity.IconName);
			abilityIcon.sprite = spriteAsset;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		ability = null;
	}
}
