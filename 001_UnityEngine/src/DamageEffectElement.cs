/*
 * Damage effect with its source, effect kind, float value and an action list, serialized in that
 * order.
 */
using System.IO;

[System.Serializable]
public class DamageEffectElement : IBinarySerializable
{
    /// <summary>
    /// Declared first but written last; the stream order follows Load and Save, not the order of
    /// declaration.
    /// </summary>
    public ActionElement[] runActionScheme_elements;

    // damage effect entities
    public SourceElement source { get; set; }
    public EDamageEffect type { get; set; }
    public float value { get; set; }

    public void Load(BinaryReader reader)
    {
        source = reader.ReadSerializable<SourceElement>();
        type = (EDamageEffect) reader.ReadByte();
        value = reader.ReadSingle();
        runActionScheme_elements = reader.ReadArray<ActionElement>();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(source);
        writer.Write((byte) type);
        writer.Write(value);
        writer.Write(runActionScheme_elements);
    }
}
