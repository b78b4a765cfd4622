/*
 * Drives the heads-up display shown over the rogue-like map: location name, sinmeter, party icons,
 * global buff items, tile markers, banter items and floating change notices. The window is reached
 * through static methods backed by a lazily loaded single instance. OnShow first draws the current
 * state from RogueLikeController, GamerController and GlobalBanterController, then subscribes to
 * their events; OnHide unsubscribes the same handlers and destroys the markers, banter items and
 * buff items. Sinmeter deltas and quest events are queued in a ChangesInfoQueue that OnUpdate
 * drains, and each notice that comes out is spawned by ShowChangesInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WellFired;

public class RogueLikeMapHUDWindow : BaseWindow {
	private static bool initialized;
	private static RogueLikeMapHUDWindow _instance = null;
	
	/// <summary>
	/// Loads the window only while both _instance is null and initialized is false. If LoadAndGet
	/// returns null, initialized is still set, so later reads return null without trying again.
	/// </summary>
	private static RogueLikeMapHUDWindow instance {
		get {
			if (_instance == null && !initialized) {
				_instance = WindowsManager.LoadAndGet<RogueLikeMapHUDWindow>();
				initialized = true;
			}
			return _instance;
		}
	}
	
	public static bool IsInitialized {
		get {
			return initialized;
		}
	}
	
	/// <summary>
	/// Checks initialized first so that reading visibility never loads the window.
	/// </summary>
	public static bool IsVisible {
		get {
			return initialized && _instance.visible;
		}
	}
	
	[SerializeField]
	private Sinmeter sinmeter;
	
	[SerializeField]
	private RogueLikeMapHUDWindowCharacterItem characterIconItemTemplate;
	
	[SerializeField]
	private RectTransform characterIconItemsLayout;
	
	[SerializeField]
	private ChangesInfoItem characterChangesInfoItemPrefab;
	
	[SerializeField]
	private RogueLikeMapHUDWindowFindBestCampButton teleportToFountainButton;
	
	[SerializeField]
	private LocalizedText locationNameLabel;
	
	[SerializeField]
	private RectTransform leftGlobalBuffLayout;
	
	[SerializeField]
	private RectTransform rightGlobalBuffLayout;
	
	[SerializeField]
	private GlobalBuffModifierItem globalBuffModifierTemplate;
	
	[SerializeField]
	private List<RogueLikeTileMarkerAssets> markersAssets;
	
	[SerializeField]
	private RectTransform markersLayout;
	
	[SerializeField]
	private RogueLikeMapHUDWindowMarkerItem markerTemplate;
	
	private ChangesInfoQueue changesInfoQueue;
	
	private List<RogueLikeMapHUDWindowMarkerItem> markersList = new List<RogueLikeMapHUDWindowMarkerItem>();
	
	[SerializeField]
	private BanterItem banterItemPrefab;

	[SerializeField]
	private RectTransform banterLayout;

	private List<BanterItem> banterItemList = new List<BanterItem>();

	public static void ShowWindow() {
		instance.ShowNow();
	}
	
	public static void HideWindow() {
		instance.HideNow();
	}
	
	/// <summary>
	/// The flag is cleared before instance is read. The getter returns the existing _instance
	/// because it is non-null. Nulling it afterwards lets the next ShowWindow load a fresh window.
	/// </summary>
	public static void DestroyWindow() {
		if (initialized) {
			initialized = false;
			instance.DestroyNow();
			_instance = null;
		}
	}

	Dictionary<ERogueLikeLocationStatsType, int> roomStats = new Dictionary<ERogueLikeLocationStatsType, int>();
	
	/// <summary>
	/// For each data source the current state is applied first and the event subscription follows,
	/// so later changes arrive only through the handlers.
	/// </summary>
	protected override void OnShow() {
		LocationEntity locationEntity = GameDictionaries.GetEntityById<int, LocationEntity>(RogueLikeController.LocationId);
		if (locationNameLabel != null) {
			locationNameLabel.LocaleKey = locationEntity != null ? locationEntity.NameLocaleKey : string.Empty;

			// Appends the level to the localized name, so a level of "II" shows as "<name> - II".
			locationNameLabel.AdditionalText = " - " + RogueLikeController.LocationLevelRoman;
		}

		if (sinmeter != null) {
			sinmeter.SetValue(RogueLikeController.LocationInfo.sinmeter);
		}
		
		RogueLikeController.LocationInfo.onSinmeterChanged += OnRogueLikeMapSinmeterChanged;
		RogueLikeController.LocationInfo.onSinmeterDelta += OnRogueLikeMapSinmeterDelta;
		OnRogueLikeMapChanged(RogueLikeController.LocationInfo);
		RogueLikeController.onRogueLikeMapChanged += OnRogueLikeMapChanged;

		OnPartyCharactersChanged(GamerController.gamer.partyInfo.party);
		GamerController.gamer.partyInfo.onPartyChanged += OnPartyCharactersChanged;

		OnRogueLikeMapBestCampFound(RogueLikeController.GetBestCampTile());
		RogueLikeController.onRogueLikeMapBestCampTileFound += OnRogueLikeMapBestCampFound;
		
		OnRogueLikeMapGlobalBuffAdded(RogueLikeController.GlobalBuffs.Buffs);
		RogueLikeController.GlobalBuffs.onGlobalBuffAdded += OnRogueLikeMapGlobalBuffAdded;
		RogueLikeController.GlobalBuffs.onGlobalBuffRemoved += OnRogueLikeMapGlobalBuffRemoved;
		
		// Registered tiles come grouped in lists. Every tile already present gets a marker before
		// the event subscription, which covers tiles added afterwards.
		foreach (var kvp in RogueLikeController.GetRegisteredTiles())
		{
			for (int i = 0; i < kvp.Value.Count; i++)
			{
				OnTileRegistered(kvp.Value[i]);
			}
		}
		RogueLikeController.onTileRegistered += OnTileRegistered;
		RogueLikeController.onTileUnregistered += OnTileUnregistered;
		
		// Quest notices are not replayed on show; only quest events raised while the window is
		// visible produce notices.
		RogueLikeController.Quests.onQuestAccepted += OnQuestAccepted;
		RogueLikeController.Quests.onQuestChanged += OnQuestChanged;
		RogueLikeController.Quests.onQuestCompleted += OnQuestCompleted;

		GlobalBanterController.onBanterAdded += OnBanterAdded;
		GlobalBanterController.onBanterRemoved += OnBanterRemoved;
    }
	
	/// <summary>
	/// Each removal matches a subscription made in OnShow, so showing the window again does not
	/// attach handlers twice. Markers, banter and buff items are destroyed here because OnShow
	/// re-creates them from controller state. Party icons are left alone because
	/// OnPartyCharactersChanged destroys the old icons itself.
	/// </summary>
	protected override void OnHide() {
		RogueLikeController.LocationInfo.onSinmeterChanged -= OnRogueLikeMapSinmeterChanged;
		RogueLikeController.LocationInfo.onSinmeterDelta -= OnRogueLikeMapSinmeterDelta;
		RogueLikeController.onRogueLikeMapChanged -= OnRogueLikeMapChanged;
		
		GamerController.gamer.partyInfo.onPartyChanged -= OnPartyCharactersChanged;
		
		RogueLikeController.onRogueLikeMapBestCampTileFound -= OnRogueLikeMapBestCampFound;
		
		RogueLikeController.GlobalBuffs.onGlobalBuffAdded -= OnRogueLikeMapGlobalBuffAdded;
		RogueLikeController.GlobalBuffs.onGlobalBuffRemoved -= OnRogueLikeMapGlobalBuffRemoved;
		
		RogueLikeController.Quests.onQuestAccepted -= OnQuestAccepted;
		RogueLikeController.Quests.onQuestChanged -= OnQuestChanged;
		RogueLikeController.Quests.onQuestCompleted -= OnQuestCompleted;
		
		RogueLikeController.onTileRegistered -= OnTileRegistered;
		RogueLikeController.onTileUnregistered -= OnTileUnregistered;

		GlobalBanterController.onBanterAdded -= OnBanterAdded;
		GlobalBanterController.onBanterRemoved -= OnBanterRemoved;

		UIUtils.Clear(markersList);
		UIUtils.Clear(banterItemList);
		UIUtils.Clear(globalBuffItems);
		
	}

	/// <summary>
	/// The queue is created only once and calls ShowChangesInfo for each notice it releases. The
	/// templates are deactivated so only their active clones appear on screen.
	/// </summary>
	protected override void OnAwake() {
		if (changesInfoQueue == null) {
			changesInfoQueue = new ChangesInfoQueue(0.15f, ShowChangesInfo);
		}

		if (characterIconItemTemplate != null) {
			characterIconItemTemplate.gameObject.SetActive(false);
		}

		if (globalBuffModifierTemplate != null) {
			globalBuffModifierTemplate.gameObject.SetActive(false);
		}
		
		if (markerTemplate != null) {
			markerTemplate.gameObject.SetActive(false);
		}
	}

	protected override void OnUpdate() {
		if (changesInfoQueue != null) {
			changesInfoQueue.ExecuteIfNeed();
		}

		// Cancel is left to the event window while that window is visible.
		if (UniversalInput.GetKeyDown("Cancel") && !RogueLikeMapEventWindowV2.IsVisible) {
			PlatformUtils.Escape();
		}
	}

	public void OnPressFleeButton() {
		// Flee is offered only while no result has been reached and no popup is open, and it
		// happens only when the player answers YES.
		if (RogueLikeController.Result.Current == ERogueLikeResult.NONE && !PopupWindow.IsVisible) {
			PopupWindow.ShowWindowYesNo("UI/RogueLikeHUDWindow/Popup/Flee/Title", "UI/RogueLikeHUDWindow/Popup/Flee/Description", "Glossary/Yes", "Glossary/No", res => {
				if (res != EPopupResult.YES) {
					return;
				}
				
				RogueLikeController.Result.Flee();
			});
		}
	}

	/// <summary>
	/// Pause toggles, but it will not open over the map event window; an open pause window can
	/// still be closed.
	/// </summary>
	public void OnPressPauseButton() {
		if (!PauseWindow.IsVisible) {
			if (!RogueLikeMapEventWindowV2.IsVisible) {
				PauseWindow.ShowWindow();
			}
		} else {
			PauseWindow.HideWindow();
		}
	}

	/// <summary>
	/// Opens the management window on the party state, with the quests state bound to the current
	/// location, or closes it if it is already open.
	/// </summary>
	public void OnPressInventoryButton() {
		if (!ManagementWindow.IsVisible) {
			var states = ManagementWindowStates.Create(
				new EmptyManagementWindowState(EManagementWindowState.PARTY, true, false),
				new QuestsManagementWindowState(true, true, RogueLikeController.LocationId)
			);
			
			ManagementWindow.ShowWindow(states);
		} else {
			ManagementWindow.HideWindow();
		}
	}

	private void OnBanterAdded(BanterInfo info) {
		if (banterItemPrefab == null) {
			logger.Error("OnBanterAdded: banterItemPrefab is null");
			return;
		}

		// Items are kept in banterItemList so OnBanterRemoved can find them by their BanterInfo
		// reference.
		BanterItem item = Instantiate(banterItemPrefab);
		item.SetupScript(banterLayout);
		item.SetupBanter(info, canvas);
		banterItemList.Add(item);
	}

	private void OnBanterRemoved(BanterInfo info) {
		// Searches from the end and removes only the first matching item before stopping.
		for (int i = banterItemList.Count - 1; i >= 0; i--) {
			BanterItem item = banterItemList[i];
			if (item.info == info) {
				banterItemList.RemoveAt(i);
				item.DestroySelf();
				break;
			}
		}
	}

	private void OnRogueLikeMapSinmeterChanged(int value) {
		if (sinmeter != null) {
			sinmeter.ChangeValue(value);
		}
	}
	
	/// <summary>
	/// A notice anchored to the sinmeter is queued for every delta, zero included. The sound
	/// depends on the sign, and a delta of zero plays none.
	/// </summary>
	private void OnRogueLikeMapSinmeterDelta(int delta) {
		if (changesInfoQueue != null) {
			changesInfoQueue.Add(new ChangesInfo(sinmeter, Vector2.zero, new SinmeterChangesInfoData(delta)));
		}
		
		if (delta > 0) {
			GlobalSoundController.PlaySound(BuiltinSettingsController.RogueLikeSoundSinmeterIncreaseSoundId);
		} else if (delta < 0) {
			GlobalSoundController.PlaySound(BuiltinSettingsController.RogueLikeSoundSinmeterDecreaseSoundId);
		}
	}

	private void OnRogueLikeMapChanged(RogueLikeLocationInfo locationInfo) {
	}

	private readonly List<RogueLikeMapHUDWindowCharacterItem> characterIconItems = new List<RogueLikeMapHUDWindowCharacterItem>();

	/// <summary>
	/// The whole icon row is rebuilt: old icons are destroyed, then one icon is created per
	/// non-null CharacterInfo. Each icon receives changesInfoQueue so it can post notices of its
	/// own.
	/// </summary>
	private void OnPartyCharactersChanged(CharacterInfo[] infos) {
		for (int i = 0; i < characterIconItems.Count; i++) {
			if (characterIconItems[i] != null) {
				characterIconItems[i].DestroySelf();
				characterIconItems[i] = null;
			}
		}
		characterIconItems.Clear();

		for (int i = 0; i < infos.Length; i++) {
			var info = infos[i];
			if (info == null) {
				continue;
			}

			var item = Instantiate(characterIconItemTemplate);
			item.gameObject.SetActive(true);
			item.Setup(canvas, characterIconItemsLayout, info, changesInfoQueue);
			characterIconItems.Add(item);
		}
	}

	/// <summary>
	/// Yields ChangesInfo.empty when the delta is zero or when the slot or its item entity cannot
	/// be resolved.
	/// </summary>
	private void OnItemAddedOrRemoved(int slotId, EInventoryLocation location, int delta) {
		ShowChangesInfoForRandomCharacter(changesInfoTarget => {
			if (delta != 0) {
				var itemInfo = GamerController.gamer.inventoryInfo.GetItemBySlot(slotId, location);
				if (itemInfo != null) {
					var itemEntity = GameDictionaries.GetBaseItemEntityById(itemInfo.itemId);
					if (itemEntity != null) {
						return new ChangesInfo(changesInfoTarget, Vector2.zero, new ItemChangesInfoData(itemEntity, ItemChangesInfoData.EItemChangesInfoDataType.ADDED_OR_REMOVED, delta));
					}
				}
			}
			return ChangesInfo.empty;
		});
	}

	private void OnQuestAccepted(int questId) {
		OnQuestChanged(questId, LocationQuestChangesInfoData.ELocationQuestChangesInfoDataType.ACCEPTED);
	}
	
	private void OnQuestChanged(int questId) {
		OnQuestChanged(questId, LocationQuestChangesInfoData.ELocationQuestChangesInfoDataType.CHANGED);
	}

	private void OnQuestCompleted(int questId) {
		OnQuestChanged(questId, LocationQuestChangesInfoData.ELocationQuestChangesInfoDataType.COMPLETED);
	}

	/// <summary>
	/// The accepted, changed and completed events all go through here and differ only in the notice
	/// type passed on.
	/// </summary>
	private void OnQuestChanged(int questId, LocationQuestChangesInfoData.ELocationQuestChangesInfoDataType questType) {
		ShowChangesInfoForRandomCharacter(changesInfoTarget => {
			LocationQuestEntity quest = GameDictionaries.GetEntityById<int, LocationQuestEntity>(questId);
			if (quest != null) {
				return new ChangesInfo(changesInfoTarget, Vector2.zero, new LocationQuestChangesInfoData(quest, questType));
			}
			return ChangesInfo.empty;
		});
	}

	/// <summary>
	/// Anchors a notice to a randomly chosen party icon. With no icons, Random gives nothing to
	/// use, so the callback is not run and nothing is queued. Whatever the callback returns,
	/// including ChangesInfo.empty, is added to the queue.
	/// </summary>
	private void ShowChangesInfoForRandomCharacter(System.Func<IChangesInfoTarget, ChangesInfo> callback) {
		if (callback == null) {
			return;
		}

		var target = characterIconItems.Random();
		if (target != null) {
			var ci = callback(target);
			
			changesInfoQueue.Add(ci);
		}
	}

	private void ShowChangesInfo(ChangesInfo changesInfo) {
		if (characterChangesInfoItemPrefab != null) {
			// Notices are parented to the window's own transform, not to a layout group.
			var changesInfoItem = Instantiate(characterChangesInfoItemPrefab);
			changesInfoItem.SetupScript(transform);
			changesInfoItem.SetupItem(canvas, changesInfo);
		}
	}

	private void OnRogueLikeMapBestCampFound(RogueLikeTile tile) {
		if (teleportToFountainButton != null) {
			teleportToFountainButton.SetupButton(tile);
		}
	}
	
	/// <summary>
	/// Uses the first asset entry whose type matches the tile. Without a match the assets stay
	/// empty, isValid fails and no marker is created.
	/// </summary>
	private void OnTileRegistered(RogueLikeTile tile) {
		if (tile == null) {
			return;
		}

		RogueLikeTileMarkerAssets markerAssets = RogueLikeTileMarkerAssets.empty;
		for (int i = 0; i < markersAssets.Count; i++) {
			if (markersAssets[i].type == tile.type) {
				markerAssets = markersAssets[i];
				break;
			}
		}

		if (markerTemplate != null && markerAssets.isValid) {
			var item = Instantiate(markerTemplate);
			item.gameObject.SetActive(true);
			item.SetupScript(markersLayout);
			item.SetupMarker(tile, canvas, markerAssets);
			markersList.Add(item);
		}
	}
	
	private void OnTileUnregistered(RogueLikeTile tile) {
		// Walks backwards so that RemoveAt keeps the remaining indices valid. Every marker
		// targeting the tile is removed, not only the first.
		for (int i = markersList.Count - 1; i >= 0; i--) {
			RogueLikeMapHUDWindowMarkerItem item = markersList[i];
			if (item == null || item.target != tile) {
				continue;
			}

			markersList.RemoveAt(i);
			item.DestroySelf();
			item = null;
		}
	}

	/// <summary>
	/// Used by OnShow to replay buffs that existed before the window was shown, one at a time
	/// through the single-buff overload.
	/// </summary>
	private void OnRogueLikeMapGlobalBuffAdded(List<GlobalBuff> buffs) {
		for (int i = 0; i < buffs.Count; i++) {
			OnRogueLikeMapGlobalBuffAdded(buffs[i]);
		}
	}

	private readonly List<GlobalBuffModifierItem> globalBuffItems = new List<GlobalBuffModifierItem>();
	
	private void OnRogueLikeMapGlobalBuffAdded(GlobalBuff buff) {
	    
		if (globalBuffModifierTemplate != null) {
			// The buff's sideAtRight flag decides which of the two layouts holds its item.
			RectTransform parent = buff.sideAtRight ? rightGlobalBuffLayout : leftGlobalBuffLayout;
			GlobalBuffModifierItem item = Instantiate(globalBuffModifierTemplate);
			item.gameObject.SetActive(true);
			item.SetupScript(parent);
			item.SetupGlobalBuff(buff);
			globalBuffItems.Add(item);
		}
	}
	
	private void OnRogueLikeMapGlobalBuffRemoved(GlobalBuff buff) {
		// Removes every item bound to this buff, walking backwards for the same index reason as
		// OnTileUnregistered.
		for (int i = globalBuffItems.Count - 1; i >= 0; i--) {
			GlobalBuffModifierItem item = globalBuffItems[i];
			if (item.buff == buff) {
				globalBuffItems.RemoveAt(i);
				item.DestroySelf();
			}
		}
	}
}
