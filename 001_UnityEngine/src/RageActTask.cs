// Changes the rage of the party records outside battle (items used from the inventory); a battle starts with it.
public class RageActTask : AbstractActTask
{
	public RageActTask(ICharacter owner, ActionElement element) : base(owner, element)
	{
		this.element = element;
	}

	public ActionElement element { get; private set; }

	public override ELoadInfoMask Run(CharacterInfo[] targets)
	{
		ELoadInfoMask mask = 0;
		int value = DamageHelper.CalculateRelatedParamValue(element.rage_rage, element.rage_addRageType, element.rage_addAbsoluteRage, element.rage_addRelativeRage, owner.parameters);
		for (int i = 0; i < targets.Length; i++)
		{
			var target = targets[i];
			if (target != null && target.isAlive)
			{
				target.SetRage(target.curRage + value);
				logger.Debug("Run: rage " + value + " on " + target.debugName + ", rage " + target.curRage + "/" + target.maxRage);
				mask |= ELoadInfoMask.PARTY;
			}
		}
		return mask;
	}
}
