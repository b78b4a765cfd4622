/*
 * A named setting record keyed by a string Id, with ValueType tagging which typed slot applies.
 * Load and Save move every slot in the same order whatever ValueType says, so the layout is fixed
 * and the unused slots carry their defaults. Clone makes a shallow copy, so the clone shares the
 * ItemIds and CharacterIds arrays with the original.
 */
using System;
using System.IO;

[Serializable]
public class BuiltinSettingsEntity : IDictionaryEntity<string>, ICloneable
{
    public string Id { get; set; }

    public EBuiltinSettingsValueType ValueType { get; set; }

    public int IntValue { get; set; }

    public long LongValue { get; set; }

    public float FloatValue { get; set; }

    public string StringValue { get; set; }

    public byte ByteValue { get; set; }

    public uint UIntValue { get; set; }

    public int ItemId { get; set; }
    public ItemElement[] ItemIds { get; set; }

    public int SoundId { get; set; }

    public int ActionSchemeId { get; set; }

    public int VfxId { get; set; }

    public int CharacterId { get; set; }
    public int[] CharacterIds { get; set; }

    public int CinematicId { get; set; }

    public int TutorialId { get; set; }

    /// <summary>
    /// The defaults make a fresh instance serializable: StringValue is empty instead of null, and
    /// the two arrays are empty instead of null.
    /// </summary>
    public BuiltinSettingsEntity()
    {
        IntValue = 0;
        LongValue = 0;
        FloatValue = 0;
        StringValue = string.Empty;
        ByteValue = 0;
        UIntValue = 0;

        ItemId = 0;
        ItemIds = new ItemElement[0];

        SoundId = 0;
        ActionSchemeId = 0;
        VfxId = 0;

        CharacterId = 0;
        CharacterIds = new int[0];

        CinematicId = 0;
        TutorialId = 0;
    }

    public void Load(BinaryReader reader)
    {
        Id = reader.ReadString();
        // The value type is a single byte; it only labels the record and does not change which
        // fields follow.
        ValueType = (EBuiltinSettingsValueType) reader.ReadByte();

        IntValue = reader.ReadInt32();
        LongValue = reader.ReadInt64();
        FloatValue = reader.ReadSingle();
        StringValue = reader.ReadString();
        ByteValue = reader.ReadByte();
        UIntValue = reader.ReadUInt32();

        ItemId = reader.ReadInt32();
        ItemIds = reader.ReadArray<ItemElement>();

        SoundId = reader.ReadInt32();
        ActionSchemeId = reader.ReadInt32();
        VfxId = reader.ReadInt32();

        CharacterId = reader.ReadInt32();
        CharacterIds = reader.ReadArray<int>();

        CinematicId = reader.ReadInt32();
        TutorialId = reader.ReadInt32();
    }

    public void Save(BinaryWriter writer)
    {
        // Id has no default, so it must be assigned before saving, because
        // BinaryWriter.Write(string) throws on null.
        writer.Write(Id);
        writer.Write((byte) ValueType);

        writer.Write(IntValue);
        writer.Write(LongValue);
        writer.Write(FloatValue);
        writer.Write(StringValue);
        writer.Write(ByteValue);
        writer.Write(UIntValue);

        writer.Write(ItemId);
        writer.Write(ItemIds);

        writer.Write(SoundId);
        writer.Write(ActionSchemeId);
        writer.Write(VfxId);

        writer.Write(CharacterId);
        writer.Write(CharacterIds);

        writer.Write(CinematicId);
        writer.Write(TutorialId);
    }

    public object Clone()
    {
        return MemberwiseClone();
    }
}
