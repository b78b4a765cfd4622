/// <summary>
/// Change data recording that a location quest entity was accepted, completed or changed; valid is
/// always true, so only the ChangesInfo target check can reject it.
/// </summary>
public class LocationQuestChangesInfoData : IChangesInfoData
{
    public enum ELocationQuestChangesInfoDataType : byte
    {
        ACCEPTED,
        COMPLETED,
        CHANGED
    }

    public LocationQuestEntity entity;

    public ELocationQuestChangesInfoDataType type;

    public LocationQuestChangesInfoData(LocationQuestEntity entity, ELocationQuestChangesInfoDataType type)
    {
        this.entity = entity;
        this.type = type;
    }

    public bool valid => true;
}
