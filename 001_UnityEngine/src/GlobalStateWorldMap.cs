/*
 * Runs the world map state. It loads the world map scene, preloads the location, popup and
 * tutorial windows through WorldMapController.Preloader, and marks itself ACTIVE once they are
 * ready. Activation shows the HUD and saves this state as the current one, together with an
 * activation count. Deactivation closes the map windows, and the save is flushed to file.
 */
using UnityEngine;


public class GlobalStateWorldMap : AbstractGlobalState
{
	public override EGlobalStateType id { get { return EGlobalStateType.WORLD_MAP; } }


	public GlobalStateWorldMap()
	{
	}


	public override void OnActivating(IGlobalStateData stateData)
	{
		LoadSceneController.onSceneLoaded += OnActMapSceneLoaded;
		LoadSceneController.onSceneInstantiated += OnActMapSceneInstantiated;
		LoadSceneController.LoadScene("SceneWorldMap", 0.5F);
	}


	private void OnActMapSceneInstantiated(string sceneName)
	{
		// The instantiation callback only detaches itself; all setup waits for the loaded
		// callback.
		LoadSceneController.onSceneInstantiated -= OnActMapSceneInstantiated;
	}


	private void OnActMapSceneLoaded(string sceneName)
	{
		LoadSceneController.onSceneLoaded -= OnActMapSceneLoaded;


		WorldMapController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<WorldMapLocationWindow>.Raw));
		WorldMapController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<PopupWindow>.Raw));
		WorldMapController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<TutorialWindow>.Raw));


		WorldMapController.Preloader.Preload(delegate() { ChangeActiveType(EGlobalStateActivateType.ACTIVE); });
	}


	public override void OnActivated()
	{
		WorldMapHUDWindow.ShowWindow();

		GamerController.gamer.actsInfo.currentState = id;
		GamerController.gamer.statsInfo.STATES_ACTIVATED[id].Increment();
		GamerController.gamer.Save(ELoadInfoMask.STATS_ACTS_STATE, -1);
	}


	public override void OnDeactivating()
	{
		ManagementWindow.DestroyWindow();
		WorldMapHUDWindow.DestroyWindow();
		WorldMapLocationWindow.DestroyWindow();

		TutorialWindow.DestroyWindow();
		PopupWindow.DestroyWindow();
		DialogueWindow.DestroyWindow();
		PauseWindow.DestroyWindow();
		SettingsWindow.DestroyWindow();

		ChangeActiveType(EGlobalStateActivateType.DEACTIVE);
	}


	public override void OnDeactivated()
	{
		// Writes out the data saved in OnActivated and anything saved while the map was active.
		GamerController.FlushToFile();
	}
}
