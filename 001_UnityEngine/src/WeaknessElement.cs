/*
 * A weakness reference by id with an optional custom value; the float is written every time, even
 * when IsCustomValue is false.
 */
using System.IO;

[System.Serializable]
public class WeaknessElement : IBinarySerializable
{
    public int WeaknessId { get; set; }

    public bool IsCustomValue { get; set; }

    public float CustomValue { get; set; }

    public void Load(BinaryReader reader)
    {
        WeaknessId = reader.ReadInt32();
        IsCustomValue = reader.ReadBoolean();
        CustomValue = reader.ReadSingle();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(WeaknessId);
        writer.Write(IsCustomValue);
        writer.Write(CustomValue);
    }
}
