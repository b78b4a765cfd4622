/*
 * Static facade over the world map HUD window, which shows the current act name and one hover
 * label per world map location. OnShow subscribes to camera state changes and asks the map
 * controller to build the labels once the map is initialized. OnHide unsubscribes and drops the
 * labels. While the window is visible, the Cancel key first closes an open location window and
 * otherwise falls through to the platform escape action.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMapHUDWindow : BaseWindow
{
	private static WorldMapHUDWindow _instance = null;
	private static bool initialized = false;
	private static WorldMapHUDWindow instance
	{
		get
		{
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<WorldMapHUDWindow>();
				initialized = true;
			}
			return _instance;
		}
	}

	public static bool IsInitialized { get { return initialized; } }
	public static bool IsVisible { get { return initialized && _instance.visible; } }

	/// <summary>
	/// Static, so the labels live in one list shared across instances of the class.
	/// </summary>
	private static readonly List<WorldMapHUDWindowLocationItem> locationItemsList = new List<WorldMapHUDWindowLocationItem>();

	[SerializeField] private LocalizedText actNameLabel = null;
	[SerializeField] private WorldMapHUDWindowLocationItem locationItemPrefab = null;
	[SerializeField] private GameObject kickstarterObject = null;

	protected override void OnAwake()
	{
		base.OnAwake();

		if (kickstarterObject != null)
		{
			// The linked object is shown only when the matching build define is enabled.
			kickstarterObject.gameObject.SetActive(Defines.isKickstarterEnabled);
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
		var actId = GamerController.gamer.actsInfo.currentActId;
		var actEntity = GameDictionaries.GetEntityById<int, ActEntity>(actId);

		if (actNameLabel != null)
		{
			// An unknown act id leaves the label empty.
			actNameLabel.LocaleKey = (actEntity != null) ? actEntity.NameLocaleKey : string.Empty;
		}

		WorldMapCamera.onStateChanged += OnWorldMapCameraStateChanged;
		// Location labels are built in OnWorldMapInitialized, which RunAfterInitialize schedules
		// for map initialization.
		WorldMapController.RunAfterInitialize(OnWorldMapInitialized);
	}

	protected override void OnHide()
	{
		WorldMapCamera.onStateChanged -= OnWorldMapCameraStateChanged;
		UIUtils.Clear(locationItemsList);
	}

	protected override void OnUpdate()
	{
		if (UniversalInput.GetKeyDown("Cancel"))
		{
			if (WorldMapLocationWindow.IsVisible)
			{
				WorldMapLocationWindow.HideWindow();
			}
			else
			{
				PlatformUtils.Escape();
			}
		}
	}

	public void OnPressKickstarterPageButton()
	{
		Application.OpenURL("https://crowdfunding.example/projects/studio/game");
	}

	public void OnPressPauseButton()
	{
		if(!PauseWindow.IsVisible)
        {
			PauseWindow.ShowWindow();
        }
		else
        {
			PauseWindow.HideWindow();
		}
	}

	private void OnWorldMapInitialized()
	{
		// Cleared first, so a repeated initialization does not duplicate the labels.
		UIUtils.Clear(locationItemsList);
		var list = WorldMapController.GetLocations();

		for (int i = 0; i < list.Count; i++)
		{
			if (locationItemPrefab != null)
			{
				var item = Instantiate<WorldMapHUDWindowLocationItem>(locationItemPrefab);
				item.SetupScript(transform);
				item.SetupLocation(canvas, list[i]);
				// Labels start hidden, and each one shows itself when its location is hovered.
				item.Hide();
				locationItemsList.Add(item);
			}
		}
	}

	private void OnWorldMapCameraStateChanged(EWorldMapCameraState state)
	{
		// Any camera state other than OBSERVE hides every label; OBSERVE leaves them as they are,
		// for hover to show.
		var showLocations = (state == EWorldMapCameraState.OBSERVE);

		for (var i = 0; i < locationItemsList.Count; i++)
		{
			if (!showLocations)
			{
				locationItemsList[i].Hide();
			}
		}
	}
}
