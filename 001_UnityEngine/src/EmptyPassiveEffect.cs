using System.Collections;

// A passive effect that only marks its owner (stun, sleep, provocation, resists...): its presence is what counts.
public class EmptyPassiveEffect : PassiveEffect
{
	public EmptyPassiveEffect(Character owner, PassiveEffectElement element) : base(owner, element)
	{
	}

	protected override IEnumerator OnRun(Character target, BoolWrapper result)
	{
		result.value = true;
		yield break;
	}

	protected override void OnCancel(Character target)
	{
	}
}
