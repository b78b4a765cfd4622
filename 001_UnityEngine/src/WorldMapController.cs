/*
 * Builds the world map when the scene object wakes: one clickable location for each id of the
 * current act, laid out in a row, plus a church below them, all as children of this object. A
 * static instance lets static callers reach the locations and the preloader, and callbacks wait in
 * a queue until the build is done. SelectLocation checks that the location can be entered, records
 * it as the gamer's current location, saves, and starts the rogue-like state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map: the church and the locations of the current act (created here, as the scene placed them) and the choice of one to play.
/// Call <see cref="WorldMapController.RunAfterInitialize"/> to use the locations.
/// </summary>
public class WorldMapController : AbstractStateController
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<WorldMapController>();

	private const float LOCATIONS_SPACING = 4f;

	private static WorldMapController instance = null;
	/// <summary>
	/// Callbacks waiting for Awake to finish; they run once and are then cleared.
	/// </summary>
	private static Action onInitialized = null;

	public static bool isInitialized { get; private set; }

	private WorldMapPreloaderController preloader;
	private readonly List<AbstractWorldMapLocation> locations = new List<AbstractWorldMapLocation>();

	public static WorldMapPreloaderController Preloader => instance != null ? instance.preloader : null;

	private void Awake()
	{
		instance = this;
		preloader = AddSubController<WorldMapPreloaderController>();

		ActEntity actEntity = GameDictionaries.GetEntityById<int, ActEntity>(GamerController.gamer.actsInfo.currentActId);
		// A missing act or location list yields no locations, only the church.
		int[] locationIds = actEntity != null && actEntity.LocationIds != null ? actEntity.LocationIds : new int[0];
		for (int i = 0; i < locationIds.Length; i++)
		{
			LocationEntity entity = GameDictionaries.GetEntityById<int, LocationEntity>(locationIds[i]);
			if (entity == null)
			{
				// Unknown ids are logged and skipped, but i still advances, so later locations
				// keep the slot their index gives them and a gap remains.
				logger.Error("Awake: " + TypeOf<LocationEntity>.Name + " is null for id=" + locationIds[i]);
				continue;
			}
			GameObject go = new GameObject("Location" + entity.Id);
			go.transform.SetParent(transform);
			// Centers the row on this object; for example, three ids give x = −4, 0 and 4.
			go.transform.localPosition = new Vector3((i - (locationIds.Length - 1) * 0.5f) * LOCATIONS_SPACING, 0f, 0f);
			go.AddComponent<BoxCollider2D>();
			WorldMapLocation location = go.AddComponent<WorldMapLocation>();
			location.Setup(entity);
			locations.Add(location);
		}

		GameObject church = new GameObject("Church");
		church.transform.SetParent(transform);
		church.transform.localPosition = new Vector3(0f, -LOCATIONS_SPACING, 0f);
		church.AddComponent<BoxCollider2D>();
		locations.Add(church.AddComponent<WorldMapChurch>());

		// Set before the queued callbacks run, so a callback that calls RunAfterInitialize runs at
		// once instead of being queued and then cleared.
		isInitialized = true;
		if (onInitialized != null)
		{
			onInitialized();
			onInitialized = null;
		}
	}

	private void OnDestroy()
	{
		// Resets the static state so the next map object starts fresh. Callbacks queued after this
		// wait for that object's Awake.
		instance = null;
		isInitialized = false;
		locations.Clear();
	}

	public static void RunAfterInitialize(Action callback)
	{
		if (callback == null)
		{
			return;
		}
		if (isInitialized)
		{
			callback();
		}
		else
		{
			onInitialized += callback;
		}
	}

	public static List<AbstractWorldMapLocation> GetLocations()
	{
		// Without a map, a new empty list is returned. With one, the live list itself is returned,
		// so changes made by the caller affect the map.
		return instance != null ? instance.locations : new List<AbstractWorldMapLocation>();
	}

	/// <summary> Goes to the location at the level: it becomes the current one and the rogue-like state starts. </summary>
	public static bool SelectLocation(WorldMapLocation location, int locationLevel)
	{
		if (location == null || location.entity == null || !location.isAvailable || GlobalSequenceController.IsStateChanging)
		{
			return false;
		}
		// Besides the location's own availability, the gamer's opened record for that location and
		// level must also pass.
		if (!GamerController.gamer.actsInfo.IsLocationOpened(location.entity.Id, locationLevel))
		{
			return false;
		}
		GamerController.gamer.actsInfo.currentLocationId = location.entity.Id;
		// The current location is saved before the state change starts.
		GamerController.gamer.Save(ELoadInfoMask.ACTS);
		logger.Info("SelectLocation: id=" + location.entity.Id + ", level=" + locationLevel);
		GlobalSequenceController.ChangeState(new RogueLikeGlobalStateData(location.entity.Id, locationLevel));
		return true;
	}
}
