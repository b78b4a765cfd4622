/*
 * The main menu, held as a lazily loaded single window behind static show, hide and destroy calls.
 * On show it reveals Continue only when the gamer has reached the church, and it labels the
 * current gamer. Each press passes CanPress, and the started flag blocks a second transition once
 * one begins.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> The main menu of the selected gamer: continue (to the church), new game (the intro cinematic, then the church), settings, change gamer, exit. </summary>
public class MenuWindow : BaseWindow
{
	private static MenuWindow _instance = null;
	private static bool initialized;

	private static MenuWindow instance
	{
		get
		{
			// The window is loaded at most once. initialized stays true even if loading returned
			// null, so no second load is tried until DestroyWindow.
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<MenuWindow>();
				initialized = true;
			}
			return _instance;
		}
	}

	public static bool IsInitialized { get { return initialized; } }
	/// <summary>
	/// This reads false before the first load, so asking for it never triggers loading.
	/// </summary>
	public static bool IsVisible { get { return initialized && _instance.visible; } }

	[SerializeField] private Button continueButton = null;
	[SerializeField] private Text gamerLabel = null;

	private bool started;

	public static void ShowWindow()
	{
		instance.ShowNow();
	}

	public static void HideWindow()
	{
		instance.HideNow();
	}

	public static void DestroyWindow()
	{
		if (initialized)
		{
			initialized = false;
			// The instance getter is still usable here because _instance has not been cleared yet.
			instance.DestroyNow();
			_instance = null;
		}
	}

	// A gamer who has reached the church has a game to continue.
	private static bool hasProgress
	{
		get
		{
			Gamer gamer = GamerController.gamer;
			StatsInfo.Counter counter;
			// Progress means the church state has been activated at least once in the gamer's
			// stats.
			return gamer != null && gamer.statsInfo.STATES_ACTIVATED.TryGetValue(EGlobalStateType.CHURCH, out counter) && counter.value > 0;
		}
	}

	protected override void OnShow()
	{
		// Reopening the menu clears started, so the buttons work again after a return.
		started = false;

		if (continueButton != null)
		{
			continueButton.gameObject.SetActive(hasProgress);
		}
		if (gamerLabel != null && GamerController.gamer != null)
		{
			gamerLabel.text = "#" + GamerController.gamer.id;
		}
	}

	protected override void OnHide()
	{
	}

	private bool CanPress()
	{
		// Presses are ignored while a transition is under way, no gamer is selected, a popup or
		// settings is open, or the global state is changing.
		return !started && GamerController.isSelected && !PopupWindow.IsVisible && !SettingsWindow.IsVisible && !GlobalSequenceController.IsStateChanging;
	}

	public void OnPressContinueButton()
	{
		if (!CanPress() || !hasProgress)
		{
			return;
		}
		// started is set before the state change so that a second press in the same frame is
		// blocked.
		started = true;
		GlobalSequenceController.ChangeState(EmptyGlobalStateData.CHURCH);
	}

	public void OnPressNewGameButton()
	{
		if (!CanPress())
		{
			return;
		}
		if (!hasProgress)
		{
			StartNewGame();
			return;
		}
		// With existing progress, a new game needs a confirmation because it wipes the save.
		PopupWindow.ShowWindowYesNo("UI/MenuWindow/Popup/NewGame/Title", "UI/MenuWindow/Popup/NewGame/Description", "Glossary/Yes", "Glossary/No", result =>
		{
			// started is checked again because another button may have started a transition while
			// the popup was open.
			if (result == EPopupResult.YES && !started)
			{
				// The gamer's saved data is reset and saved before the new game starts.
				GamerController.gamer.ResetAndSave(EnumUtils.ALL_LOAD_INFO_MASK);
				StartNewGame();
			}
		});
	}

	// A new game opens with the intro cinematic (if the settings name one), then the church.
	private void StartNewGame()
	{
		started = true;
		int cinematicId = BuiltinSettingsController.GameplayCinematicIntroCinematicId;
		// An id of zero or less means no intro, so the game goes straight to the church.
		if (cinematicId > 0)
		{
			GlobalSequenceController.ChangeState(new CinematicGlobalStateData(cinematicId, EmptyGlobalStateData.CHURCH));
		}
		else
		{
			GlobalSequenceController.ChangeState(EmptyGlobalStateData.CHURCH);
		}
	}

	public void OnPressSettingsButton()
	{
		if (CanPress())
		{
			SettingsWindow.ShowWindow(null);
		}
	}

	public void OnPressChangeGamerButton()
	{
		if (CanPress())
		{
			GamerController.Deselect();
		}
	}

	public void OnPressExitButton()
	{
		// Exit checks only started, so it works even while a popup is open.
		if (!started)
		{
			PlatformUtils.Quit();
		}
	}
}
