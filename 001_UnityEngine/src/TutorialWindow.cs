/*
 * Static facade over a single tutorial window that lists one image item per content element of a
 * tutorial entity. ShowWindow stores the entity and an optional callback before showing, because
 * OnShow reads them to build the title and the items. While the window is visible, an audio
 * modifier is added to the global music. OnHide removes that same modifier, drops the items and
 * the entity, and fires the callback once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TutorialWindow : BaseWindow
{
	private static TutorialWindow _instance = null;
	private static bool initialized;
	private static TutorialWindow instance
	{
		get
		{
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<TutorialWindow>();
				initialized = true;
			}
			return _instance;
		}
	}

	public static bool IsInitialized { get { return initialized; } }
	public static bool IsVisible { get { return initialized && _instance.visible; } }

	[SerializeField] private LocalizedText titleLabel = null;
	[SerializeField] private RectTransform itemsLayout = null;
	[SerializeField] private TutorialWindowImageItem itemTemplate = null;

	private TutorialEntity entity;
	private Action callback;

	private List<TutorialWindowImageItem> itemsList = new List<TutorialWindowImageItem>();
	/// <summary>
	/// One instance is kept, so the modifier removed on hide is the same one that was added on
	/// show.
	/// </summary>
	private AudioModifier audioModifier = new AudioModifier(TypeOf<TutorialWindow>.Raw, 0.7f);

	protected override void OnAwake()
	{
		base.OnAwake();

		if (itemTemplate != null)
		{
			itemTemplate.gameObject.SetActive(false);
		}
	}

	public static void ShowWindow(TutorialEntity entity, Action callback = null)
	{
		instance.entity = entity;
		instance.callback = callback;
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
		GlobalMusicController.AddAudioModifier(audioModifier);
		UIUtils.Clear<TutorialWindowImageItem>(itemsList);

		if (entity != null)
		{
			if (titleLabel != null)
			{
				titleLabel.LocaleKey = entity.NameLocaleKey;
			}

			if (itemsLayout != null)
			{
				for (var i = 0; i < entity.Contents.Length; i++)
				{
					TutorialImageElement element = entity.Contents[i];

					if (itemTemplate != null)
					{
						var item = Instantiate<TutorialWindowImageItem>(itemTemplate);
						// Each clone must be activated, because the template was hidden in
						// OnAwake.
						item.gameObject.SetActive(true);
						item.SetupScript(itemsLayout);
						item.SetupTutorialItem(element);
						itemsList.Add(item);
					}
				}
			}
		}
	}

	protected override void OnHide()
	{
		GlobalMusicController.RemoveAudioModifier(audioModifier);
		UIUtils.Clear<TutorialWindowImageItem>(itemsList);
		entity = null;

		if (callback != null)
		{
			callback();
			// Cleared after the call, so a later hide without a new ShowWindow does not run it
			// again.
			callback = null;
		}
	}

	public void OnPressCloseButton()
	{
		HideWindow();
	}
}
