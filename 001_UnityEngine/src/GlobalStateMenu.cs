/*
 * Drives the main menu. After its scene loads, it goes ACTIVE and shows the background plus either
 * the menu or the gamer-selection window, depending on whether a gamer is selected. It keeps
 * swapping between those two as gamers are selected and deselected.
 */
using UnityEngine;


public class GlobalStateMenu : AbstractGlobalState
{
	public override EGlobalStateType id { get { return EGlobalStateType.MENU; } }


	public GlobalStateMenu()
	{
	}


	public override void OnActivating(IGlobalStateData stateData)
	{
		LoadSceneController.onSceneLoaded += OnBattleSceneLoaded;
		LoadSceneController.LoadScene("SceneMenu", 1.5F);
	}


	private void OnBattleSceneLoaded(string sceneName)
	{
		LoadSceneController.onSceneLoaded -= OnBattleSceneLoaded;

		ChangeActiveType(EGlobalStateActivateType.ACTIVE);
	}


	public override void OnActivated()
	{
		// Subscribed only while active and removed in OnDeactivating, so selection changes outside
		// the menu do not open menu windows.
		GamerController.onSelected += OnGamerSelected;
		GamerController.onDeselected += OnGamerDeselected;

		BackgroundWindow.ShowWindow();

		if (GamerController.isSelected)
		{
			MenuWindow.ShowWindow();
		}
		else 
		{
			IntroSelectGamerWindow.ShowWindow();
		}
	}


	public override void OnDeactivating()
	{
		GamerController.onSelected -= OnGamerSelected;
		GamerController.onDeselected -= OnGamerDeselected;

		IntroSelectGamerWindow.DestroyWindow();
		MenuWindow.DestroyWindow();
		BackgroundWindow.DestroyWindow();

		TutorialWindow.DestroyWindow();
		PopupWindow.DestroyWindow();
		DialogueWindow.DestroyWindow();
		SettingsWindow.DestroyWindow();
		PauseWindow.DestroyWindow();

		ChangeActiveType(EGlobalStateActivateType.DEACTIVE);
	}


	public override void OnDeactivated()
	{
	}


	private void OnGamerSelected(int idx)
	{
		MenuWindow.ShowWindow();

		// The activation count is raised here, on each gamer selection, and not in OnActivated.
		// Entering the menu with a gamer already selected adds nothing.
		GamerController.gamer.statsInfo.STATES_ACTIVATED[id].Increment();
		GamerController.gamer.Save(ELoadInfoMask.STATS, -1);
	}


	private void OnGamerDeselected(int idx)
	{
		MenuWindow.HideWindow();

		IntroSelectGamerWindow.ShowWindow();
	}
}
