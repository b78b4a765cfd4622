/*
 * The gamer's heroes: a party array of fixed slots, where empty slots are null, and a reserve
 * list. The class reads and writes both in binary, builds the default roster from settings,
 * answers lookups by base id and type, and moves characters between party and reserve. Every move
 * raises onPartyMoved for each character that changed side, then onPartyChanged with the party.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

/// <summary> The gamer's heroes: the party (fixed slots, the middle one leads on the map) and the reserve. </summary>
public class PartyInfo : AbstractLoadInfo
{
	public const int PARTY_SIZE = 3;
	/// <summary>
	/// Party slots are filled in this order when a character joins: slot 1 first, then slot 0, then
	/// slot 2.
	/// </summary>
	private static readonly int[] LEADER_FIRST = { 1, 0, 2 };

	[IgnoreDataMember]
	public override int actualVersion { get { return 1; } }

	public CharacterInfo[] party { get; private set; }
	public List<CharacterInfo> reserved { get; private set; }

	/// <summary>
	/// These are public delegate fields, so a plain assignment replaces any earlier subscriber.
	/// </summary>
	public Action<CharacterInfo[]> onPartyChanged;
	public Action<CharacterInfo, EPartyLocation, int, EPartyLocation, int> onPartyMoved;

	public PartyInfo()
	{
		party = new CharacterInfo[PARTY_SIZE];
		reserved = new List<CharacterInfo>();
	}

	// A working copy holding the same characters (the church's party window edits it, then MoveGroup applies it).
	public PartyInfo(PartyInfo other)
	{
		// The arrays are new but the CharacterInfo objects are shared, so edits to a character
		// show in both copies while slot changes do not.
		party = (CharacterInfo[])other.party.Clone();
		reserved = new List<CharacterInfo>(other.reserved);
	}

	#region Load/Save
	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		int count = reader.ReadInt32();
		// The party always has at least three slots. A saved count of 2 gives three slots with the
		// last one null, and a count of 4 keeps all four.
		party = new CharacterInfo[Math.Max(PARTY_SIZE, count)];
		for (int i = 0; i < count; i++)
		{
			party[i] = ReadCharacter(reader);
		}
		count = reader.ReadInt32();
		// Null reserve entries are dropped on load, while party nulls stay as empty slots.
		reserved = new List<CharacterInfo>(count);
		for (int i = 0; i < count; i++)
		{
			CharacterInfo characterInfo = ReadCharacter(reader);
			if (characterInfo != null)
			{
				reserved.Add(characterInfo);
			}
		}
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(party.Length);
		for (int i = 0; i < party.Length; i++)
		{
			WriteCharacter(writer, party[i]);
		}
		writer.Write(reserved.Count);
		for (int i = 0; i < reserved.Count; i++)
		{
			WriteCharacter(writer, reserved[i]);
		}
	}

	private static CharacterInfo ReadCharacter(BinaryReader reader)
	{
		// Each character is preceded by a bool that says whether it is present.
		if (!reader.ReadBoolean())
		{
			return null;
		}
		CharacterInfo characterInfo = new CharacterInfo();
		characterInfo.Load(reader);
		return characterInfo;
	}

	private static void WriteCharacter(BinaryWriter writer, CharacterInfo characterInfo)
	{
		writer.Write(characterInfo != null);
		if (characterInfo != null)
		{
			characterInfo.Save(writer);
		}
	}

	public void Default()
	{
		int[] ids = Defines.isDemo ? BuiltinSettingsController.GamerPartyDefaultCharacterIdsDemo : BuiltinSettingsController.GamerPartyDefaultCharacterIdsRelease;
		party = new CharacterInfo[PARTY_SIZE];
		reserved = new List<CharacterInfo>();
		int partyCount = 0;
		for (int i = 0; i < ids.Length; i++)
		{
			CharacterEntity entity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(ids[i], 1);
			if (entity == null)
			{
				logger.Error("Default: character entity is null for baseId=" + ids[i]);
				continue;
			}
			CharacterInfo characterInfo = new CharacterInfo(ids[i], 1, entity.ParamHP);
			// Valid ids fill the party first and then the reserve. Five ids with one unknown give
			// three party members and one in reserve.
			if (partyCount < PARTY_SIZE)
			{
				party[partyCount++] = characterInfo;
			}
			else
			{
				reserved.Add(characterInfo);
			}
		}
	}
	#endregion

	#region Queries
	private static bool Has(EPartyLocation location, EPartyLocation part)
	{
		// ALL matches both the party and the reserve.
		return location == part || location == EPartyLocation.ALL;
	}

	/// <summary>
	/// Characters are yielded from the party first and then the reserve, with null entries skipped.
	/// </summary>
	private IEnumerable<CharacterInfo> GetCharacters(EPartyLocation location)
	{
		if (Has(location, EPartyLocation.PARTY))
		{
			foreach (CharacterInfo characterInfo in party)
			{
				if (characterInfo != null) yield return characterInfo;
			}
		}
		if (Has(location, EPartyLocation.RESERVED))
		{
			foreach (CharacterInfo characterInfo in reserved)
			{
				if (characterInfo != null) yield return characterInfo;
			}
		}
	}

	/// <summary>
	/// The first match wins, so with ALL a party member is found before a reserve member with the
	/// same base id.
	/// </summary>
	public CharacterInfo GetCharacterByBaseId(int baseId, EPartyLocation location)
	{
		foreach (CharacterInfo characterInfo in GetCharacters(location))
		{
			if (characterInfo.baseId == baseId)
			{
				return characterInfo;
			}
		}
		return null;
	}

	public bool ContainsCharacterByBaseId(int baseId, EPartyLocation location)
	{
		return GetCharacterByBaseId(baseId, location) != null;
	}

	/// <summary> Finds the character's index in its location and gives the other location as the destination of a move. </summary>
	public bool GetCharacterIdxByBaseId(int baseId, EPartyLocation location, out int idx, out EPartyLocation destLocation)
	{
		idx = -1;
		// With ALL, the party is searched first and the destination becomes RESERVED. Only if the
		// character is not found there is the reserve searched, with destination PARTY. Searching
		// PARTY alone without a match returns idx -1 and RESERVED.
		destLocation = location == EPartyLocation.PARTY ? EPartyLocation.RESERVED : EPartyLocation.PARTY;
		if (Has(location, EPartyLocation.PARTY))
		{
			idx = Array.FindIndex(party, x => x != null && x.baseId == baseId);
			destLocation = EPartyLocation.RESERVED;
		}
		if (idx < 0 && Has(location, EPartyLocation.RESERVED))
		{
			idx = reserved.FindIndex(x => x != null && x.baseId == baseId);
			destLocation = EPartyLocation.PARTY;
		}
		return idx >= 0;
	}

	public List<CharacterInfo> GetCharactersByCharacterType(ECharacterType characterType, EPartyLocation location)
	{
		List<CharacterInfo> result = new List<CharacterInfo>();
		foreach (CharacterInfo characterInfo in GetCharacters(location))
		{
			if (characterInfo.characterType == characterType)
			{
				result.Add(characterInfo);
			}
		}
		return result;
	}

	public int GetCharacterLevelMax(EPartyLocation location)
	{
		// Starting at 1 makes an empty location report level 1.
		int result = 1;
		foreach (CharacterInfo characterInfo in GetCharacters(location))
		{
			result = Math.Max(result, characterInfo.level);
		}
		return result;
	}

	public bool IsPartyFull()
	{
		// The party is full only when no slot is null.
		return Array.TrueForAll(party, x => x != null);
	}

	public bool IsPartyAlive()
	{
		return Array.Exists(party, x => x != null && x.isAlive);
	}

	public bool IsPartyDead()
	{
		return !IsPartyAlive();
	}

	public void ForEach(Action<CharacterInfo> action)
	{
		// The snapshot lets the action move characters without breaking the iteration.
		foreach (CharacterInfo characterInfo in new List<CharacterInfo>(GetCharacters(EPartyLocation.ALL)))
		{
			action(characterInfo);
		}
	}
	#endregion

	#region Changes
	/// <summary> Moves a character to destLocation from the index it holds in the other location. </summary>
	public bool MoveCharacter(int idx, EPartyLocation destLocation)
	{
		CharacterInfo characterInfo;
		int destIdx;
		if (destLocation == EPartyLocation.PARTY)
		{
			// The first empty slot is taken in leader-first order, so a party of [A, null, null]
			// places the newcomer in slot 1. If those slots are full, the first null in any longer
			// array is used.
			destIdx = Array.FindIndex(LEADER_FIRST, x => x < party.Length && party[x] == null);
			destIdx = destIdx >= 0 ? LEADER_FIRST[destIdx] : Array.IndexOf(party, null);
			// The move fails when the reserve index is invalid or the party has no free slot, and
			// then nothing changes.
			if (idx < 0 || idx >= reserved.Count || destIdx < 0)
			{
				return false;
			}
			characterInfo = reserved[idx];
			reserved.RemoveAt(idx);
			party[destIdx] = characterInfo;
			OnPartyMoved(characterInfo, EPartyLocation.RESERVED, idx, EPartyLocation.PARTY, destIdx);
		}
		else if (destLocation == EPartyLocation.RESERVED)
		{
			if (idx < 0 || idx >= party.Length || party[idx] == null)
			{
				return false;
			}
			characterInfo = party[idx];
			party[idx] = null;
			reserved.Add(characterInfo);
			// The new reserve index is the last one, since the character is appended.
			OnPartyMoved(characterInfo, EPartyLocation.PARTY, idx, EPartyLocation.RESERVED, reserved.Count - 1);
		}
		else
		{
			return false;
		}
		if (onPartyChanged != null)
		{
			onPartyChanged(party);
		}
		return true;
	}

	/// <summary> Takes the party and reserve of a working copy; tells who moved. </summary>
	public bool MoveGroup(CharacterInfo[] newParty, List<CharacterInfo> newReserved)
	{
		CharacterInfo[] oldParty = party;
		List<CharacterInfo> oldReserved = reserved;
		// An unchanged copy returns false and raises no events.
		if (oldParty.SequenceEqual(newParty) && oldReserved.SequenceEqual(newReserved))
		{
			return false;
		}
		// Copies are taken, so later edits to the working copy do not reach this object.
		party = (CharacterInfo[])newParty.Clone();
		reserved = new List<CharacterInfo>(newReserved);
		// Only characters that changed side are reported. Reordering inside the party or the
		// reserve raises no onPartyMoved but still raises onPartyChanged.
		for (int i = 0; i < party.Length; i++)
		{
			int oldIdx = oldReserved.IndexOf(party[i]);
			if (party[i] != null && oldIdx >= 0)
			{
				OnPartyMoved(party[i], EPartyLocation.RESERVED, oldIdx, EPartyLocation.PARTY, i);
			}
		}
		for (int i = 0; i < reserved.Count; i++)
		{
			int oldIdx = Array.IndexOf(oldParty, reserved[i]);
			if (reserved[i] != null && oldIdx >= 0)
			{
				OnPartyMoved(reserved[i], EPartyLocation.PARTY, oldIdx, EPartyLocation.RESERVED, i);
			}
		}
		if (onPartyChanged != null)
		{
			onPartyChanged(party);
		}
		return true;
	}

	/// <summary> Takes the health and rage of the party members a battle gives back. </summary>
	public void Apply(List<CharacterInfo> characterInfos)
	{
		// A null list is ignored.
		for (int i = 0; characterInfos != null && i < characterInfos.Count; i++)
		{
			CharacterInfo result = characterInfos[i];
			// Results are matched to party members by base id; reserve characters and unmatched
			// results are left alone.
			CharacterInfo member = result != null ? GetCharacterByBaseId(result.baseId, EPartyLocation.PARTY) : null;
			if (member != null)
			{
				member.SetHealth(result.curHealth);
				member.SetRage(result.curRage);
			}
		}
	}

	public void OnNewTurn()
	{
		// Only party members get the new turn; the reserve does not.
		for (int i = 0; i < party.Length; i++)
		{
			if (party[i] != null)
			{
				party[i].OnNewTurn();
			}
		}
	}

	private void OnPartyMoved(CharacterInfo characterInfo, EPartyLocation from, int fromIdx, EPartyLocation to, int toIdx)
	{
		if (onPartyMoved != null)
		{
			onPartyMoved(characterInfo, from, fromIdx, to, toIdx);
		}
	}
	#endregion
}
