/*
 * Shows a world-map location as a single lazily loaded window: its title, an optional global buff
 * and difficulty buttons. ShowWindow stores the location and resets the level to 1 before showing,
 * because OnShow reads both. Pressing a difficulty button validates the choice through
 * SelectDifficulty, stores the level, and then asks WorldMapController to select the location,
 * either after the button's icon animation or at once. The window hides itself only when that
 * selection or the back button's camera fly succeeds.
 */
using UnityEngine;
using System;
using Coffee.UIExtensions;

public class WorldMapLocationWindow : BaseWindow
{
	private static WorldMapLocationWindow _instance = null;
	private static bool initialized;
	/// <summary>
	/// Loads the window at most once per cycle. If the load returns null, initialized is still set,
	/// so it is not retried until DestroyWindow clears the flag.
	/// </summary>
	private static WorldMapLocationWindow instance
	{
		get
		{
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<WorldMapLocationWindow>();
				initialized = true;
			}
			return _instance;
		}
	}

	public static bool IsInitialized { get { return initialized; } }
	/// <summary>
	/// Short-circuits on initialized so _instance is not read before the first load.
	/// </summary>
	public static bool IsVisible { get { return initialized && _instance.visible; } }

	public WorldMapLocation location { get; private set; }
	public int locationLevel { get; private set; }

	[SerializeField] private GlobalBuffModifierItem globalBuffItem = null;
	[SerializeField] private RectTransform difficultyButtonsLayout = null;
	[SerializeField] private WorldMapLocationDifficultyButton difficultyBossButton = null;
	[SerializeField] private WorldMapLocationDifficultyButton difficultySinlordButton = null;
	[SerializeField] private LocalizedText locationTitleLabel = null;
	[SerializeField] private UnityEngine.UI.Text locationDescriptionLabel = null;
	[SerializeField] private UnityEngine.UI.Button backButton = null;

	protected override void OnAwake() {}

	public static void ShowWindow(WorldMapLocation location)
	{
		// OnShow reads location and locationLevel, so both are set before showing.
		instance.location = location;
		instance.locationLevel = 1;
		instance.ShowNow();
	}

	public static void HideWindow()
	{
		instance.HideNow();
		instance.location = null;
		instance.locationLevel = 1;
	}

	public static void DestroyWindow()
	{
		// Clearing initialized first still lets the getter return the existing _instance, because
		// _instance is not yet null. Nulling it afterwards makes the next access load a fresh
		// window.
		if (initialized)
		{
			initialized = false;
			instance.DestroyNow();
			_instance = null;
		}
	}

	protected override void OnShow()
	{
		var entity = location.entity;

		if (locationTitleLabel != null)
		{
			locationTitleLabel.LocaleKey = (entity != null) ? entity.NameLocaleKey : string.Empty;
		}

		SetupGlobalBuff(entity);
		FillDifficulties(entity);
		// The result is ignored here. The call only logs an error when level 1 has no difficulty
		// data.
		SelectDifficulty(entity, locationLevel, true);

		if (difficultyButtonsLayout != null)
		{
			// Moves the cursor to the middle of the difficulty buttons.
			UniversalInput.SetMousePosition(difficultyButtonsLayout.transform, canvas, EAnchor.MIDDLE);
		}
	}

	private void SetupGlobalBuff(LocationEntity entity)
	{
		if (globalBuffItem == null)
		{
			return;
		}

		// With no entity, or when GlobalBuff.Create returns null, the buff item is hidden.
		if (entity != null)
		{
			var bossSprite = Resources.Load<Sprite>(entity.GlobalBuffsIconName);
			var globalBuff = GlobalBuff.Create(this, false, bossSprite, entity.GlobalBuffsLocaleKey, string.Empty, entity.GlobalBuffs);

			if (globalBuff != null)
			{
				globalBuffItem.gameObject.SetActive(true);
				globalBuffItem.SetupGlobalBuff(globalBuff);
			}
			else
			{
				globalBuffItem.gameObject.SetActive(false);
			}
		}
		else
		{
			globalBuffItem.gameObject.SetActive(false);
		}
	}

	private void FillDifficulties(LocationEntity entity)
	{
		if (entity != null)
		{
			// Levels are 1-based indices. The last id goes to the sinlord button and every earlier
			// id to the shared boss button. With three ids, indices 0 and 1 both set up the boss
			// button, so level 2 overwrites level 1, and index 2 sets up the sinlord button as
			// level 3.
			for (int i = 0; i < entity.DifficultyIds.Length; i++)
			{
				var button = (i == entity.DifficultyIds.Length - 1) ? difficultySinlordButton : difficultyBossButton;
				var level = i + 1;
				var diffId = entity.DifficultyIds[i];
				var diffEntity = GameDictionaries.GetEntityById<int, LocationDifficultyEntity>(diffId);

				// A button is hidden when its difficulty id has no entity in GameDictionaries.
				if (button != null)
				{
					if(diffEntity != null)
					{
						button.Show();
						button.SetupScript(difficultyButtonsLayout);
						button.SetupDifficulty(entity.Id, level, diffEntity, OnPressDifficultyButton);
					}
					else
					{
						button.Hide();
					}
				}
			}

			// Holds the formatted description text that is written to the label.
			string descLocaleKey = string.Empty;

			var bossName = (difficultyBossButton != null) ? LocaleResources.GetStringByName(difficultyBossButton.bossNameLocaleKey).Colorize("#F8A369FF") : string.Empty;
			var sinlordName = (difficultySinlordButton != null) ? LocaleResources.GetStringByName(difficultySinlordButton.bossNameLocaleKey).Colorize("#EC89FBFF") : string.Empty;

			// While the sinlord button's location is closed, the boss tooltip shows both coloured
			// names. Once it is opened, only the sinlord tooltip is used.
			if (!difficultySinlordButton.isLocationOpened)
			{
				descLocaleKey = LocaleResources.GetStringByName("UI/WorldMapLocationWindow/Tooltip/Boss/Name", bossName, sinlordName);
			}
			else
			{
				descLocaleKey = LocaleResources.GetStringByName("UI/WorldMapLocationWindow/Tooltip/Sinlord/Name", sinlordName);
			}

			if (locationDescriptionLabel != null)
			{
				locationDescriptionLabel.text = descLocaleKey;
			}
		}
		else
		{
			if (locationDescriptionLabel != null)
			{
				locationDescriptionLabel.text = string.Empty;
			}

			logger.Error("SelectDifficulty: entity is null");
		}
	}

	private void OnPressDifficultyButton(WorldMapLocationDifficultyButton button)
	{
		// A CLOSED or INVALID result leaves the stored level unchanged and does nothing else.
		var result = SelectDifficulty(button.locationId, button.locationLevel, button.isLocationOpened);

		if (result == EWorldMapLocationDifficultySelection.OK)
		{	
			locationLevel = button.locationLevel;

			Action callback = () =>
			{
				if (WorldMapController.SelectLocation(location, locationLevel))
				{
					HideWindow();
				}
			};

			// For results other than NOT_AVAILABLE, running the callback is left to the button's
			// animation. Otherwise it runs immediately below.
			var animResult = button.TryRunIconAnimation(callback);

			if (animResult == EWorldMapLocationDifficultyButtonAnimationResult.NOT_AVAILABLE)
			{
				callback();
			}
		}
	}

	private EWorldMapLocationDifficultySelection SelectDifficulty(LocationEntity entity, int level, bool opened)
	{
		return SelectDifficulty(entity.Id, level, opened);
	}

	private EWorldMapLocationDifficultySelection SelectDifficulty(int locationId, int locationLevel, bool opened)
	{
		// Checks run in order: closed first, before any lookup, then the location, then its
		// difficulty for the level. A missing location or difficulty logs an error and returns
		// INVALID.
		if (!opened)
		{
			return EWorldMapLocationDifficultySelection.CLOSED;
		}

		LocationEntity locationEntity = GameDictionaries.GetEntityById<int, LocationEntity>(locationId);

		if (locationEntity == null)
		{
			logger.Error("locationEntity is null for id=" + locationId);
			return EWorldMapLocationDifficultySelection.INVALID;
		}

		var difficultyEntity = GameDictionaries.GetLocationDifficulty(locationEntity.Id, locationLevel);

		if (difficultyEntity == null)
		{
			logger.Error("difficultyEntity is null for locationId=" + locationId + " and level=" + locationLevel);
			return EWorldMapLocationDifficultySelection.INVALID;
		}

		return EWorldMapLocationDifficultySelection.OK;
	}

	protected override void OnHide() {}

	public void OnPressBackButton()
	{
		// Hides only when the camera fly reports success.
		if (WorldMapCamera.FlyObserve())
		{
			HideWindow();
		}
	}
}
