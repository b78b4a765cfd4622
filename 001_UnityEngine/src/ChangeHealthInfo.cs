/// <summary>
/// Bundles one health change amount with a resist value, the damage's weakness category and its
/// damage factor, all set together by the constructor.
/// </summary>
public struct ChangeHealthInfo
{
    public float delta;
    public float resist;
    public ECharacterWeakness damageWeakness;
    public EDamageFactor damageFactor;

    public ChangeHealthInfo(float delta, float resist, ECharacterWeakness damageWeakness, EDamageFactor damageFactor)
    {
        this.delta = delta;
        this.resist = resist;
        this.damageWeakness = damageWeakness;
        this.damageFactor = damageFactor;
    }
}
