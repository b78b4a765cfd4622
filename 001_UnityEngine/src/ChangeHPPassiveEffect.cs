/*
 * Changes the target's health by a base value plus counter-related additions on each run,
 * combining them through the base class's CalculateRelatedValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChangeHPPassiveEffect : AbstractCounterRelatedPassiveEffect
{
	public int value { get; private set; }

	public readonly List<CounterValueElement> addValues = new List<CounterValueElement>();

	public ChangeHPPassiveEffect(Character owner, PassiveEffectElement element) : base(owner, element)
	{
		value = element.changeHp_value;

		for (int i = 0; i < element.changeHp_addValues.Length; ++i)
		{
			addValues.Add(element.changeHp_addValues[i]);
		}
	}

	protected override IEnumerator OnRun(Character target, BoolWrapper result)
	{
		int apply = this.CalculateRelatedValue(target, value, addValues);
		// A total of zero skips ChangeHealth entirely, yet the run still reports success, while
		// any nonzero total is applied.
		if (apply != 0)
		{
			target.ChangeHealth(apply, 0, ECharacterWeakness.HOLY, EDamageFactor.NONE, StaticDamagers.PASSIVE_EFFECT);
		}

		result.value = true;
		yield break;
	}

	protected override void OnCancel(Character target)
	{

	}
}
