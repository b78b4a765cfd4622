/*
 * Plays a cinematic as a global state. It loads an empty scene and goes ACTIVE as soon as that
 * scene has loaded. It then shows the cinematic chosen by the state data and, when that finishes,
 * hands the data's next state to GlobalSequenceController.
 */
using UnityEngine;


public class GlobalStateCinematic : AbstractGlobalState
{
	public override EGlobalStateType id { get { return EGlobalStateType.CINEMATIC; } }


	private CinematicGlobalStateData stateData;


	public GlobalStateCinematic()
	{
	}


	public override void OnActivating(IGlobalStateData stateData)
	{
		this.stateData = stateData as CinematicGlobalStateData;

		LoadSceneController.onSceneLoaded += OnSceneLoaded;
		LoadSceneController.LoadScene("SceneEmpty", 1F);
	}


	private void OnSceneLoaded(string sceneName)
	{
		LoadSceneController.onSceneLoaded -= OnSceneLoaded;

		ChangeActiveType(EGlobalStateActivateType.ACTIVE);
	}


	public override void OnActivated()
	{
		CinematicWindow.ShowWindow(stateData.cinematicId, OnCinematicCompleted);

		GamerController.gamer.statsInfo.STATES_ACTIVATED[id].Increment();
		GamerController.gamer.Save(ELoadInfoMask.STATS, -1);
	}


	public override void OnDeactivating()
	{
		CinematicWindow.DestroyWindow();

		ChangeActiveType(EGlobalStateActivateType.DEACTIVE);
	}


	public override void OnDeactivated()
	{
		// Cleared only after deactivation, because OnCinematicCompleted still reads nextStateData
		// while the state is running.
		stateData = null;

		GamerController.FlushToFile();
	}


	private void OnCinematicCompleted()
	{
		GlobalSequenceController.ChangeState(stateData.nextStateData);
	}
}
