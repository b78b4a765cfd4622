/*
 * Extends the base item record with the slot the item fits and its passive effects, written after
 * the base fields and read back in the same order.
 */
using System.IO;

public class FittingItemEntity : BaseItemEntity
{
    public FittingItemEntity()
    {
    }

    public EFittingItemSlot FittingSlot { get; set; }
    public PassiveEffectElement[] PassiveEffects { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        // The slot enum is stored as a single byte, so its values must fit 0 to 255.
        FittingSlot = (EFittingItemSlot)reader.ReadByte();
        PassiveEffects = reader.ReadArray<PassiveEffectElement>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write((byte)FittingSlot);
        writer.Write(PassiveEffects);
    }
}
