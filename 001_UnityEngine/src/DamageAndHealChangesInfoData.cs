/// <summary>
/// Change data for a damage or heal amount, with its resist, weakness and damage-factor flags.
/// </summary>
public class DamageAndHealChangesInfoData : IChangesInfoData
{
    public bool isShortInfo;

    public ECharacterWeakness damageWeakness;

    public EDamageFactor damageFactorMask;

    public float delta;

    public float resist;

    public DamageAndHealChangesInfoData(bool isShortInfo, ECharacterWeakness damageWeakness, EDamageFactor damageFactorMask, float delta, float resist)
    {
        this.isShortInfo = isShortInfo;
        this.damageWeakness = damageWeakness;
        this.damageFactorMask = damageFactorMask;
        this.delta = delta;
        this.resist = resist;
    }

    /// <summary>
    /// Any mask that includes IGNORE_VISUAL makes this invalid, so ChangesInfoQueue.Add drops it
    /// and it never reaches the execute callback.
    /// </summary>
    public bool valid => !damageFactorMask.Has(EDamageFactor.IGNORE_VISUAL);
}
