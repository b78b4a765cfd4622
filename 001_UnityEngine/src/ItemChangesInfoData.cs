/// <summary>
/// Change data for an item entity that was added, removed or used, with the integer amount held in
/// delta; valid is always true.
/// </summary>
public class ItemChangesInfoData : IChangesInfoData
{
    public enum EItemChangesInfoDataType : byte
    {
        ADDED_OR_REMOVED,
        USED
    }

    public BaseItemEntity entity;

    public EItemChangesInfoDataType type;

    public int delta;

    public ItemChangesInfoData(BaseItemEntity entity, EItemChangesInfoDataType type, int delta)
    {
        this.entity = entity;
        this.type = type;
        this.delta = delta;
    }

    public bool valid => true;
}
