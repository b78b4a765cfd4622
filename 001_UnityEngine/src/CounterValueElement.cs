/*
 * Holds one counter threshold entry: a counter kind, the counter value it refers to, and an
 * associated value, serialized as binary.
 */
using System.IO;
using UnityEngine;

public class CounterValueElement : IBinarySerializable
{
    public ECounterValue counter { get; set; }                  // счетчик
    public int counterValue { get; set; }                       // значение счетчика при котором выполняется это условие
    public int value { get; set; }

    /// <summary>
    /// Each entry takes 1 + 4 + 4 = 9 bytes: a counter byte, then two Int32 values.
    /// </summary>
    public void Load(BinaryReader reader)
    {
        counter = (ECounterValue)reader.ReadByte();
        counterValue = reader.ReadInt32();
        value = reader.ReadInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write((byte)counter);
        writer.Write(counterValue);
        writer.Write(value);
    }
}
