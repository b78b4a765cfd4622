/*
 * Describes a random location event in three nested levels: the entity holds event elements, each
 * element holds answers, and each answer lists item elements. An element carries a required
 * character type and a sinmeter range, and an answer carries an int weight and an answer type.
 * Every class reads its fields in the same order it writes them.
 */
using System.IO;

public class LocationRandomEventEntity : BaseEntity
{
    /// <summary>
    /// The defaults give an empty name, icon and element list, so a new entity has no null string
    /// or array.
    /// </summary>
    public LocationRandomEventEntity() { NameLocaleKey = string.Empty; EventIconName = string.Empty; Elements = new RandomEventElement[] { }; }

    public string NameLocaleKey { get; set; }
    public string EventIconName { get; set; }
    public RandomEventElement[] Elements { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        NameLocaleKey = reader.ReadString();
        EventIconName = reader.ReadString();
        Elements = reader.ReadArray<RandomEventElement>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(NameLocaleKey);
        writer.Write(EventIconName);
        writer.Write(Elements);
    }
}

/// <summary>
/// Pairs the AvailableForAll flag with a single character type stored as one byte.
/// </summary>
public class RandomEventCharacterType : IBinarySerializable
{
    public RandomEventCharacterType() { }

    public bool AvailableForAll { get; set; }
    public ECharacterType CharacterType { get; set; }

    public void Load(BinaryReader reader)
    {
        AvailableForAll = reader.ReadBoolean();
        CharacterType = (ECharacterType)reader.ReadByte();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(AvailableForAll);
        writer.Write((byte)CharacterType);
    }
}

/// <summary>
/// Answers defaults to an empty array; RequiredCharacterType has no default and is filled by Load.
/// </summary>
public class RandomEventElement : IBinarySerializable
{
    public RandomEventElement() { NameLocaleKey = string.Empty; Answers = new RandomEventAnswerElement[] { }; }

    public RandomEventCharacterType RequiredCharacterType { get; set; }
    public string NameLocaleKey { get; set; }
    public int SinmeterChangeMin { get; set; }
    public int SinmeterChangeMax { get; set; }
    public RandomEventAnswerElement[] Answers { get; set; }

    /// <summary>
    /// RequiredCharacterType is read with ReadValue and saved with Write, and the two must stay a
    /// matching pair.
    /// </summary>
    public void Load(BinaryReader reader)
    {
        RequiredCharacterType = reader.ReadValue<RandomEventCharacterType>();
        NameLocaleKey = reader.ReadString();
        SinmeterChangeMin = reader.ReadInt32();
        SinmeterChangeMax = reader.ReadInt32();
        Answers = reader.ReadArray<RandomEventAnswerElement>();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(RequiredCharacterType);
        writer.Write(NameLocaleKey);
        writer.Write(SinmeterChangeMin);
        writer.Write(SinmeterChangeMax);
        writer.Write(Answers);
    }
}

/// <summary>
/// An answer stores its int weight first, then the type byte, the locale key and the item array.
/// </summary>
public class RandomEventAnswerElement : IBinarySerializable
{
    public RandomEventAnswerElement() { AnswerLocaleKey = string.Empty; }

    public int AnswerWeight { get; set; }

    public ERogueLikeRandomEventAnswerType AnswerType { get; set; }
    public string AnswerLocaleKey { get; set; }

    public ItemElement[] items_itemIds { get; set; }

    public void Load(BinaryReader reader)
    {
        AnswerWeight = reader.ReadInt32();
        AnswerType = (ERogueLikeRandomEventAnswerType)reader.ReadByte();
        AnswerLocaleKey = reader.ReadString();
        items_itemIds = reader.ReadArray<ItemElement>();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(AnswerWeight);
        writer.Write((byte)AnswerType);
        writer.Write(AnswerLocaleKey);
        writer.Write(items_itemIds);
    }
}
