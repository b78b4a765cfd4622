/*
 * Collects per-character bestiary records keyed by baseId and found by a linear scan of the list.
 * Mutating calls (kills, adding strengths or weaknesses) create a record on first use of an id.
 * Query calls never create one and return false or an empty set for unknown ids. Saving writes the
 * base data and then the whole list, and loading reads them back in the same order.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

public class BestiaryInfo : AbstractLoadInfo
{
	/// <summary>
	/// Each baseId stays unique here only while new records are added through
	/// GetOrCreateBestiaryCharacterInfo.
	/// </summary>
	public List<BestiaryCharacterInfo> characters;

	public BestiaryInfo()
	{
		this.characters = new List<BestiaryCharacterInfo>();
	}

	[IgnoreDataMember]
	public override int actualVersion { get { return 1; } }

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		this.characters = reader.ReadList<BestiaryCharacterInfo>(null);
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(this.characters);
	}

	public void Default()
	{

	}

	/// <summary>
	/// Scans in order, skipping null entries, and returns the first record with the id, or null if
	/// none matches.
	/// </summary>
	public BestiaryCharacterInfo GetCharacterInfo(int baseId)
	{
		for (int i = 0; i < characters.Count; i++)
		{
			BestiaryCharacterInfo characterInfo = characters[i];
			if (characterInfo == null) continue;

			if (characterInfo.baseId == baseId)
			{
				return characterInfo;
			}
		}

		return null;
	}

	/// <summary>
	/// Appends a fresh empty record for an unseen id, so the list grows by one per new id.
	/// </summary>
	private BestiaryCharacterInfo GetOrCreateBestiaryCharacterInfo(int baseId)
	{
		BestiaryCharacterInfo info = GetCharacterInfo(baseId);

		if(info == null)
		{
			info = new BestiaryCharacterInfo(baseId);
			characters.Add(info);
		}

		return info;
	}

	public void AddKills(int baseId, uint kills)
	{
		BestiaryCharacterInfo info = GetOrCreateBestiaryCharacterInfo(baseId);

		info.AddKills(kills);
	}

	/// <summary>
	/// Overwrites the count rather than adding, and creates a record even when kills is 0.
	/// </summary>
	public void SetKills(int baseId, uint kills)
	{
		BestiaryCharacterInfo info = GetOrCreateBestiaryCharacterInfo(baseId);

		info.SetKills(kills);
	}

	public bool IsKnownStrength(int baseId, ECharacterWeakness strength)
	{
		BestiaryCharacterInfo info = GetCharacterInfo(baseId);

		return info != null ? info.IsKnownStrength(strength) : false;
	}

	public ELoadInfoMask AddKnownStrength(int baseId, ECharacterWeakness strength)
	{
		// For an id with no record, the new record knows nothing yet, so this returns BESTIARY.
		BestiaryCharacterInfo info = GetOrCreateBestiaryCharacterInfo(baseId);
		
		return info.AddKnownStrength(strength);
	}

	public HashSet<ECharacterWeakness> GetKnownStrengths(int baseId)
	{
		BestiaryCharacterInfo info = GetCharacterInfo(baseId);
		// Hands out a copy, so changes by the caller never reach the stored set.
		return info != null ? new HashSet<ECharacterWeakness>(info.strengths) : new HashSet<ECharacterWeakness>();
	}

	public bool IsKnownWeakness(int baseId, ECharacterWeakness weakness)
	{
		BestiaryCharacterInfo info = GetCharacterInfo(baseId);

		return info != null ? info.IsKnownWeakness(weakness) : false;
	}

	public ELoadInfoMask AddKnownWeakness(int baseId, ECharacterWeakness weakness)
	{
		BestiaryCharacterInfo info = GetOrCreateBestiaryCharacterInfo(baseId);

		return info.AddKnownWeakness(weakness);
	}

	public HashSet<ECharacterWeakness> GetKnownWeaknesses(int baseId)
	{
		BestiaryCharacterInfo info = GetCharacterInfo(baseId);
		return info != null ? new HashSet<ECharacterWeakness>(info.weaknesses) : new HashSet<ECharacterWeakness>(); ;
	}
}
