/*
 * Keeps one yes/no popup, loaded on first use. ShowWindowYesNo stores the callback, sets the four
 * locale keys and shows the window. A button press hides it and hands the answer to the stored
 * callback. DestroyWindow resets the flag, so a later call loads the window again.
 */
using System;
using UnityEngine;

/// <summary> A modal question with a title, a description and yes/no buttons; a button hides it, then gives its answer to the callback. </summary>
public class PopupWindow : BaseWindow
{
	private static PopupWindow _instance = null;
	private static bool initialized;

	private static PopupWindow instance
	{
		get
		{
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<PopupWindow>();
				initialized = true;
			}
			return _instance;
		}
	}

	public static bool IsInitialized { get { return initialized; } }
	/// <summary>
	/// Reads _instance directly, so checking visibility never loads the window.
	/// </summary>
	public static bool IsVisible { get { return initialized && _instance.visible; } }

	[SerializeField] private LocalizedText titleLabel = null;
	[SerializeField] private LocalizedText descriptionLabel = null;
	[SerializeField] private LocalizedText yesLabel = null;
	[SerializeField] private LocalizedText noLabel = null;

	private Action<EPopupResult> callback;

	public static void ShowWindowYesNo(string titleLocaleKey, string descLocaleKey, string yesLocaleKey, string noLocaleKey, Action<EPopupResult> callback)
	{
		// A new question replaces any callback still waiting; the earlier caller then gets no
		// answer.
		instance.callback = callback;
		SetKey(instance.titleLabel, titleLocaleKey);
		SetKey(instance.descriptionLabel, descLocaleKey);
		SetKey(instance.yesLabel, yesLocaleKey);
		SetKey(instance.noLabel, noLocaleKey);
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
			instance.DestroyNow();
			_instance = null;
		}
	}

	private static void SetKey(LocalizedText label, string localeKey)
	{
		if (label != null)
		{
			label.LocaleKey = localeKey;
		}
	}

	protected override void OnShow()
	{
	}

	protected override void OnHide()
	{
	}

	private void Answer(EPopupResult result)
	{
		// The callback is taken and cleared before hiding. A callback that opens a new popup then
		// keeps its own callback, and a second press finds nothing to call.
		Action<EPopupResult> answer = callback;
		callback = null;
		HideNow();
		if (answer != null)
		{
			answer(result);
		}
	}

	public void OnPressYesButton()
	{
		Answer(EPopupResult.YES);
	}

	public void OnPressNoButton()
	{
		Answer(EPopupResult.NO);
	}
}
