// Damages the party records outside battle (traps, cheats).
public class DamageActTask : AbstractActTask
{
	public DamageActTask(ICharacter owner, ActionElement element) : base(owner, element)
	{
		this.element = element;
	}

	public ActionElement element { get; private set; }

	public override ELoadInfoMask Run(CharacterInfo[] targets)
	{
		ELoadInfoMask mask = 0;
		// The damage is worked out once from the owner's parameters, before the loop, so every
		// target starts from the same number and DamageHelper.Damage builds each target's own
		// DamageInfo from it.
		int damage = DamageHelper.CalculateRelatedDamage(element.damage_weakness, element.damage_damage, element.damage_addAbsoluteDamage, owner.parameters);
		for (int i = 0; i < targets.Length; i++)
		{
			var target = targets[i];
			if (target != null && target.isAlive)
			{
				DamageInfo info = DamageHelper.Damage(owner, target, damage, element.damage_weakness, false);
				target.ChangeHealth(-info.damage, info.damageWeakness, info.damageFactorMask);
				// Null and dead targets are skipped, so the result flags PARTY only when at least
				// one living target was hit and stays 0 otherwise.
				mask |= ELoadInfoMask.PARTY;
			}
		}
		return mask;
	}
}
