using System.IO;

/// <summary> класс хранит данные о бафе </summary>
public class BuffElement : IBinarySerializable
{
    /// <summary> продолжительность </summary>
    public uint duration { get; set; }
    
    /// <summary> список эффектов (могут являться пассивками, которые уже запрограмировны) </summary>
    public PassiveEffectElement[] passiveEffects { get; set; }

    public void Load(BinaryReader reader)
    {
        duration = reader.ReadUInt32();
        passiveEffects = reader.ReadArray<PassiveEffectElement>();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(duration);
        writer.Write(passiveEffects);
    }
}
