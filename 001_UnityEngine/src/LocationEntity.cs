/*
 * Holds one location definition and converts it to and from a binary stream. Load and Save each
 * handle the base entity's fields first, then this class's fields in the same order. A record
 * written by Save reads back through Load only while the two orders match field for field, since
 * the stream carries no field names or markers.
 */
using System.IO;

public class LocationEntity : BaseEntity
{
    /// <summary>
    /// Only NameLocaleKey and VoronoiPoints get defaults here, so the other strings and all arrays
    /// stay null until they are assigned or loaded.
    /// </summary>
    public LocationEntity() { NameLocaleKey = string.Empty; VoronoiPoints = 1; }

    public byte EnabledMask { get; set; }

    public ELocationType Type { get; set; }

    public string NameLocaleKey { get; set; }
    public string DescriptionLocaleKey { get; set; }

    public Vector2i MapSize { get; set; }
    public Vector2i PathSize { get; set; }
    public uint VoronoiPoints { get; set; }

    public int AmbientMusicId { get; set; }

    public int[] DifficultyIds { get; set; }
    public int[] RoomIds { get; set; }
    public int[] SettingsIds { get; set; }

    public LocationDelayedEventElement[] DelayedEvents { get; set; }

    public string GlobalBuffsIconName { get; set; }
    public string GlobalBuffsLocaleKey { get; set; }
    public GlobalBuffModifierElement[] GlobalBuffs { get; set; }

    public uint CommonRewardsCurrencyMin { get; set; }
    public uint CommonRewardsCurrencyMax { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        EnabledMask = reader.ReadByte();
        // Type takes a single byte in the stream, so only enum values 0 to 255 survive a Save and
        // Load round trip unchanged.
        Type = (ELocationType)reader.ReadByte();
        NameLocaleKey = reader.ReadString();
        DescriptionLocaleKey = reader.ReadString();
        MapSize = reader.ReadVector2i();
        PathSize = reader.ReadVector2i();
        VoronoiPoints = reader.ReadUInt32();
        AmbientMusicId = reader.ReadInt32();
        DifficultyIds = reader.ReadArray<int>();
        RoomIds = reader.ReadArray<int>();
        SettingsIds = reader.ReadArray<int>();
        DelayedEvents = reader.ReadArray<LocationDelayedEventElement>();
        GlobalBuffsIconName = reader.ReadString();
        GlobalBuffsLocaleKey = reader.ReadString();
        GlobalBuffs = reader.ReadArray<GlobalBuffModifierElement>();
        // The minimum and maximum are read as two separate values, and nothing here checks that
        // the minimum is not above the maximum.
        CommonRewardsCurrencyMin = reader.ReadUInt32();
        CommonRewardsCurrencyMax = reader.ReadUInt32();
    }

    public override void Save(BinaryWriter writer)
    {
        // The base fields must come first in the stream because Load reads them before anything
        // else.
        base.Save(writer);
        writer.Write(EnabledMask);
        writer.Write((byte)Type);
        // BinaryWriter.Write(string) throws on null, so DescriptionLocaleKey and both GlobalBuffs
        // strings must be set before Save.
        writer.Write(NameLocaleKey);
        writer.Write(DescriptionLocaleKey);
        writer.Write(MapSize);
        writer.Write(PathSize);
        writer.Write(VoronoiPoints);
        writer.Write(AmbientMusicId);
        writer.Write(DifficultyIds);
        writer.Write(RoomIds);
        writer.Write(SettingsIds);
        writer.Write(DelayedEvents);
        writer.Write(GlobalBuffsIconName);
        writer.Write(GlobalBuffsLocaleKey);
        writer.Write(GlobalBuffs);
        writer.Write(CommonRewardsCurrencyMin);
        writer.Write(CommonRewardsCurrencyMax);
    }
}
