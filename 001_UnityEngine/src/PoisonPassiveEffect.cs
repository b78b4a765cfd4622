/*
 * Continuous-damage passive effect whose base is configured with the poison weakness, poison
 * damage factor and poison action-scheme setting.
 */
using UnityEngine;

public class PoisonPassiveEffect : AbstractContinuousDamagePassiveEffect
{
	public PoisonPassiveEffect(Character owner, PassiveEffectElement element) : base(owner, element, ECharacterWeakness.POISON, EDamageFactor.POISON, BuiltinSettingsController.GameplayPassiveEffectPoisonActionSchemeId)
	{

	}
}
