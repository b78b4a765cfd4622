using System.Collections.Generic;

// A passive effect whose value grows with a counter: each add value applies once the counter reaches its counterValue.
// The counter is the number of times the effect has run on its target.
public abstract class AbstractCounterRelatedPassiveEffect : PassiveEffect
{
	private int runs;

	public AbstractCounterRelatedPassiveEffect(Character owner, PassiveEffectElement element) : base(owner, element)
	{
	}

	protected int CalculateRelatedValue(Character target, int value, List<CounterValueElement> addValues)
	{
		runs++;
		int result = value;
		for (int i = 0; i < addValues.Count; i++)
		{
			if (addValues[i] != null && runs >= addValues[i].counterValue)
			{
				result += addValues[i].value;
			}
		}
		return result;
	}
}
