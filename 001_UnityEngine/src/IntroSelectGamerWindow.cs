/*
 * A window listing gamer profile slots, loaded through WindowsManager on first access;
 * DestroyWindow resets the flag so the next access loads it again. Showing resets delete mode and
 * rebuilds one item per non-null gamer, cloning a hidden template. Pressing an item normally hides
 * the window and selects that slot. In delete mode, it leaves delete mode and asks for
 * confirmation before deleting a created gamer and rebuilding the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary> The gamer profile slots: a click selects a slot (creating its gamer if new); in delete mode it asks to delete the slot's gamer. </summary>
public class IntroSelectGamerWindow : BaseWindow
{
	private static IntroSelectGamerWindow _instance = null;
	private static bool initialized;

	private static IntroSelectGamerWindow instance
	{
		get
		{
			// The load is attempted once; if it yields null, the getter keeps returning null until
			// DestroyWindow clears the flag.
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<IntroSelectGamerWindow>();
				initialized = true;
			}
			return _instance;
		}
	}

	public static bool IsInitialized { get { return initialized; } }
	public static bool IsVisible { get { return initialized && _instance.visible; } }

	[SerializeField] private RectTransform itemsLayout = null;
	[SerializeField] private IntroSelectGamerWindowItem itemTemplate = null;
	[SerializeField] private GameObject deleteModeGroup = null;

	private readonly List<IntroSelectGamerWindowItem> itemsList = new List<IntroSelectGamerWindowItem>();
	private bool deleteMode;

	protected override void OnAwake()
	{
		base.OnAwake();

		if (itemTemplate != null)
		{
			// The template stays inactive; Rebuild activates each clone.
			itemTemplate.gameObject.SetActive(false);
		}
	}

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
			instance.DestroyNow();
			_instance = null;
		}
	}

	protected override void OnShow()
	{
		SetDeleteMode(false);
		Rebuild();
	}

	protected override void OnHide()
	{
		AbstractUIItem.ClearList(itemsList);
	}

	private void Rebuild()
	{
		// Clears the previous items first, so repeated rebuilds do not stack them.
		AbstractUIItem.ClearList(itemsList);
		if (itemTemplate == null)
		{
			return;
		}

		for (int i = 0; i < GamerController.GAMERS_COUNT; i++)
		{
			Gamer gamer = GamerController.GetGamer(i);
			if (gamer == null)
			{
				continue;
			}

			// Copied so each item's callback keeps its own slot index rather than the loop's final
			// value.
			int idx = i;
			IntroSelectGamerWindowItem item = Instantiate(itemTemplate);
			item.name = "Gamer" + (i + 1);
			item.gameObject.SetActive(true);
			// Falls back to the window's Container when no layout is assigned.
			item.SetupScript(itemsLayout != null ? itemsLayout : Container);
			item.SetupGamer(gamer, () => OnPressGamer(idx));
			itemsList.Add(item);
		}
	}

	private void SetDeleteMode(bool value)
	{
		deleteMode = value;
		if (deleteModeGroup != null)
		{
			deleteModeGroup.SetActive(value);
		}
	}

	private void OnPressGamer(int idx)
	{
		// Presses are ignored while a popup is open, such as the delete confirmation.
		if (PopupWindow.IsVisible)
		{
			return;
		}
		if (!deleteMode)
		{
			HideNow();
			GamerController.Select(idx);
			return;
		}

		// Any press in delete mode ends it, even when the slot has nothing to delete.
		SetDeleteMode(false);
		Gamer gamer = GamerController.GetGamer(idx);
		if (gamer == null || !gamer.gamerInfo.isCreated)
		{
			return;
		}

		PopupWindow.ShowWindowYesNo("UI/IntroSelectGamerWindow/Popup/Delete/Title", "UI/IntroSelectGamerWindow/Popup/Delete/Description", "Glossary/Yes", "Glossary/No", result =>
		{
			if (result == EPopupResult.YES)
			{
				GamerController.Delete(idx);
				// Rebuilds only while the window is still shown, since OnHide has already cleared
				// the items.
				if (visible)
				{
					Rebuild();
				}
			}
		});
	}

	public void OnPressDeleteButton()
	{
		SetDeleteMode(!deleteMode);
	}

	public void OnPressExitButton()
	{
		PlatformUtils.Quit();
	}
}
