/*
 * Holds one ability entry with its priority weight, enabled flag and level gate. It round-trips as
 * a fixed sequence of int, int, bool and uint through a binary reader and writer.
 */
using System.IO;

[System.Serializable]
public class AbilityElement : IBinarySerializable
{
    public int AbilityId { get; set; }

    public int AbilityPriorityWeight { get; set; }

    public bool AbilityEnabled { get; set; }

    public uint LevelRequired { get; set; }

    public void Load(BinaryReader reader)
    {
        AbilityId = reader.ReadInt32();
        AbilityPriorityWeight = reader.ReadInt32();
        AbilityEnabled = reader.ReadBoolean();
        LevelRequired = reader.ReadUInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(AbilityId);
        writer.Write(AbilityPriorityWeight);
        writer.Write(AbilityEnabled);
        writer.Write(LevelRequired);
    }

    public bool IsAbilityAvailable(int characterLevel)
    {
        // The uint and int are compared after both widen to long, so a negative level never
        // passes; with LevelRequired 5, level 5 passes and level 4 fails.
        return AbilityEnabled && !(LevelRequired > characterLevel);
    }
}
