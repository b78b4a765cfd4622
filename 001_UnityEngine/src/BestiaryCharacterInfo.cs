/*
 * Keeps one character's bestiary record: a kill count that stops at uint.MaxValue and sets of
 * known strengths and weaknesses. Load and Save move these in one fixed binary order after the
 * base data. The Add methods report a BESTIARY flag only when a set actually changes.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

public class BestiaryCharacterInfo : AbstractLoadInfo
{
	public BestiaryCharacterInfo()
	{
		this.kills = 0;
		this.strengths = new HashSet<ECharacterWeakness>();
		this.weaknesses = new HashSet<ECharacterWeakness>();
	}

	/// <summary>
	/// Chains to the parameterless constructor so both sets exist before the id is set.
	/// </summary>
	public BestiaryCharacterInfo(int baseId) : this()
	{
		this.baseId = baseId;
	}

	[IgnoreDataMember]
	public override int actualVersion { get { return 1; } }

	public int baseId { get; private set; }
	public uint kills { get; private set; }
	public HashSet<ECharacterWeakness> strengths { get; private set; }
	public HashSet<ECharacterWeakness> weaknesses { get; private set; }

	/// <summary>
	/// Reads fields in exactly the order Save writes them (base, id, kills, strengths, weaknesses),
	/// so reordering either method breaks round-tripping.
	/// </summary>
	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		baseId = reader.ReadInt32();
		kills = reader.ReadUInt32();
		strengths = reader.ReadHashSet<ECharacterWeakness>();
		weaknesses = reader.ReadHashSet<ECharacterWeakness>();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(baseId);
		writer.Write(kills);
		writer.Write(strengths);
		writer.Write(weaknesses);
	}

	/// <summary>
	/// Adds without wrapping: with kills = uint.MaxValue - 3 and value 10, freeValue is 3, so kills
	/// ends at uint.MaxValue.
	/// </summary>
	public void AddKills(uint value)
	{
		if (kills < uint.MaxValue)
		{
			uint freeValue = uint.MaxValue - this.kills;
			uint added = System.Math.Min(value, freeValue);
			this.kills += added;
		}
	}

	public void SetKills(uint value)
	{
		this.kills = value;
	}

	public bool IsKnownStrength(ECharacterWeakness strength)
	{
		return strengths.Contains(strength);
	}

	/// <summary>
	/// Returns 0 when the strength was already known, so callers can tell whether the record
	/// changed.
	/// </summary>
	public ELoadInfoMask AddKnownStrength(ECharacterWeakness strength)
	{
		if (strengths.Contains(strength))
		{
			return 0;
		}

		strengths.Add(strength);

		return ELoadInfoMask.BESTIARY;
	}

	public bool IsKnownWeakness(ECharacterWeakness weakness)
	{
		return weaknesses.Contains(weakness);
	}

	public ELoadInfoMask AddKnownWeakness(ECharacterWeakness weakness)
	{
		if (weaknesses.Contains(weakness))
		{
			return 0;
		}

		weaknesses.Add(weakness);

		return ELoadInfoMask.BESTIARY;
	}
}
