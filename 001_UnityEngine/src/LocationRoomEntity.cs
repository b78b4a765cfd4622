/*
 * A room record with an enabled flag, a name key, the prefab names it can use and a location tiles
 * id, stored after the base fields.
 */
using System.IO;

public class LocationRoomEntity : BaseEntity
{
    /// <summary>
    /// PrefabNames starts as an empty array and NameLocaleKey as an empty string, so a new room
    /// holds no null values.
    /// </summary>
    public LocationRoomEntity() { NameLocaleKey = string.Empty; PrefabNames = new string[0]; }

    public bool IsEnabled { get; set; }

    public string NameLocaleKey { get; set; }
    public string[] PrefabNames { get; set; }
    public int LocationTilesId { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        IsEnabled = reader.ReadBoolean();
        NameLocaleKey = reader.ReadString();
        PrefabNames = reader.ReadArray<string>();
        LocationTilesId = reader.ReadInt32();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(IsEnabled);
        writer.Write(NameLocaleKey);
        writer.Write(PrefabNames);
        writer.Write(LocationTilesId);
    }
}
