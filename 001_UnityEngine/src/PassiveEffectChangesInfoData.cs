/// <summary>
/// Change data naming one passive effect type; valid is always true.
/// </summary>
public class PassiveEffectChangesInfoData : IChangesInfoData
{
    public EPassiveEffectType passiveEffect;

    public PassiveEffectChangesInfoData(EPassiveEffectType passiveEffect)
    {
        this.passiveEffect = passiveEffect;
    }

    public bool valid => true;
}
