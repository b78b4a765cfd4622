/*
 * Holds settings for repeating an ability: the ability id and an optional random chance. Running
 * it only reports success; callers use CheckRandomChance to decide whether a repeat happens.
 */
using System.Collections;

public class RepeatAbilityPassiveEffect : PassiveEffect
{
	public int abilityId;

	public bool random { get; private set; }

	public float randomChance { get; private set; }

	public RepeatAbilityPassiveEffect(Character owner, PassiveEffectElement element) : base(owner, element)
	{
		this.abilityId = element.repeatAbility_id;
		this.random = element.repeatAbility_random;
		this.randomChance = element.repeatAbility_randomChance;
	}

	protected override IEnumerator OnRun(Character target, BoolWrapper result)
	{
		result.value = true;
		yield break;
	}

	protected override void OnCancel(Character target)
	{

	}

	public bool isNonRandom
	{
		get { return !random; }
	}

	public bool CheckRandomChance()
	{
		// Non-random effects always pass; random ones pass when Random100 succeeds with
		// randomChance.
		return !this.random || Randomx.Random100(this.randomChance);
	}
}
