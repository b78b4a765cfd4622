/*
 * Pairs a character parameter with a float multiplier, stored as one byte followed by a float.
 */
using System.IO;

[System.Serializable]
public class CharacterParamFloat : IBinarySerializable
{
    /// <summary>
    /// A shared instance with parameter None and multiplier 0; it is a mutable object in a static
    /// field, so changing its properties affects every place that reads it.
    /// </summary>
    public static readonly CharacterParamFloat empty =
        new CharacterParamFloat(ECharacterParam.None, 0);

    public CharacterParamFloat()
    {
    }

    public CharacterParamFloat(ECharacterParam multiplierType, int multiplierValue)
    {
        MultiplierType = multiplierType;
        MultiplierValue = multiplierValue;
    }

    public ECharacterParam MultiplierType { get; set; }

    public float MultiplierValue { get; set; }

    public void Load(BinaryReader reader)
    {
        MultiplierType = (ECharacterParam) reader.ReadByte();
        MultiplierValue = reader.ReadSingle();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write((byte) MultiplierType);
        writer.Write(MultiplierValue);
    }
}
