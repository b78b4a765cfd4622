/// <summary>
/// Change data naming one action outcome, such as an evade, block, bleeding or total resist; valid
/// is always true.
/// </summary>
public class ActionChangesInfoData : IChangesInfoData
{
    public enum EActionChangesInfoDataType : byte
    {
        EVADE,
        BLOCK,
        BLEEDING,
        TOTAL_RESIST
    }

    public EActionChangesInfoDataType type;

    public ActionChangesInfoData(EActionChangesInfoDataType type)
    {
        this.type = type;
    }

    public bool valid => true;
}
