/// <summary>
/// Base for passive effects that deal a fixed amount of damage each time they run. The per-turn
/// amount comes from the element, and the damage type and factor come from the subclass. Cancelling
/// undoes nothing, so damage already dealt stays.
/// </summary>
public abstract class AbstractContinuousDamageActPassiveEffect : ActPassiveEffect
{
    public AbstractContinuousDamageActPassiveEffect(CharacterInfo owner, object initiator, PassiveEffectElement element, ECharacterWeakness damageType, EDamageFactor damageTypeFactor)
        : base(owner, initiator, element)
	{
        this.damagePerTurn = element.continuousDamage_damagePerTurn;
        this.damageType = damageType;
        this.damageTypeFactor = damageTypeFactor;
    }

    public int damagePerTurn { get; private set; }
    public ECharacterWeakness damageType { get; private set; }
    public EDamageFactor damageTypeFactor { get; private set; }

    /// <summary>
    /// True makes ActPassiveEffect's CanAdd and CanRun refuse dead targets, so damage stops once
    /// the target is dead.
    /// </summary>
    public override bool runOnAlive
    {
        get { return true; }
    }

    protected override void OnRun(CharacterInfo target)
    {
        target.ChangeHealth(-damagePerTurn, damageType, damageTypeFactor);
    }

    protected override void OnCancel(CharacterInfo target)
    {
        // do nothing here
    }
}
