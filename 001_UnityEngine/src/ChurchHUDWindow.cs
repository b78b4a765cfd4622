/*
 * Runs the church screen overlay: buttons that switch the church state, function buttons for each
 * state, and item lists for banter, NPCs present and boss heads. OnShow sets the buttons for
 * ChurchController.ChurchState, creates items for NPCs already present and builds the heads. It
 * then subscribes to NPC, camera and banter events, and OnHide removes exactly those handlers and
 * clears the three item lists. While the camera moves, both button layouts are hidden, then shown
 * again and refreshed for the state the camera reports. The Cancel key and the characters button
 * work together with ChurchCharactersWindow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChurchHUDWindow : BaseWindow
{
	private static bool initialized = false;

	private static ChurchHUDWindow _instance = null;

	/// <summary>
	/// Loaded on first access; initialized blocks another load until DestroyWindow clears it.
	/// </summary>
	private static ChurchHUDWindow instance
	{
		get
		{
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<ChurchHUDWindow>();
				initialized = true;
			}
			return _instance;
		}
	}

	public static bool IsInitialized => initialized;

	/// <summary>
	/// Returns false without loading the window when it has never been accessed.
	/// </summary>
	public static bool IsVisible
	{
		get
		{
			if (!initialized)
			{
				return false;
			}
			return _instance.visible;
		}
	}

	/// <summary>
	/// These three lists are filled by OnShow and the event handlers while the window is shown, and
	/// emptied through UIUtils.Clear in OnHide.
	/// </summary>
	private readonly List<BanterItem> banterItemList = new List<BanterItem>();

	private readonly List<ChurchHUDWindowNPCItem> npcItemsList = new List<ChurchHUDWindowNPCItem>();

	private readonly List<ChurchHUDWindowHeadItem> headItemsList = new List<ChurchHUDWindowHeadItem>();

	[SerializeField]
	private GameObject kickstarterObject;

	[SerializeField]
	private RectTransform stateButtonsLayout;

	[SerializeField]
	private Button stateLeftButton;

	[SerializeField]
	private Button stateTableButton;

	[SerializeField]
	private Button stateRightButton;

	[SerializeField]
	private RectTransform funcButtonsLayout;

	[SerializeField]
	private Button funcLeftCharactersButton;

	[SerializeField]
	private Button funcTableExitToWorldMapButton;

	[SerializeField]
	private BanterItem banterItemPrefab;

	[SerializeField]
	private RectTransform banterLayout;

	[SerializeField]
	private ChurchHUDWindowNPCItem npcItemTemplate;

	[SerializeField]
	private RectTransform npcItemLayout;

	[SerializeField]
	private ChurchHUDWindowHeadItem headItemTemplate;

	[SerializeField]
	private RectTransform headItemLayout;

	protected override void OnAwake()
	{
		base.OnAwake();
		// This object's visibility follows a flag in Defines; the two templates below are hidden
		// so that only their activated clones appear in the layouts.
		if (kickstarterObject != null)
		{
			kickstarterObject.gameObject.SetActive(Defines.isKickstarterEnabled);
		}
		if (npcItemTemplate != null)
		{
			npcItemTemplate.gameObject.SetActive(false);
		}
		if (headItemTemplate != null)
		{
			headItemTemplate.gameObject.SetActive(false);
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
			// initialized is cleared first, yet _instance is still set, so the getter returns the
			// current window rather than loading one.
			instance.DestroyNow();
			_instance = null;
		}
	}

	protected override void OnShow()
	{
		EChurchState churchState = ChurchController.ChurchState;
		SetFunctionalButtons(churchState);
		SetStateButtons(churchState);
		List<NPCInChurch> nPCs = ChurchController.GetNPCs();
		// NPCs already present get items through the same OnNPCAdded used for later arrivals,
		// before the handlers are subscribed below.
		for (int i = 0; i < nPCs.Count; i++)
		{
			NPCInChurch npcInChurch = nPCs[i];
			if (npcInChurch != null)
			{
				OnNPCAdded(npcInChurch);
			}
		}
		FillHeads();
		ChurchController.onChurchNPCAdded += OnNPCAdded;
		ChurchController.onChurchNPCRemoved += OnNPCRemoved;
		ChurchCamera.instance.onCameraMove += OnCameraMove;
		GlobalBanterController.onBanterAdded += OnBanterAdded;
		GlobalBanterController.onBanterRemoved += OnBanterRemoved;
	}

	protected override void OnHide()
	{
		// Removes each handler added in OnShow, so a hidden window receives no NPC, camera or
		// banter events.
		ChurchCamera.instance.onCameraMove -= OnCameraMove;
		ChurchController.onChurchNPCAdded -= OnNPCAdded;
		ChurchController.onChurchNPCRemoved -= OnNPCRemoved;
		GlobalBanterController.onBanterAdded -= OnBanterAdded;
		GlobalBanterController.onBanterRemoved -= OnBanterRemoved;
		UIUtils.Clear(banterItemList);
		UIUtils.Clear(npcItemsList);
		UIUtils.Clear(headItemsList);
	}

	protected override void OnUpdate()
	{
		// Cancel closes the characters window first if it is open; only otherwise does it go to
		// PlatformUtils.Escape.
		if (UniversalInput.GetKeyDown("Cancel"))
		{
			if (ChurchCharactersWindow.IsVisible)
			{
				ChurchCharactersWindow.HideWindow();
			}
			else
			{
				PlatformUtils.Escape();
			}
		}
	}

	public void OnPressKickstarterPageButton()
	{
		Application.OpenURL("https://crowdfunding.example/projects/studio/game-campaign");
	}

	public void OnPressPauseButton()
	{
		if (!PauseWindow.IsVisible)
		{
			PauseWindow.ShowWindow();
		}
		else
		{
			PauseWindow.HideWindow();
		}
	}

	public void OnPressCharactersButton()
	{
		if (!ChurchCharactersWindow.IsVisible)
		{
			ChurchCharactersWindow.ShowWindow();
		}
		else
		{
			ChurchCharactersWindow.HideWindow();
		}
	}

	public void OnPressInventoryButton()
	{
		if (!ManagementWindow.IsVisible)
		{
			// The inventory opens with two states: an empty PARTY state and a quests state for the
			// current RogueLikeController location.
			ManagementWindowStates state = ManagementWindowStates.Create(new IManagementWindowState[2]
			{
				new EmptyManagementWindowState(EManagementWindowState.PARTY, true, false),
				new QuestsManagementWindowState(isAvailable: true, shouldHide: true, RogueLikeController.LocationId)
			});
			ManagementWindow.ShowWindow(state);
		}
		else
		{
			ManagementWindow.HideWindow();
		}
	}

	public void OnPressExitToWorldMapButton()
	{
		ChurchController.ExitToWorldMap();
	}

	public void OnPressSwitchStateLeftButton()
	{
		ChurchController.ChangeState(EChurchState.LEFT, force: false);
	}

	public void OnPressSwitchStateTableButton()
	{
		ChurchController.ChangeState(EChurchState.TABLE, force: false);
	}

	public void OnPressSwitchStateRightButton()
	{
		ChurchController.ChangeState(EChurchState.RIGHT, force: false);
	}

	private void OnCameraMove(bool moving, EChurchState state)
	{
		// While the camera is moving, both button layouts are hidden. Once it stops, they are
		// shown and refreshed for the state the camera reports, because the state may have changed
		// during the move.
		if (moving)
		{
			if (stateButtonsLayout != null)
			{
				stateButtonsLayout.gameObject.SetActive(false);
			}
			if (funcButtonsLayout != null)
			{
				funcButtonsLayout.gameObject.SetActive(false);
			}
			return;
		}
		if (stateButtonsLayout != null)
		{
			stateButtonsLayout.gameObject.SetActive(true);
		}
		if (funcButtonsLayout != null)
		{
			funcButtonsLayout.gameObject.SetActive(true);
		}
		SetStateButtons(state);
		SetFunctionalButtons(state);
	}

	private void SetStateButtons(EChurchState state)
	{
		// Disables only the button for the current state; for example, TABLE leaves left and right
		// pressable and the table button disabled.
		if (stateLeftButton != null)
		{
			stateLeftButton.interactable = state != EChurchState.LEFT;
		}
		if (stateTableButton != null)
		{
			stateTableButton.interactable = state != EChurchState.TABLE;
		}
		if (stateRightButton != null)
		{
			stateRightButton.interactable = state != EChurchState.RIGHT;
		}
	}

	private void SetFunctionalButtons(EChurchState state)
	{
		// Both function buttons are hidden first, then at most one is shown: characters for LEFT,
		// exit to world map for TABLE, and none for any other state such as RIGHT.
		if (funcLeftCharactersButton != null)
		{
			funcLeftCharactersButton.gameObject.SetActive(false);
		}
		if (funcTableExitToWorldMapButton != null)
		{
			funcTableExitToWorldMapButton.gameObject.SetActive(false);
		}
		switch (state)
		{
		case EChurchState.LEFT:
			if (funcLeftCharactersButton != null)
			{
				funcLeftCharactersButton.gameObject.SetActive(true);
			}
			break;
		case EChurchState.TABLE:
			if (funcTableExitToWorldMapButton != null)
			{
				funcTableExitToWorldMapButton.gameObject.SetActive(true);
			}
			break;
		}
	}

	private void OnBanterAdded(BanterInfo info)
	{
		// Without a prefab the banter gets no item, so a later removal for it finds nothing to
		// remove.
		if (banterItemPrefab == null)
		{
			logger.Error("OnBanterAdded: banterItemPrefab is null");
			return;
		}
		BanterItem banterItem = Object.Instantiate(banterItemPrefab);
		banterItem.SetupScript(banterLayout);
		banterItem.SetupBanter(info, canvas);
		banterItemList.Add(banterItem);
	}

	private void OnBanterRemoved(BanterInfo info)
	{
		for (int i = banterItemList.Count - 1; i >= 0; i--)
		{
			BanterItem banterItem = banterItemList[i];
			// Compares by reference through object, which bypasses any == overload, and the break
			// removes only the latest matching item.
			if ((object)banterItem.info == info)
			{
				banterItemList.RemoveAt(i);
				banterItem.DestroySelf();
				break;
			}
		}
	}

	private void OnNPCAdded(NPCInChurch npc)
	{
		if (npc == null)
		{
			return;
		}
		if (npcItemTemplate != null)
		{
			ChurchHUDWindowNPCItem churchHUDWindowNPCItem = Object.Instantiate(npcItemTemplate);
			churchHUDWindowNPCItem.gameObject.SetActive(true);
			churchHUDWindowNPCItem.SetupScript(npcItemLayout);
			churchHUDWindowNPCItem.SetupNPC(npc, canvas);
			npcItemsList.Add(churchHUDWindowNPCItem);
		}
	}

	private void OnNPCRemoved(NPCInChurch npc)
	{
		if (npc == null)
		{
			return;
		}
		// Unlike banter removal, this loop has no break, so every item for this NPC is removed;
		// iterating backward keeps RemoveAt from skipping entries.
		for (int i = npcItemsList.Count - 1; i >= 0; i--)
		{
			ChurchHUDWindowNPCItem churchHUDWindowNPCItem = npcItemsList[i];
			if (churchHUDWindowNPCItem != null && churchHUDWindowNPCItem.npcInChurch == npc)
			{
				npcItemsList.RemoveAt(i);
				churchHUDWindowNPCItem.DestroySelf();
			}
		}
	}

	private void FillHeads()
	{
		// Starts from an empty list, so calling this again does not duplicate heads.
		UIUtils.Clear(headItemsList);
		List<LocationEntity> allDictionaryObjects = GameDictionaries.GetAllDictionaryObjects<int, LocationEntity>();
		for (int i = 0; i < allDictionaryObjects.Count; i++)
		{
			LocationEntity locationEntity = allDictionaryObjects[i];
			if (locationEntity == null)
			{
				continue;
			}
			// Each difficulty id gives a level one above its index; for example, DifficultyIds [7,
			// 9] yields levels 1 and 2.
			for (int j = 0; j < locationEntity.DifficultyIds.Length; j++)
			{
				int locationLevel = j + 1;
				int locationDifficultyEntityId = locationEntity.DifficultyIds[j];
				LocationDifficultyEntity difficultyEntity = GameDictionaries.GetEntityById<int, LocationDifficultyEntity>(locationDifficultyEntityId);
				if (difficultyEntity == null)
				{
					continue;
				}
				// The boss is always looked up at level 1, whatever the difficulty, and only
				// SINLORD bosses get a head; a missing entity skips that difficulty.
				CharacterEntity characterEntityByBaseIdAndLevel = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(difficultyEntity.BossId, 1);
				if (characterEntityByBaseIdAndLevel == null || characterEntityByBaseIdAndLevel.SubType != ECharacterSubType.SINLORD)
				{
					continue;
				}
				ActEntity actByLocationId = GameDictionaries.GetActByLocationId(locationEntity.Id);
				if (actByLocationId != null)
				{
					// acquired holds once the gamer's current act has reached this location's act;
					// for example, currentActId 3 against act id 2 counts as acquired. completed
					// is checked for each location and level.
					bool acquired = GamerController.gamer.actsInfo.currentActId >= actByLocationId.Id;
					bool completed = GamerController.gamer.actsInfo.IsLocationCompleted(locationEntity.Id, locationLevel);
					// The template check sits inside the loop, so with no template every lookup
					// still runs but no heads are created.
					if (headItemTemplate != null)
					{
						ChurchHUDWindowHeadItem churchHUDWindowHeadItem = Object.Instantiate(headItemTemplate);
						churchHUDWindowHeadItem.gameObject.SetActive(true);
						churchHUDWindowHeadItem.SetupScript(headItemLayout);
						churchHUDWindowHeadItem.SetupHead(characterEntityByBaseIdAndLevel, acquired, completed);
						headItemsList.Add(churchHUDWindowHeadItem);
					}
				}
			}
		}
	}
}
