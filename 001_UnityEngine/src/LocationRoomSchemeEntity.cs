/*
 * A two-dimensional grid of room scheme cells with an enabled flag, read with ReadArray2D and
 * written with the matching Write overload after the base fields.
 */
using System.IO;

public class LocationRoomSchemeEntity : BaseEntity
{
    public LocationRoomSchemeEntity() { }

    public bool IsEnabled { get; set; }
    public ELocationRoomSchemeType[,] Scheme { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        IsEnabled = reader.ReadBoolean();
        Scheme = reader.ReadArray2D<ELocationRoomSchemeType>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(IsEnabled);
        writer.Write(Scheme);
    }
}
