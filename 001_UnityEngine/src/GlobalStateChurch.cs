/*
 * Runs the church state. It loads its scene, preloads the church windows and every speaker's icon
 * through ChurchController.Preloader, and marks itself ACTIVE when preloading finishes. Activation
 * shows the HUD, records this state as the current one along with an activation count, and saves.
 * Deactivation closes the church windows, and the save is flushed to file.
 */
using UnityEngine;


public class GlobalStateChurch : AbstractGlobalState
{
	public override EGlobalStateType id { get { return EGlobalStateType.CHURCH; } }


	public GlobalStateChurch()
	{
	}


	public override void OnActivating(IGlobalStateData stateData)
	{
		LoadSceneController.onSceneLoaded += OnSceneLoaded;
		LoadSceneController.LoadScene("SceneChurch", 1.5F);
	}


	private void OnSceneLoaded(string sceneName)
	{
		LoadSceneController.onSceneLoaded -= OnSceneLoaded;


		ChurchController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<ManagementWindow>.Raw));
		ChurchController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<ChurchCharactersWindow>.Raw));
		ChurchController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<DialogueWindow>.Raw));
		ChurchController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<PopupWindow>.Raw));
		ChurchController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<TutorialWindow>.Raw));


		// Speakers are preloaded by IconName rather than by a prefab name, so only their icons are
		// loaded ahead of time.
		ChurchController.Preloader.Add(new PreloaderTaskForEntity<SpeakerEntity>(
			GameDictionaries.GetAllDictionaryObjects<int, SpeakerEntity>(),
			delegate(SpeakerEntity entity) { return entity.IconName; })
		);

		ChurchController.Preloader.Preload(delegate() { ChangeActiveType(EGlobalStateActivateType.ACTIVE); });
	}


	public override void OnActivated()
	{
		ChurchHUDWindow.ShowWindow();

		// Storing the state id in actsInfo is why the save mask here covers the acts state as well
		// as stats.
		GamerController.gamer.actsInfo.currentState = id;
		GamerController.gamer.statsInfo.STATES_ACTIVATED[id].Increment();
		GamerController.gamer.Save(ELoadInfoMask.STATS_ACTS_STATE, -1);
	}


	public override void OnDeactivating()
	{
		ChurchHUDWindow.DestroyWindow();
		ChurchCharactersWindow.DestroyWindow();

		TutorialWindow.DestroyWindow();
		PopupWindow.DestroyWindow();
		DialogueWindow.DestroyWindow();
		SettingsWindow.DestroyWindow();
		PauseWindow.DestroyWindow();

		ChangeActiveType(EGlobalStateActivateType.DEACTIVE);
	}


	public override void OnDeactivated()
	{
		GamerController.FlushToFile();
	}
}
