/*
 * Describes an altar with two interactions: praying, with a character type and a sinmeter change,
 * and touching, with a character type and a buff.
 */
using System.IO;

public class LocationAltarEntity : BaseEntity
{
    /// <summary>
    /// TouchBuffElement is created up front so an entity built in code already holds a buff; Load
    /// replaces it with the one read from the stream.
    /// </summary>
    public LocationAltarEntity() { TouchBuffElement = new BuffElement(); }

    public ECharacterType PrayCharacterType { get; set; }
    public int PraySinmeterChange { get; set; }

    public ECharacterType TouchCharacterType { get; set; }
    public BuffElement TouchBuffElement { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        PrayCharacterType = (ECharacterType)reader.ReadByte();
        PraySinmeterChange = reader.ReadInt32();
        TouchCharacterType = (ECharacterType)reader.ReadByte();
        TouchBuffElement = reader.ReadSerializable<BuffElement>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write((byte)PrayCharacterType);
        writer.Write(PraySinmeterChange);
        writer.Write((byte)TouchCharacterType);
        writer.Write(TouchBuffElement);
    }
}
