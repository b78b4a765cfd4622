/*
 * Adjusts the target's rage by a base value plus counter-related additions on each run, combined
 * through CalculateRelatedValue. A zero total skips ChangeRage but still reports success.
 */
using System.Collections;
using System.Collections.Generic;

public class ChangeRagePassiveEffect : AbstractCounterRelatedPassiveEffect
{
	public int value { get; private set; }

	/// <summary>
	/// Filled once in the constructor by copying the element's entries in order.
	/// </summary>
	public readonly List<CounterValueElement> addValues = new List<CounterValueElement>();

	public ChangeRagePassiveEffect(Character owner, PassiveEffectElement element) : base(owner, element)
	{
		this.value = element.changeRage_value;

		for (int i = 0; i < element.changeRage_addValues.Length; ++i)
		{
			this.addValues.Add(element.changeRage_addValues[i]);
		}
	}

	protected override IEnumerator OnRun(Character target, BoolWrapper result)
	{
		int apply = this.CalculateRelatedValue(target, this.value, this.addValues);
		if (apply != 0)
		{
			target.ChangeRage(apply);
		}

		result.value = true;
		yield break;
	}

	protected override void OnCancel(Character target)
	{
		
	}
}
