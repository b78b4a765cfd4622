/*
 * Continuous damage using the flame weakness and factor, played with the configured flame action
 * scheme.
 */
using UnityEngine;

public class FlamePassiveEffect : AbstractContinuousDamagePassiveEffect
{
	public FlamePassiveEffect(Character owner, PassiveEffectElement element) : base(owner, element, ECharacterWeakness.FLAME, EDamageFactor.FLAME, BuiltinSettingsController.GameplayPassiveEffectFlameActionSchemeId)
	{

	}
}
