/*
 * Condition record for actions: a condition kind, a random-chance value, and an HP/rage comparison
 * with its value and value type. Every record stores all five fields regardless of the kind, with
 * each of the three enums in one byte.
 */
using System.IO;

[System.Serializable]
public class ConditionElement : IBinarySerializable
{
    public EActionConditionType conditionType { get; set; }
    public int randomChance_chance100 { get; set; }
    public EConditionType hprage_condition { get; set; }
    public int hprage_value { get; set; }
    public EValueType hprage_valueType { get; set; }

    public void Load(BinaryReader reader)
    {
        conditionType = (EActionConditionType) reader.ReadByte();
        randomChance_chance100 = reader.ReadInt32();
        hprage_condition = (EConditionType) reader.ReadByte();
        hprage_value = reader.ReadInt32();
        hprage_valueType = (EValueType) reader.ReadByte();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write((byte) conditionType);
        writer.Write((int) randomChance_chance100);
        writer.Write((byte) hprage_condition);
        writer.Write(hprage_value);
        writer.Write((byte) hprage_valueType);
    }
}
