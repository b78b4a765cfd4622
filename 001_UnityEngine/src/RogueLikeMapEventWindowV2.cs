/*
 * Singleton window for a roguelike map tile event. ShowWindow stores the location id and tile,
 * then shows the window. OnShow clears old elements, stops effects, lowers the music through an
 * audio modifier and builds the event-state prefab for the tile's type. That state then fills the
 * window through AddButton and AddLocalizedText. OnHide destroys the state and elements, stops the
 * flash, notify and dissolve effects, and removes the modifier.
 */
using System;
using System.Collections.Generic;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;

public partial class RogueLikeMapEventWindowV2 : BaseWindow
{
	private static bool initialized;
	[SerializeField] private CanvasGroup canvasGroup;
	[SerializeField] private LocalizedText titleLabel;
	[SerializeField] private Transform leftButtonsHolder;
	[SerializeField] private Transform rightButtonsHolder;
	[SerializeField] private Transform bottomButtonsHolder;
	[SerializeField] private Transform eventStateHolder;
	[SerializeField] private Image flashEffectImage;
	[SerializeField] private Transform eventResultLayout;
	[SerializeField] private LocalizedText eventResultLabel;
	[SerializeField] private List<UIDissolve> dissolveEffects;

	private RogueLikeTile tile;
	private AbstractRogueLikeMapEvent currentState;

	private const float DELAYED_SHOW_TIME = 0.15f;

	private Coroutine flashEffectCoroutine;
	private Coroutine dissolveEffectCoroutine;
	private Coroutine notifyCoroutine;

	private int locationId = -1;

	private AudioModifier audioModifier = new(typeof(RogueLikeMapEventWindowV2), 0.7f);

	private static RogueLikeMapEventWindowV2 _instance = null;

	/// <summary>
	/// The window is loaded through WindowsManager only on the first access. After that,
	/// initialized stays true, so the getter returns whatever _instance holds until DestroyWindow
	/// resets the flag.
	/// </summary>
	private static RogueLikeMapEventWindowV2 instance
	{
		get
		{
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<RogueLikeMapEventWindowV2>();
				initialized = true;
			}

			return _instance;
		}
	}

	public static bool IsInitialized => initialized;

	public static bool IsVisible => initialized && _instance.visible;

	/// <summary>
	/// Hides the whole window by alpha without disabling it. With no CanvasGroup, the getter always
	/// reads true and the setter does nothing.
	/// </summary>
	public bool visibleCanvas
	{
		get
		{
			return canvasGroup != null ? canvasGroup.alpha > 0f : true;
		}
		set
		{
			if (canvasGroup != null)
				canvasGroup.alpha = value ? 1f : 0f;
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	public static void ShowWindow(int locationId, RogueLikeTile tile)
	{
		instance.locationId = locationId;
		instance.tile = tile;
		instance.ShowNow();
	}

	public void HideWindow()
	{
		instance.HideNow();
		instance.locationId = -1;
		instance.tile = null;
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
		visibleCanvas = true;

		GlobalMusicController.AddAudioModifier(audioModifier);
		if (PauseWindow.IsVisible)
			PauseWindow.HideWindow();

		StopFlashEffect();
		StopNotifyEffect();

		Clear();
		// If building the state returns false or throws, the window is hidden again rather than
		// left showing without its event state.
		try
		{
			var result = SetState(tile);
			if (!result)
				HideNow();
		}
		catch (Exception e)
		{
			logger.Error("OnShow: " + e);
			HideNow();
		}
	}

	protected override void OnHide()
	{
		Clear();

		if (currentState != null)
		{
			currentState.DestroySelf();
			currentState = null;
		}

		StopFlashEffect();
		StopNotifyEffect();
		StopDissolveEffect();

		GlobalMusicController.RemoveAudioModifier(audioModifier);
	}

	/// <summary>
	/// Replaces the current state. The old state is destroyed and the asset for the tile type is
	/// looked up. Its prefab is instantiated, set up under eventStateHolder, then set up with this
	/// window and the tile, and activated only when that setup returns true. A false result leaves
	/// the new instance stored as currentState.
	/// </summary>
	private bool SetState(RogueLikeTile tile)
	{
		if (currentState != null)
		{
			currentState.DestroySelf();
			currentState = null;
		}

		var assets = RogueLikeController.GetTileEventStateAssetByType(tile.type);
		if (assets == null)
		{
			logger.Error("SetState: can't find " + typeof(AbstractRogueLikeMapEvent) + " for type " + tile.type);
			return false;
		}

		var prefab = assets.prefab;
		if (prefab == null)
		{
			logger.Error("SetState: prefab " + typeof(AbstractRogueLikeMapEvent) + " is null for " + typeof(AbstractRogueLikeMapEvent) + " with type " + assets.type);
			return false;
		}

		currentState = Instantiate(prefab);
		currentState.SetupScript(eventStateHolder);

		var setupSimpleResult = currentState.SetupState(this, tile);
		if (!setupSimpleResult)
			return false;

		currentState.Activate();
		return true;
	}

	public void SetTitle(string localeKey)
	{
		if (titleLabel != null)
			titleLabel.LocaleKey = localeKey;
	}

	public void Clear()
	{
		UIUtils.Clear(elements);
	}
}
