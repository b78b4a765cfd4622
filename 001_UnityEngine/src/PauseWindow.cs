/*
 * Keeps one pause window, loaded on first use and driven through static calls. Showing it saves
 * the current time scale and sets it to 0, and hiding it restores that value. Its buttons resume
 * play, open settings, ask yes/no before leaving for the menu, or quit.
 */
using UnityEngine;

/// <summary> The pause menu: stops game time while shown; continue, settings, exit to the main menu, quit. </summary>
public class PauseWindow : BaseWindow
{
	private static PauseWindow _instance = null;
	private static bool initialized;

	private static PauseWindow instance
	{
		get
		{
			// The flag limits loading to once until DestroyWindow clears it again.
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<PauseWindow>();
				initialized = true;
			}
			return _instance;
		}
	}

	public static bool IsInitialized { get { return initialized; } }
	public static bool IsVisible { get { return initialized && _instance.visible; } }

	/// <summary>
	/// A negative value means no scale is saved. OnShow saves only when none is, so a second show
	/// keeps the first value instead of 0, and OnHide restores it once.
	/// </summary>
	private float savedTimeScale = -1f;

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
			// The flag is cleared first; the getter still returns the existing _instance because
			// it is not null yet.
			initialized = false;
			instance.DestroyNow();
			_instance = null;
		}
	}

	protected override void OnShow()
	{
		if (savedTimeScale < 0f)
		{
			savedTimeScale = Time.timeScale;
			Time.timeScale = 0f;
		}
	}

	protected override void OnHide()
	{
		if (savedTimeScale >= 0f)
		{
			Time.timeScale = savedTimeScale;
			savedTimeScale = -1f;
		}
	}

	public void OnPressContinueButton()
	{
		HideWindow();
	}

	public void OnPressSettingsButton()
	{
		if (!SettingsWindow.IsVisible)
		{
			SettingsWindow.ShowWindow(null);
		}
	}

	public void OnPressExitToMenuButton()
	{
		// The press is ignored while a popup is open or a state change is running, so a second
		// question or change can't start.
		if (PopupWindow.IsVisible || GlobalSequenceController.IsStateChanging)
		{
			return;
		}
		PopupWindow.ShowWindowYesNo("UI/PauseWindow/Popup/ExitToMenu/Title", "UI/PauseWindow/Popup/ExitToMenu/Description", "Glossary/Yes", "Glossary/No", result =>
		{
			if (result == EPopupResult.YES)
			{
				// Hiding first lets OnHide restore the time scale before the menu state begins.
				HideWindow();
				GlobalSequenceController.ChangeState(EmptyGlobalStateData.MENU);
			}
		});
	}

	public void OnPressExitButton()
	{
		PlatformUtils.Quit();
	}
}
