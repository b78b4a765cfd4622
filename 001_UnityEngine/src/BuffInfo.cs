/*
 * Holds a buff's passive effect elements and its remaining duration in turns, and reads and writes
 * them in binary after the base class fields, so Load and Save must keep the same field order.
 */
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;

public class BuffInfo : AbstractLoadInfo
{
    /// <summary>
    /// Buff.OnEndTurn skips its decrement at uint.MaxValue, so this duration lasts until the buff
    /// is removed.
    /// </summary>
    public const uint MAX_DURATION = uint.MaxValue;

    public List<PassiveEffectElement> elements;

    public uint duration;

    [IgnoreDataMember]
    public override int actualVersion
    {
        get { return 1; }
    }

    public BuffInfo()
    {
    }

    public BuffInfo(PassiveEffectElement[] elements, uint duration)
        :
        this()
    {
        this.elements = new List<PassiveEffectElement>();
        this.elements.AddRange(elements);
        this.duration = duration;
    }
    
    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        elements = reader.ReadList<PassiveEffectElement>(null);
        duration = reader.ReadUInt32();
    }
    
    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(elements, null);
        writer.Write(duration);
    }
}
