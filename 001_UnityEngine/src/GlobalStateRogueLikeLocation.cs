/*
 * Runs a rogue-like location. It loads the location scene, and once the scene is instantiated it
 * sets up RogueLikeController with the location id and level from the state data. After the scene
 * has loaded, it preloads the tile-event prefabs and the location windows before marking itself
 * ACTIVE. When rooms are built for a location whose turn count is not zero, it reuses the last
 * used tile, waiting first for any running screen fade to end. Activation shows the map HUD and
 * saves this state as current, with its activation count.
 */
using UnityEngine;

using System.Collections.Generic;


public class GlobalStateRogueLikeLocation : AbstractGlobalState
{
	public override EGlobalStateType id { get { return EGlobalStateType.ROGUE_LIKE_LOCATION; } }


	private RogueLikeGlobalStateData stateData;


	public GlobalStateRogueLikeLocation()
	{
	}


	private void OnActMapSceneInstantiated(string sceneName)
	{
		LoadSceneController.onSceneInstantiated -= OnActMapSceneInstantiated;


		// Setup runs before the rooms-created subscription, so only a rooms-created event raised
		// after Setup returns reaches OnRogueLikeRoomsCreated.
		RogueLikeController.Setup(stateData.locationId, stateData.locationLevel);
		RogueLikeController.onRoomsCreated += OnRogueLikeRoomsCreated;
	}


	private void OnActMapSceneLoaded(string sceneName)
	{
		LoadSceneController.onSceneLoaded -= OnActMapSceneLoaded;


		List<RogueLikeTileEventAssets> rogueLikeTileEventAssetsList = RogueLikeController.GetTileEventAssets();
		for (int i = 0, count = rogueLikeTileEventAssetsList.Count; i < count; i++)
		{
			RogueLikeTileEventAssets rogueLikeTileEventAssets = rogueLikeTileEventAssetsList[i];
			// Null list entries and entries without a prefab add no preload task, so gaps in the
			// asset lists are tolerated.
			if (rogueLikeTileEventAssets == null || rogueLikeTileEventAssets.prefab == null) continue;

			RogueLikeController.Preloader.Add(new PreloaderTask(rogueLikeTileEventAssets.prefab));
		}

		List<RogueLikeTileEventStateAssets> rogueLikeTileEventStateAssetsList = RogueLikeController.GetTileEventStateAssets();
		for (int i = 0, count = rogueLikeTileEventStateAssetsList.Count; i < count; i++)
		{
			RogueLikeTileEventStateAssets rogueLikeTileEventStateAssets = rogueLikeTileEventStateAssetsList[i];
			if (rogueLikeTileEventStateAssets == null || rogueLikeTileEventStateAssets.prefab == null) continue;

			RogueLikeController.Preloader.Add(new PreloaderTask(rogueLikeTileEventStateAssets.prefab));
		}


		RogueLikeController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<ManagementWindow>.Raw));
		RogueLikeController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<RogueLikeMapEventWindowV2>.Raw));
		RogueLikeController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<DialogueWindow>.Raw));
		RogueLikeController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<PopupWindow>.Raw));
		RogueLikeController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<TutorialWindow>.Raw));


		RogueLikeController.Preloader.Preload(delegate() { ChangeActiveType(EGlobalStateActivateType.ACTIVE); });
	}


	private void OnRogueLikeRoomsCreated(Vector2 startPos, Vector2 lastPos, Bounds bounds)
	{
		RogueLikeController.onRoomsCreated -= OnRogueLikeRoomsCreated;


		// Only a location whose turnsCount is non-zero goes on to reuse its last used tile.
		if (RogueLikeController.LocationInfo.turnsCount != 0)
		{
			if (GlobalTransitionController.IsFading)
			{
				// This is an assignment, not +=, so it replaces any handler already set on
				// onFadingCompleted. The tile is used only after the fade ends.
				GlobalTransitionController.onFadingCompleted = OnShowLastUsedTile;
			}
			else
			{
				OnShowLastUsedTile();
			}
		}
	}


	private void OnShowLastUsedTile()
	{
		// Nothing is used when the party is not alive, when the gamer has no info for this
		// location, when no LAST_USED position is stored, or when that tile is missing or not
		// OPENED.
		if (GamerController.gamer.partyInfo.IsPartyAlive())
		{
			RogueLikeLocationInfo locationInfo = GamerController.gamer.GetLocationById(RogueLikeController.LocationId);
			Vector2i position = locationInfo != null ? locationInfo.GetPosition(ERogueLikePositionType.LAST_USED) : RogueLikeLocationInfo.INVALID_POSITION;
			if (locationInfo != null && position != RogueLikeLocationInfo.INVALID_POSITION)
			{
				RogueLikeTile tile = RogueLikeController.GetTile(position.x, position.y);
				if (tile != null && tile.status == ERogueLikeTileStatus.OPENED)
				{
					RogueLikeController.UseTile(tile);
				}
			}
		}
	}


	public override void OnActivating(IGlobalStateData stateData)
	{
		this.stateData = stateData as RogueLikeGlobalStateData;


		// Both scene handlers are attached before LoadScene, and each detaches itself on its first
		// call.
		LoadSceneController.onSceneLoaded += OnActMapSceneLoaded;
		LoadSceneController.onSceneInstantiated += OnActMapSceneInstantiated;
		LoadSceneController.LoadScene("SceneRogueLikeLocation", 0.5F);
	}


	public override void OnActivated()
	{
		RogueLikeMapHUDWindow.ShowWindow();

		GamerController.gamer.actsInfo.currentState = id;
		GamerController.gamer.statsInfo.STATES_ACTIVATED[id].Increment();
		GamerController.gamer.Save(ELoadInfoMask.STATS_ACTS_STATE, -1);
	}


	public override void OnDeactivating()
	{
		TutorialWindow.DestroyWindow();
		RogueLikeMapHUDWindow.DestroyWindow();
		RogueLikeMapEventWindowV2.DestroyWindow();
		RogueLikeMapResultWindow.DestroyWindow();
		ManagementWindow.DestroyWindow();

		TutorialWindow.DestroyWindow();
		PopupWindow.DestroyWindow();
		DialogueWindow.DestroyWindow();
		SettingsWindow.DestroyWindow();
		PauseWindow.DestroyWindow();

		ChangeActiveType(EGlobalStateActivateType.DEACTIVE);
	}


	public override void OnDeactivated()
	{
		stateData = null;

		GamerController.FlushToFile();
	}
}
