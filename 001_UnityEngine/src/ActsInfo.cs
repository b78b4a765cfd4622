/*
 * Saved record of act progress. Load and Save keep the same field order after the base version:
 * act id, location id, state as an int, the church NPC list stored as an array, then the
 * completed-location dictionary. Default resets to the first act in the dictionaries with the
 * default NPCs. Fix replaces only collections that came back null, which is exactly what isBroken
 * reports.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

/// <summary> The gamer's progress through the acts: the current act, state and location, the church's NPCs, the completed locations. </summary>
public class ActsInfo : AbstractLoadInfo
{
	[IgnoreDataMember]
	public override int actualVersion { get { return 1; } }

	public int currentActId { get; set; }
	public int currentLocationId { get; set; }
	public EGlobalStateType currentState { get; set; }
	public List<int> churchNPCs { get; private set; }
	// locationId -> the highest completed level
	public Dictionary<int, int> completedLocations { get; private set; }

	public ActsInfo()
	{
		currentLocationId = LocationInfo.INVALID;
		churchNPCs = new List<int>();
		completedLocations = new Dictionary<int, int>();
	}

	public bool isBroken { get { return churchNPCs == null || completedLocations == null; } }

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		currentActId = reader.ReadInt32();
		currentLocationId = reader.ReadInt32();
		currentState = (EGlobalStateType)reader.ReadInt32();
		churchNPCs = new List<int>(reader.ReadArray<int>());
		completedLocations = reader.ReadDict<int, int>();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(currentActId);
		writer.Write(currentLocationId);
		writer.Write((int)currentState);
		writer.Write(churchNPCs.ToArray());
		writer.Write(completedLocations);
	}

	public void Default()
	{
		List<ActEntity> acts = GameDictionaries.GetAllDictionaryObjects<int, ActEntity>();
		// With no acts in the dictionaries the act id becomes 0.
		currentActId = acts.Count > 0 ? acts[0].Id : 0;
		currentLocationId = LocationInfo.INVALID;
		churchNPCs = new List<int>(BuiltinSettingsController.GamerActsDefaultNPCs);
		completedLocations = new Dictionary<int, int>();
	}

	public void Fix()
	{
		if (churchNPCs == null)
		{
			churchNPCs = new List<int>(BuiltinSettingsController.GamerActsDefaultNPCs);
		}
		if (completedLocations == null)
		{
			completedLocations = new Dictionary<int, int>();
		}
	}

	public bool IsLocationCompleted(int locationId, int locationLevel)
	{
		int completedLevel;
		// A location with no entry counts as not completed at any level.
		return completedLocations.TryGetValue(locationId, out completedLevel) && completedLevel >= locationLevel;
	}

	// The first level is open; each further level opens when the one before it is completed.
	public bool IsLocationOpened(int locationId, int locationLevel)
	{
		// Example: level 3 is open when the stored level for that location is 2 or more; level 1
		// and anything below it are always open.
		return locationLevel <= 1 || IsLocationCompleted(locationId, locationLevel - 1);
	}

	public void AddCompletedLocation(int locationId, int locationLevel)
	{
		// The stored level only grows: completing level 2 after level 3 keeps 3.
		if (!IsLocationCompleted(locationId, locationLevel))
		{
			completedLocations[locationId] = locationLevel;
		}
	}
}
