/*
 * Deals a fixed amount of damage to a target each time the effect runs, optionally playing a
 * visual action scheme first, while subclasses choose the weakness type, damage factor and scheme
 * id. A run plays the scheme if both its entity and the scheme resolve, applies the health change,
 * then plays the target's "damaged" scheme if it has one. Only after all of that does it let the
 * target run its death scheme.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractContinuousDamagePassiveEffect : PassiveEffect
{
	public AbstractContinuousDamagePassiveEffect(Character owner, PassiveEffectElement element, ECharacterWeakness damageType, EDamageFactor damageTypeFactor, int damageVfxId) : base(owner, element)
	{
		this.damagePerTurn = element.continuousDamage_damagePerTurn;
		this.damageType = damageType;
		this.damageTypeFactor = damageTypeFactor;
		this.damageVfxId = damageVfxId;
	}

    public int damagePerTurn { get; private set; }

    public ECharacterWeakness damageType { get; private set; }

    public EDamageFactor damageTypeFactor { get; private set; }

    public int damageVfxId { get; private set; }

    protected override IEnumerator OnRun(Character target, BoolWrapper result)
	{
		ActionTaskTarget schemeInitiator = new ActionTaskTarget(owner);
		ActionTaskTarget schemeTarget = new ActionTaskTarget(target);
		List<ECharacterPlaceholderType> availableTargets = new List<ECharacterPlaceholderType>() { schemeTarget.position };

		ActionSchemeEntity entity = GameDictionaries.GetEntityById<int, ActionSchemeEntity>(damageVfxId);
		if (entity != null)
		{
			ActionScheme scheme = ActionScheme.Create(this.owner, entity);
			if (scheme != null)
			{
				yield return scheme.Run(schemeInitiator, schemeTarget, availableTargets);
			}
		}

		// Damage goes in as a negative health change, and the run counts as successful whether or
		// not a vfx scheme played.
		target.ChangeHealth(-damagePerTurn, 0, damageType, damageTypeFactor, StaticDamagers.PASSIVE_EFFECT);
		result.value = true;

		if (target.ContainsScheme("damaged"))
		{
			yield return target.GetScheme("damaged").Run(schemeTarget, schemeTarget, availableTargets);
		}

		target.RunDeathSchemeIfNeed();
	}

	protected override void OnCancel(Character target)
	{

	}
}
