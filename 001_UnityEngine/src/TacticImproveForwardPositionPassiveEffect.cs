/*
 * A passive effect that adds a configured armor change to its target, keyed by this effect so that
 * OnCancel removes exactly that change.
 */
using System.Collections;

// Armor bonus of a character standing on a forward position of its team.
public class TacticImproveForwardPositionPassiveEffect : PassiveEffect
{
	public TacticImproveForwardPositionPassiveEffect(Character owner, PassiveEffectElement element) : base(owner, element)
	{
	}

	protected override IEnumerator OnRun(Character target, BoolWrapper result)
	{
		// A null target, or a target without an armor parameter, gets nothing, and the result is
		// false.
		ModifierFloat armor = target != null ? target.GetParam(ECharacterParam.ARMOR) : null;
		if (armor != null)
		{
			armor.Add(this, EModifierType.CHANGE, BuiltinSettingsController.GameplayPassiveEffectTacticImproveForwardPositionArmorValue);
		}
		result.value = armor != null;
		yield break;
	}

	protected override void OnCancel(Character target)
	{
		ModifierFloat armor = target != null ? target.GetParam(ECharacterParam.ARMOR) : null;
		if (armor != null)
		{
			armor.Remove(this);
		}
	}
}
