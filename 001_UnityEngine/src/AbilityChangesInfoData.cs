/// <summary>
/// Carries an ability entity and what happened to it; valid is always true, so this data never
/// makes a ChangesInfo invalid by itself.
/// </summary>
public class AbilityChangesInfoData : IChangesInfoData
{
    public AbilityEntity entity;

    public EAbilityChangesInfoDataType type;

    public AbilityChangesInfoData(AbilityEntity entity, EAbilityChangesInfoDataType type)
    {
        this.entity = entity;
        this.type = type;
    }

    public enum EAbilityChangesInfoDataType : byte
    {
        USED
    }

    public bool valid => true;
}
