/*
 * Gathers what a location setting can contain: id arrays for enemies, altars, fountains, traps and
 * random events, quest entries with enabled flags, chest options, and a common rewards pool.
 * ChestWeightElement lists item entries with amount ranges and chances, and RewardsElement holds a
 * count and weighted reward entries. Every class here reads its fields in the same order it writes
 * them.
 */
using System.IO;

public class LocationSettingsEntity : BaseEntity
{
    public LocationSettingsEntity() { }

    public int[] EnemyIds { get; set; }
    public int[] AltarIds { get; set; }
    public int[] FountainIds { get; set; }
    public int[] TrapIds { get; set; }

    /// <summary>
    /// Despite its name, QuestIds holds LocationQuestElement entries, each made of an id and an
    /// enabled flag.
    /// </summary>
    public LocationQuestElement[] QuestIds { get; set; }
    public int[] RandomEventIds { get; set; }

    public ChestWeightElement[] ChestWeights { get; set; }
    public RewardsElement CommonRewardsItems { get; set; }

    /// <summary>
    /// Order after the base fields: four int arrays, the quest array, random event ids, chest
    /// weights, and finally the rewards object through ReadSerializable.
    /// </summary>
    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        EnemyIds = reader.ReadArray<int>();
        AltarIds = reader.ReadArray<int>();
        FountainIds = reader.ReadArray<int>();
        TrapIds = reader.ReadArray<int>();
        QuestIds = reader.ReadArray<LocationQuestElement>();
        RandomEventIds = reader.ReadArray<int>();
        ChestWeights = reader.ReadArray<ChestWeightElement>();
        CommonRewardsItems = reader.ReadSerializable<RewardsElement>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(EnemyIds);
        writer.Write(AltarIds);
        writer.Write(FountainIds);
        writer.Write(TrapIds);
        writer.Write(QuestIds);
        writer.Write(RandomEventIds);
        writer.Write(ChestWeights);
        writer.Write(CommonRewardsItems);
    }
}

/// <summary>
/// A chest option made of a locked flag, the items it may contain and an int weight, stored in that
/// order.
/// </summary>
public class ChestWeightElement : IBinarySerializable
{
    public ChestWeightElement()
    {
    }

    public bool IsLocked { get; set; }
    public ChestItemElement[] Items { get; set; }
    public int Weight { get; set; }

    public void Load(BinaryReader reader)
    {
        IsLocked = reader.ReadBoolean();
        Items = reader.ReadArray<ChestItemElement>();
        Weight = reader.ReadInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(IsLocked);
        writer.Write(Items);
        writer.Write(Weight);
    }
}

/// <summary>
/// Each record is 16 bytes: an int item id, two uint amount bounds and a float chance.
/// </summary>
public class ChestItemElement : IBinarySerializable
{
    public ChestItemElement()
    {
    }

    public int ItemId { get; set; }
    public uint AmountMin { get; set; }
    public uint AmountMax { get; set; }
    public float Chance { get; set; }

    public void Load(BinaryReader reader)
    {
        ItemId = reader.ReadInt32();
        AmountMin = reader.ReadUInt32();
        AmountMax = reader.ReadUInt32();
        Chance = reader.ReadSingle();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(ItemId);
        writer.Write(AmountMin);
        writer.Write(AmountMax);
        writer.Write(Chance);
    }
}

/// <summary>
/// Stores an unsigned count followed by an array of RewardWeightElement entries. Each entry is an
/// int item id, a uint amount and an int weight, 12 bytes apiece.
/// </summary>
public class RewardsElement : IBinarySerializable
{
    public RewardsElement()
    {
    }

    public uint Count { get; set; }
    public RewardWeightElement[] Rewards { get; set; }

    public void Load(BinaryReader reader)
    {
        Count = reader.ReadUInt32();
        Rewards = reader.ReadArray<RewardWeightElement>();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(Count);
        writer.Write(Rewards);
    }
}

public class RewardWeightElement : IBinarySerializable
{
    public RewardWeightElement()
    {
    }

    public int ItemId { get; set; }
    public uint Amount { get; set; }
    public int Weight { get; set; }

    public void Load(BinaryReader reader)
    {
        ItemId = reader.ReadInt32();
        Amount = reader.ReadUInt32();
        Weight = reader.ReadInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(ItemId);
        writer.Write(Amount);
        writer.Write(Weight);
    }
}
