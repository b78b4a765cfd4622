/*
 * A singleton management window with six switchable sections: party, inventory, abilities, craft,
 * quests and bestiary. Each section has OnAwake_, OnShow_ and OnHide_ handlers, which EnableState
 * picks by state. ShowWindow stores the caller's ManagementWindowStates. OnShow then splits the
 * ordered state list into available states (button shown) and enabled states (button clickable),
 * and opens the first enabled one; the bumpers step through the enabled list. In the inventory
 * section, OnUpdate runs a press-hold-release drag whose drop target picks a MoveItem, UseItem or
 * DeleteItem overload; that overload changes the gamer and saves with a matching mask. Gamer
 * events are subscribed in OnShow and OnShow_Inventory and removed in OnHide and OnHide_Inventory,
 * so show and hide calls must stay paired.
 */
using System;
using System.Collections.Generic;
using log4net;
using UnityEngine;
using UnityEngine.UI;

public class ManagementWindow : BaseWindow
{
	#region Static

	/// <summary>
	/// _instance is filled lazily by the instance getter. The initialized flag makes that load
	/// happen at most once until DestroyWindow resets it, even if LoadAndGet returned null.
	/// </summary>
	private static ManagementWindow _instance = null;
	private static bool initialized = false;

	/// <summary>
	/// Loads the window from WindowsManager on first access, so HideWindow or ShowWindow called
	/// first will create it. Later calls return the cached _instance.
	/// </summary>
	private static ManagementWindow instance
	{
		get
		{
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<ManagementWindow>();
				initialized = true;
			}
			return _instance;
		}
	}
	public static bool IsInitialized { get { return initialized; } }
	/// <summary>
	/// Reads _instance directly instead of going through the getter, so asking whether the window
	/// is visible never loads it. It depends on _instance being set whenever initialized is true.
	/// </summary>
	public static bool IsVisible { get { return initialized && _instance.visible; } }

	#endregion

	#region ViewScripts

	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private LocalizedText titleLabel;
	[SerializeField]
	private ManagementWindowFoldButton partyButton;
	[SerializeField]
	private ManagementWindowFoldButton inventoryButton;
	[SerializeField]
	private ManagementWindowFoldButton abilitiesButton;
	[SerializeField]
	private ManagementWindowFoldButton craftButton;
	[SerializeField]
	private ManagementWindowFoldButton questsButton;
	[SerializeField]
	private ManagementWindowFoldButton bestiaryButton;
	[SerializeField]
	private RectTransform partyGroup;
	[SerializeField]
	private RectTransform inventoryGroup;
	[SerializeField]
	private RectTransform abilitiesGroup;
	[SerializeField]
	private RectTransform craftGroup;
	[SerializeField]
	private RectTransform questsGroup;
	[SerializeField]
	private RectTransform bestiaryGroup;
	/// <summary>
	/// Image that follows the cursor while selectedItem is set and shows that item's sprite;
	/// OnUpdate hides it otherwise.
	/// </summary>
	[SerializeField]
	private Image dragAndDrop;

	#endregion

	#region StateControl

	/// <summary>
	/// Starts as INVENTORY and is kept across hides, because OnHide does not reset it. OnShow
	/// therefore forces a fresh activation with immediatelly: true.
	/// </summary>
	private EManagementWindowState state = EManagementWindowState.INVENTORY;
	/// <summary>
	/// Set by ShowWindow before ShowNow. OnShow and EnableState (when enabling) call into it
	/// without a null check, so it must be assigned before the window is shown. Disabling, as
	/// DeactivateStateAll does during OnAwake, never reads it.
	/// </summary>
	private ManagementWindowStates customStates;
	/// <summary>
	/// Created in OnAwake with ShowChangesInfo as its callback, drained once per frame in OnUpdate
	/// through ExecuteIfNeed, and handed to every character item built by FillCharacters.
	/// </summary>
	private ChangesInfoQueue changesInfoQueue;
	/// <summary>
	/// The item currently being dragged. It is set only by the hold timer in OnUpdate_Inventory and
	/// cleared on left release, right click or loss of application focus.
	/// </summary>
	private InventoryItem selectedItem;
    /// <summary>
    /// Rebuilt by SetControls on every show. Both lists keep the order of
    /// Constants.UI.MANAGEMENT_WINDOW_STATES_ARRAY, which sets bumper navigation order and the
    /// initial section.
    /// </summary>
    private readonly List<EManagementWindowState> AVAILABLE_STATES = new List<EManagementWindowState>();
	private readonly List<EManagementWindowState> ENABLED_STATES = new List<EManagementWindowState>();

	#endregion

	/// <summary>
	/// Hooks each top-level fold button to its state change, hides each section's template, then
	/// deactivates every state. All groups therefore start hidden and all buttons folded before the
	/// first OnShow. This also runs every OnHide_ handler once at awake time.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();

		if (changesInfoQueue == null)
		{
			// The queue delivers ChangesInfo entries to ShowChangesInfo; 0.15f is passed through
			// to the queue as given.
			changesInfoQueue = new ChangesInfoQueue(0.15f, ShowChangesInfo);
		}

		if (partyButton != null)
		{
			partyButton.SetFoldCallback(OnPressChangeStatePartyButton);
		}
		if (inventoryButton != null)
		{
			inventoryButton.SetFoldCallback(OnPressChangeStateInventoryButton);
		}
		if (abilitiesButton != null)
		{
			abilitiesButton.SetFoldCallback(OnPressChangeStateAbilitiesButton);
		}
		if (craftButton != null)
		{
			craftButton.SetFoldCallback(OnPressChangeStateCraftButton);
		}
		if (questsButton != null)
		{
			questsButton.SetFoldCallback(OnPressChangeStateQuestsButton);
		}
		if (bestiaryButton != null)
		{
			bestiaryButton.SetFoldCallback(OnPressChangeStateBestiaryButton);
		}

		OnAwake_Party();
		OnAwake_Inventory();
		OnAwake_Abilities();
		OnAwake_Craft();
		OnAwake_Quests();
		OnAwake_Bestiary();
		DeactivateStateAll();
	}

	#region BaseWindow(Custom)

	[SerializeField]
	private ChangesInfoItem characterChangesInfoItemPrefab;

	/// <summary>
	/// Callback for changesInfoQueue. It instantiates one popup per entry, parented under this
	/// window, and passes the window canvas so the popup can place itself. Nothing happens if no
	/// prefab is assigned.
	/// </summary>
	private void ShowChangesInfo(ChangesInfo changesInfo)
	{
		if (characterChangesInfoItemPrefab != null)
		{
			ChangesInfoItem changesInfoItem = Instantiate(characterChangesInfoItemPrefab);
			changesInfoItem.SetupScript(transform);
			changesInfoItem.SetupItem(canvas, changesInfo);
		}
	}

	#endregion

	/// <summary>
	/// Per frame, in order: drain the change queue, update the drag image, run the active section's
	/// update, then handle bumper navigation.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (changesInfoQueue != null)
		{
			changesInfoQueue.ExecuteIfNeed();
		}

		if (dragAndDrop != null)
		{
			if (selectedItem != null)
			{
				dragAndDrop.gameObject.SetActive(true);
				dragAndDrop.sprite = selectedItem.sprite;
				// Converts the screen-space mouse position into the world position used by the UI
				// transform, so the dragged sprite sits under the cursor.
				dragAndDrop.transform.position = GetWorldPositionFromScreenPosition(UniversalInput.mousePosition);
			}
			else
			{
				dragAndDrop.gameObject.SetActive(false);
			}
		}

		// Only INVENTORY has per-frame logic. CRAFT and QUESTS have no case and fall through like
		// the empty ones.
		switch (state)
		{
			case EManagementWindowState.PARTY: break;
			case EManagementWindowState.INVENTORY: OnUpdate_Inventory(); break;
			case EManagementWindowState.ABILITIES: break;
			case EManagementWindowState.BESTIARY: break;
		}

        // Left bumper is checked first, so if both bumpers go down in the same frame, only the
        // left move happens.
        if (UniversalInput.GetKeyDown("Gamepad_Left_Bumper"))
        {
            OnPressChangeStateLeftButton();
        }
        else if (UniversalInput.GetKeyDown("Gamepad_Right_Bumper"))
        {
            OnPressChangeStateRightButton();
        }
	}

    /// <summary>
    /// Dropping the drag on focus loss keeps the item from staying attached to the cursor when the
    /// player returns; no move is performed.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            selectedItem = null;
        }
    }

	/// <summary>
	/// Returns silently, without loading the window, when there is no gamer or the whole party is
	/// dead. Otherwise the instance getter may load the window before customStates is assigned and
	/// ShowNow is called.
	/// </summary>
	public static void ShowWindow(ManagementWindowStates states)
	{
		if (GamerController.gamer == null)
		{
			return;
		}

		if (GamerController.gamer.partyInfo.IsPartyDead())
		{
			return;
		}

		instance.customStates = states;
		instance.ShowNow();
	}

	public static void HideWindow()
	{
		instance.HideNow();
	}

	/// <summary>
	/// initialized is cleared before instance is read. That is fine because the getter returns the
	/// existing _instance while it is non-null; _instance is nulled only after DestroyNow, so the
	/// next access performs a fresh load.
	/// </summary>
	public static void DestroyWindow()
	{
		if (initialized == true)
		{
			initialized = false;
			instance.DestroyNow();
			_instance = null;
		}
	}

	/// <summary>
	/// Added to GlobalMusicController in OnShow and removed in OnHide, so its 0.7f setting applies
	/// only while the window is shown.
	/// </summary>
	private AudioModifier audioModifier = new AudioModifier(TypeOf<ManagementWindow>.Raw, 0.7f);

	protected override void OnShow()
	{
		GlobalMusicController.AddAudioModifier(audioModifier);

		var available = new List<EManagementWindowState>();
		var enabled = new List<EManagementWindowState>();
		// A state missing from customStates, or not available, gets a hidden button. One that is
		// available but not enabled gets a visible, unclickable button and is skipped by bumpers
		// and as the initial section. Example: if PARTY is available but disabled and INVENTORY is
		// enabled, PARTY shows greyed and INVENTORY opens.
		foreach (var pair in Constants.UI.MANAGEMENT_WINDOW_STATES_ARRAY)
		{
			var stateInfo = customStates.GetStateByStateType(pair);
			if (stateInfo != null && stateInfo.available == true)
			{
				available.Add(pair);
				if (stateInfo.enabled == true)
				{
					enabled.Add(pair);
				}
			}
		}
		SetControls(available, enabled);

		// These handlers are removed in OnHide; a show without a matching hide would leave them
		// attached.
		GamerController.gamer.partyInfo.onPartyChanged += OnPartyCharactersChanged;
		GamerController.gamer.craftsInfo.onKnownCraftAdded += OnCraftKnownCraftAdded;

		if (enabled.Count > 0)
		{
			// immediatelly: true forces a deactivate and reactivate even when state already equals
			// enabled[0], so that section's OnShow_ runs again on every open.
			ChangeState(enabled[0], immediatelly: true);
		}
		else
		{
			// With nothing enabled, no section is activated and state keeps its previous value.
			logger.Error("OnShow: no any available and enabled states!");
		}

		if (closeButton != null)
		{
			// Moves the pointer onto the close button, giving cursor and gamepad users a defined
			// starting point.
			UniversalInput.SetMousePosition(closeButton.transform, canvas);
		}
	}

	/// <summary>
	/// DeactivateStateAll runs every section's hide handler, not only the active one, so each
	/// OnHide_ must cope with a section that was never shown.
	/// </summary>
	protected override void OnHide()
	{
		GlobalMusicController.RemoveAudioModifier(audioModifier);

		GamerController.gamer.partyInfo.onPartyChanged -= OnPartyCharactersChanged;
		GamerController.gamer.craftsInfo.onKnownCraftAdded -= OnCraftKnownCraftAdded;

		DeactivateStateAll();
	}

	#region Events

	/// <summary>
	/// Only the party list is rebuilt here, even when another section is active. The rebuild then
	/// goes into the hidden party group.
	/// </summary>
	private void OnPartyCharactersChanged(CharacterInfo[] characters)
	{
		OnPartyCharactersChanged_Party(characters);
	}

	private void OnCraftKnownCraftAdded(int craftId)
	{
		GlobalSoundController.PlaySound(BuiltinSettingsController.UIActionCraftRecipeUsedSoundId);
	}

	#endregion

	#region Common

	/// <summary>
	/// Linear search of the current state in ENABLED_STATES. It returns -1 when state is not
	/// enabled, for example before the first show or after the active state was disabled.
	/// </summary>
	private int GetStateIndex(EManagementWindowState value)
	{
		for (int i = 0; i < ENABLED_STATES.Count; i++)
		{
			if (ENABLED_STATES[i] == value)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Bounds-checked lookup used by the bumpers. Out of range yields false, and the INVENTORY
	/// placeholder written to result is ignored by callers.
	/// </summary>
	private bool GetStateByIndex(int idx, out EManagementWindowState result)
	{
		if (idx >= 0 && idx < ENABLED_STATES.Count)
		{
			result = ENABLED_STATES[idx];
			return true;
		}
		result = EManagementWindowState.INVENTORY;
		return false;
	}

	/// <summary>
	/// No wrap-around. Example: with enabled [PARTY, INVENTORY, CRAFT], state CRAFT gives index 2
	/// and moves to INVENTORY, while state PARTY gives index 0, and index -1 fails, so nothing
	/// changes.
	/// </summary>
	public void OnPressChangeStateLeftButton()
	{
		var index = GetStateIndex(state);
		if (index != -1)
		{
			var newState = EManagementWindowState.INVENTORY;
			if (GetStateByIndex(index - 1, out newState))
			{
				ChangeState(newState);
			}
		}
	}

	/// <summary>
	/// Mirror of the left button; pressing it on the last enabled state does nothing. The BESTIARY
	/// initial value is always overwritten by the out parameter.
	/// </summary>
	public void OnPressChangeStateRightButton()
	{
		var index = GetStateIndex(state);
		if (index != -1)
		{
			var newState = EManagementWindowState.BESTIARY;
			if (GetStateByIndex(index + 1, out newState))
			{
				ChangeState(newState);
			}
		}
	}

	/// <summary>
	/// Fold button callbacks. ChangeState ignores a press on the section that is already active.
	/// </summary>
	public void OnPressChangeStatePartyButton()
	{
		ChangeState(EManagementWindowState.PARTY);
	}

	public void OnPressChangeStateInventoryButton()
	{
		ChangeState(EManagementWindowState.INVENTORY);
	}

	public void OnPressChangeStateAbilitiesButton()
	{
		ChangeState(EManagementWindowState.ABILITIES);
	}

	public void OnPressChangeStateCraftButton()
	{
		ChangeState(EManagementWindowState.CRAFT);
	}

	public void OnPressChangeStateQuestsButton()
	{
		ChangeState(EManagementWindowState.QUESTS);
	}

	public void OnPressChangeStateBestiaryButton()
	{
		ChangeState(EManagementWindowState.BESTIARY);
	}

	/// <summary>
	/// Maps the active section to its tutorial id. An unmatched state leaves -1, and any id without
	/// a TutorialEntity is logged and the tutorial is not opened.
	/// </summary>
	public void OnPressTutorialButton()
	{
		var tutorialId = -1;
		switch (state)
		{
			case EManagementWindowState.PARTY: tutorialId = BuiltinSettingsController.UIManagementWindowPartyTutorialId; break;
			case EManagementWindowState.INVENTORY: tutorialId = BuiltinSettingsController.UIManagementWindowInventoryTutorialId; break;
			case EManagementWindowState.ABILITIES: tutorialId = BuiltinSettingsController.UIManagementWindowAbilitiesTutorialId; break;
			case EManagementWindowState.CRAFT: tutorialId = BuiltinSettingsController.UIManagementWindowCraftTutorialId; break;
			case EManagementWindowState.QUESTS: tutorialId = BuiltinSettingsController.UIManagementWindowQuestsTutorialId; break;
			case EManagementWindowState.BESTIARY: tutorialId = BuiltinSettingsController.UIManagementWindowBestiaryTutorialId; break;
		}

		var entity = GameDictionaries.GetEntityById<int, TutorialEntity>(tutorialId);
		if (entity == null)
		{
			logger.Error("OnPressTutorialButton: " + TypeOf<TutorialEntity>.Name + " is null with id=" + tutorialId);
			return;
		}

		TutorialWindow.ShowWindow(entity);
	}

	/// <summary>
	/// On the world map, the window closes only once the camera is observing: if it is not yet, it
	/// hides only when FlyObserve returns true, and otherwise stays open. Outside the world map it
	/// always hides.
	/// </summary>
	public void OnPressCloseButton()
	{
		if (GlobalSequenceController.GetCurrentState().id == EGlobalStateType.WORLD_MAP)
		{
			if (WorldMapCamera.state != EWorldMapCameraState.OBSERVE)
			{
				if (WorldMapCamera.FlyObserve())
				{
					HideWindow();
				}
			}
			else
			{
				HideWindow();
			}
		}
		else
		{
			HideWindow();
		}
	}

	/// <summary>
	/// Maps each state to its button, content group, title locale key and show/hide handlers. A
	/// state with no case is ignored.
	/// </summary>
	private void EnableState(EManagementWindowState state, bool value)
	{
		switch (state)
		{
		case EManagementWindowState.PARTY:
			EnableState(state, partyButton, partyGroup, "UI/ManagementWindow/Party/Title", OnShow_Party, OnHide_Party, value);
			break;
		case EManagementWindowState.INVENTORY:
			EnableState(state, inventoryButton, inventoryGroup, "UI/ManagementWindow/Inventory/Title", OnShow_Inventory, OnHide_Inventory, value);
			break;
		case EManagementWindowState.ABILITIES:
			EnableState(state, abilitiesButton, abilitiesGroup, "UI/ManagementWindow/Abilities/Title", OnShow_Abilities, OnHide_Abilities, value);
			break;
		case EManagementWindowState.CRAFT:
			EnableState(state, craftButton, craftGroup, "UI/ManagementWindow/Craft/Title", OnShow_Craft, OnHide_Craft, value);
			break;
		case EManagementWindowState.QUESTS:
			EnableState(state, questsButton, questsGroup, "UI/ManagementWindow/Quests/Title", OnShow_Quests, OnHide_Quests, value);
			break;
		case EManagementWindowState.BESTIARY:
			EnableState(state, bestiaryButton, bestiaryGroup, "UI/ManagementWindow/Bestiary/Title", OnShow_Bestiary, OnHide_Bestiary, value);
			break;
		}
	}

	/// <summary>
	/// Enabling unfolds the button, shows the group, sets the title and calls onShow with that
	/// state's entry from customStates. That entry may be null when the state is absent, which
	/// OnShow_Craft and FillQuests handle by falling back. Disabling folds, hides and calls onHide.
	/// </summary>
	private void EnableState(EManagementWindowState state, ManagementWindowFoldButton button, RectTransform group, string titleLocaleKey, System.Action<IManagementWindowState> onShow, System.Action onHide, bool value)
	{
		if (button != null)
		{
			button.Unfold(value);
		}
		if (group != null)
		{
			group.gameObject.SetActive(value);
		}

		if (value == true)
		{
			if (titleLabel != null)
			{
				titleLabel.LocaleKey = titleLocaleKey;
			}
			var stateInfo = customStates.GetStateByStateType(state);
			if (onShow != null)
			{
				onShow(stateInfo);
			}
		}
		else
		{
			if (onHide != null)
			{
				onHide();
			}
		}
	}

	private void ActivateState(EManagementWindowState state)
	{
		EnableState(state, true);
	}

	private void DeactivateState(EManagementWindowState state)
	{
		EnableState(state, false);
	}

	private void DeactivateStateAll()
	{
		foreach (var value in Constants.UI.MANAGEMENT_WINDOW_STATES_ARRAY)
		{
			DeactivateState(value);
		}
	}

	/// <summary>
	/// The old state is deactivated before state is reassigned, so the old section's OnHide_ runs
	/// before the new section's OnShow_.
	/// </summary>
	private void ChangeState(EManagementWindowState newState, bool immediatelly = false)
	{
		if (state != newState || immediatelly == true)
		{
			DeactivateState(state);
			state = newState;
			ActivateState(state);
		}
	}

	/// <summary>
	/// Copies the lists so later calls to OnShow do not share them. Available controls whether each
	/// button's GameObject is active; enabled controls whether it is interactable.
	/// </summary>
	private void SetControls(List<EManagementWindowState> available, List<EManagementWindowState> enabled)
	{
		AVAILABLE_STATES.Clear();
		AVAILABLE_STATES.AddRange(available);
		ENABLED_STATES.Clear();
		ENABLED_STATES.AddRange(enabled);

		if (partyButton != null)
		{
			partyButton.gameObject.SetActive(AVAILABLE_STATES.Contains(EManagementWindowState.PARTY));
			partyButton.interactable = ENABLED_STATES.Contains(EManagementWindowState.PARTY);
		}
		if (inventoryButton != null)
		{
			inventoryButton.gameObject.SetActive(AVAILABLE_STATES.Contains(EManagementWindowState.INVENTORY));
			inventoryButton.interactable = ENABLED_STATES.Contains(EManagementWindowState.INVENTORY);
		}
		if (abilitiesButton != null)
		{
			abilitiesButton.gameObject.SetActive(AVAILABLE_STATES.Contains(EManagementWindowState.ABILITIES));
			abilitiesButton.interactable = ENABLED_STATES.Contains(EManagementWindowState.ABILITIES);
		}
		if (craftButton != null)
		{
			craftButton.gameObject.SetActive(AVAILABLE_STATES.Contains(EManagementWindowState.CRAFT));
			craftButton.interactable = ENABLED_STATES.Contains(EManagementWindowState.CRAFT);
		}
		if (questsButton != null)
		{
			questsButton.gameObject.SetActive(AVAILABLE_STATES.Contains(EManagementWindowState.QUESTS));
			questsButton.interactable = ENABLED_STATES.Contains(EManagementWindowState.QUESTS);
		}
		if (bestiaryButton != null)
		{
			bestiaryButton.gameObject.SetActive(AVAILABLE_STATES.Contains(EManagementWindowState.BESTIARY));
			bestiaryButton.interactable = ENABLED_STATES.Contains(EManagementWindowState.BESTIARY);
		}
	}

	#endregion

	#region Abilities

	[SerializeField]
	private ManagementWindowAbilitiesItemInfoPanel abilitiesItemInfoPanel;
	[SerializeField]
	private ManagementWindowAbilitiesCharacterItem abilitiesCharacterItemTemplate;
	[SerializeField]
	private RectTransform abilitiesCharacterGroup;

	private readonly List<ManagementWindowAbilitiesCharacterItem> abilitiesCharacterItems = new List<ManagementWindowAbilitiesCharacterItem>();

	/// <summary>
	/// The template stays inactive so it never shows as a list entry; FillCharacters activates each
	/// clone.
	/// </summary>
	private void OnAwake_Abilities()
	{
		if (abilitiesCharacterItemTemplate != null)
		{
			abilitiesCharacterItemTemplate.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds the character list from the current party. When the info panel exists and the party
	/// is not empty, it selects the first character and shows that character's abilities.
	/// </summary>
	private void OnShow_Abilities(IManagementWindowState state)
	{
		RefillAbilitiesCharacters(GamerController.gamer.partyInfo.party);
		if (abilitiesItemInfoPanel != null && abilitiesCharacterItems.Count > 0)
		{
			var abilitiesCharacterItem = abilitiesCharacterItems[0];
			abilitiesCharacterItem.Select();
			abilitiesItemInfoPanel.Show(abilitiesCharacterItem.characterInfo);
		}
	}

	/// <summary>
	/// Clears old clones before filling, so repeated shows do not stack entries.
	/// </summary>
	private void RefillAbilitiesCharacters(CharacterInfo[] characterInfos)
	{
		UIUtils.Clear(abilitiesCharacterItems);

        FillCharacters<ManagementWindowAbilitiesCharacterItem>(characterInfos, changesInfoQueue, abilitiesCharacterGroup, abilitiesCharacterItemTemplate, abilitiesCharacterItems, OnClickAbilitiesCharacterInfo);
	}

	private void OnHide_Abilities()
	{
		if (abilitiesItemInfoPanel != null)
		{
			abilitiesItemInfoPanel.Hide();
		}

		UIUtils.Clear(abilitiesCharacterItems);
	}

    /// <summary>
    /// Selects the clicked entry and points the info panel at that entry's character.
    /// </summary>
    private void OnClickAbilitiesCharacterInfo(AbstractManagementWindowCharacterItem button)
    {
        button.Select();
        abilitiesItemInfoPanel.Show(button.characterInfo);
    }

    #endregion

    #region Bestiary

    [SerializeField]
    private ManagementWindowFoldButton bestiaryTypeHeroesButton;
    [SerializeField]
    private ManagementWindowFoldButton bestiaryTypeMonsterButton;
    [SerializeField]
    private ManagementWindowFoldButton bestiaryTypeBossButton;
	[SerializeField]
    private ManagementWindowFoldButton bestiaryTypeSinlordButton;
    [SerializeField]
    private ManagementWindowBestiaryItemListPanel bestiaryItemsListPanel;

    /// <summary>
    /// Every ECharacterSubType value. DeactivateBestiaryTypeAll folds each button through it, and a
    /// value with no case in EnableBestiaryType only repoints the list panel.
    /// </summary>
    private static readonly ECharacterSubType[] AVAILABLE_BESTIARY_TYPES = (ECharacterSubType[])Enum.GetValues(TypeOf<ECharacterSubType>.Raw);
    /// <summary>
    /// Filled in OnAwake_Bestiary with one entry per assigned type button.
    /// </summary>
    private readonly Dictionary<ECharacterSubType, ManagementWindowFoldButton> bestiaryTypeButtons = new Dictionary<ECharacterSubType, ManagementWindowFoldButton>();

    private void OnAwake_Bestiary()
    {
        if (bestiaryTypeHeroesButton != null)
        {
            bestiaryTypeHeroesButton.SetFoldCallback(OnPressBestiaryTypeHeroButton);
            bestiaryTypeButtons.Add(ECharacterSubType.HERO, bestiaryTypeHeroesButton);
        }
        if (bestiaryTypeMonsterButton != null)
        {
            bestiaryTypeMonsterButton.SetFoldCallback(OnPressBestiaryTypeMonsterButton);
            bestiaryTypeButtons.Add(ECharacterSubType.MONSTER, bestiaryTypeMonsterButton);
        }
        if (bestiaryTypeBossButton != null)
        {
            bestiaryTypeBossButton.SetFoldCallback(OnPressBestiaryTypeBossButton);
            bestiaryTypeButtons.Add(ECharacterSubType.BOSS, bestiaryTypeBossButton);
        }
		if (bestiaryTypeSinlordButton != null)
		{
			bestiaryTypeSinlordButton.SetFoldCallback(OnPressBestiaryTypeSinlordButton);
			bestiaryTypeButtons.Add(ECharacterSubType.SINLORD, bestiaryTypeSinlordButton);
		}
    }

    /// <summary>
    /// The bestiary always reopens on the HERO type, whatever was picked last time.
    /// </summary>
    private void OnShow_Bestiary(IManagementWindowState state)
    {
        ChangeBestiaryType(ECharacterSubType.HERO);
    }

    private void OnHide_Bestiary()
    {

    }

    private void OnPressBestiaryTypeHeroButton()
    {
        ChangeBestiaryType(ECharacterSubType.HERO);
    }

    private void OnPressBestiaryTypeMonsterButton()
    {
        ChangeBestiaryType(ECharacterSubType.MONSTER);
    }

    private void OnPressBestiaryTypeBossButton()
    {
        ChangeBestiaryType(ECharacterSubType.BOSS);
    }

	private void OnPressBestiaryTypeSinlordButton()
	{
		ChangeBestiaryType(ECharacterSubType.SINLORD);
	}

	private void ActivateBestiaryType(ECharacterSubType state)
	{
		EnableBestiaryType(state, true);
	}

	private void DeactivateBestiaryType(ECharacterSubType state)
	{
		EnableBestiaryType(state, false);
	}

	private void DeactivateBestiaryTypeAll()
	{
        foreach (var value in AVAILABLE_BESTIARY_TYPES)
		{
			DeactivateBestiaryType(value);
		}
	}

	/// <summary>
	/// Order matters. EnableBestiaryType repoints the list panel on every call, including
	/// deactivations, so deactivating all types first and activating the chosen one last leaves the
	/// panel showing the chosen type.
	/// </summary>
	private void ChangeBestiaryType(ECharacterSubType bestiaryType, bool immediatelly = false)
	{
		DeactivateBestiaryTypeAll();
		ActivateBestiaryType(bestiaryType);
	}

    /// <summary>
    /// The panel call sits outside the switch and ignores value, so each enable or disable call
    /// changes what the panel lists; the last call wins.
    /// </summary>
    private void EnableBestiaryType(ECharacterSubType bestiaryType, bool value)
    {
        switch (bestiaryType)
        {
            case ECharacterSubType.HERO:
                EnableBestiaryType(bestiaryTypeHeroesButton, value);
                break;
            case ECharacterSubType.MONSTER:
                EnableBestiaryType(bestiaryTypeMonsterButton, value);
                break;
            case ECharacterSubType.BOSS:
                EnableBestiaryType(bestiaryTypeBossButton, value);
                break;
			case ECharacterSubType.SINLORD:
				EnableBestiaryType(bestiaryTypeSinlordButton, value);
				break;
        }

		if (bestiaryItemsListPanel != null)
        {
            bestiaryItemsListPanel.ShowByCharacterSubType(bestiaryType);
        }
    }

    private void EnableBestiaryType(ManagementWindowFoldButton button, bool value)
    {
        if (button != null)
        {
            button.Unfold(value);
        }
    }

    #endregion
    #region Craft

    [SerializeField]
    private ManagementWindowFoldButton craftTypePotionButton;
    [SerializeField]
    private ManagementWindowFoldButton craftTypeWeaponButton;
    [SerializeField]
    private ManagementWindowFoldButton craftTypeArmorButton;
    [SerializeField]
    private ManagementWindowFoldButton craftTypeAccessoriesButton;
	[SerializeField]
	private ManagementWindowFoldButton craftTypeSupplyButton;
    [SerializeField]
    private ManagementWindowCraftItemListPanel craftItemsListPanel;

    /// <summary>
    /// Every ECraftType value, used to fold all craft type buttons before one is unfolded.
    /// </summary>
    private static readonly ECraftType[] AVAILABLE_CRAFT_TYPES = (ECraftType[])Enum.GetValues(TypeOf<ECraftType>.Raw);
    /// <summary>
    /// Filled in OnAwake_Craft with one entry per assigned craft type button.
    /// </summary>
    private readonly Dictionary<ECraftType, ManagementWindowFoldButton> craftTypeButtons = new Dictionary<ECraftType, ManagementWindowFoldButton>();

    private void OnAwake_Craft()
    {
        if (craftTypePotionButton != null)
        {
            craftTypePotionButton.SetFoldCallback(OnPressCraftTypePotionButton);
            craftTypeButtons.Add(ECraftType.POTIONS, craftTypePotionButton);
        }
        if (craftTypeWeaponButton != null)
        {
            craftTypeWeaponButton.SetFoldCallback(OnPressCraftTypeWeaponButton);
            craftTypeButtons.Add(ECraftType.WEAPONS, craftTypeWeaponButton);
        }
        if (craftTypeArmorButton != null)
        {
            craftTypeArmorButton.SetFoldCallback(OnPressCraftTypeArmorButton);
            craftTypeButtons.Add(ECraftType.ARMOR, craftTypeArmorButton);
        }

        if (craftTypeAccessoriesButton != null)
        {
            craftTypeAccessoriesButton.SetFoldCallback(OnPressCraftTypeAccessoriesButton);
            craftTypeButtons.Add(ECraftType.ACCESSORIES, craftTypeAccessoriesButton);
		}

		if (craftTypeSupplyButton != null)
		{
			craftTypeSupplyButton.SetFoldCallback(OnPressCraftTypeSupplyButton);
			craftTypeButtons.Add(ECraftType.SUPPLIES, craftTypeSupplyButton);
		}
    }

    /// <summary>
    /// A CraftManagementWindowState supplies its own entity list and recipe requirement; any other
    /// state info, including null, falls back to the default craft entities.
    /// </summary>
    private void OnShow_Craft(IManagementWindowState state)
    {
        var craftState = (state as CraftManagementWindowState);
        if (craftState != null)
        {
            if (craftItemsListPanel != null)
            {
                craftItemsListPanel.FillCraftEntitiesByType(craftState.entities, craftState.checkRecipeRequired);
            }
        }
        else
        {
            var entities = GameDictionaries.GetDefaultCraftEntities();
            if (craftItemsListPanel != null)
            {
                craftItemsListPanel.FillCraftEntitiesByType(entities);
            }
        }

        // Types are collected in Constants.Characters.CRAFT_TYPES_ARRAY order, keeping only those
        // with entities. If the list panel is missing, the list stays empty, every type button
        // becomes unclickable and the error below is logged.
        var craftTypes = new List<ECraftType>();
        if (craftItemsListPanel != null)
        {
            for (int i = 0; i < Constants.Characters.CRAFT_TYPES_ARRAY.Length; i++)
            {
                var craftType = Constants.Characters.CRAFT_TYPES_ARRAY[i];
                var result = craftItemsListPanel.HasCraftEntitiesByCraftType(craftType);
                if (result == true)
                {
                    craftTypes.Add(craftType);
                }
            }
        }

        if (craftTypePotionButton != null)
        {
            craftTypePotionButton.interactable = craftTypes.Contains(ECraftType.POTIONS);
        }
        if (craftTypeWeaponButton != null)
        {
            craftTypeWeaponButton.interactable = craftTypes.Contains(ECraftType.WEAPONS);
        }
        if (craftTypeArmorButton != null)
        {
            craftTypeArmorButton.interactable = craftTypes.Contains(ECraftType.ARMOR);
        }
        if (craftTypeAccessoriesButton != null)
        {
            craftTypeAccessoriesButton.interactable = craftTypes.Contains(ECraftType.ACCESSORIES);
		}

		if (craftTypeSupplyButton != null)
		{
			craftTypeSupplyButton.interactable = craftTypes.Contains(ECraftType.SUPPLIES);
		}

		// Opens the first type that has entities. Example: if only WEAPONS and ARMOR have entries,
		// the potion, accessory and supply buttons are disabled, and whichever of the two comes
		// first in the array is opened.
		if (craftTypes.Count > 0)
        {
            ChangeCraftType(craftTypes[0]);
        }
        else
        {
            logger.Error("OnShow_Craft: no available craft types!");
        }
    }

    private void OnHide_Craft()
    {

    }

    private void OnPressCraftTypePotionButton()
    {
        ChangeCraftType(ECraftType.POTIONS);
    }

    private void OnPressCraftTypeWeaponButton()
    {
        ChangeCraftType(ECraftType.WEAPONS);
    }

    private void OnPressCraftTypeArmorButton()
    {
        ChangeCraftType(ECraftType.ARMOR);
    }

    private void OnPressCraftTypeAccessoriesButton()
    {
        ChangeCraftType(ECraftType.ACCESSORIES);
	}

	private void OnPressCraftTypeSupplyButton()
	{
		ChangeCraftType(ECraftType.SUPPLIES);
	}

	private void ActivateCraftType(ECraftType state)
	{
		EnableCraftType(state, true);
	}

	private void DeactivateCraftType(ECraftType state)
	{
		EnableCraftType(state, false);
	}

	private void DeactivateCraftTypeAll()
	{
		foreach (var value in AVAILABLE_CRAFT_TYPES)
		{
			DeactivateCraftType(value);
		}
	}

	/// <summary>
	/// Same last-call-wins order as ChangeBestiaryType: fold everything, then unfold the chosen
	/// type so the panel ends on it.
	/// </summary>
	private void ChangeCraftType(ECraftType craftType, bool immediatelly = false)
	{
		DeactivateCraftTypeAll();
		ActivateCraftType(craftType);
	}

    /// <summary>
    /// As with the bestiary, the list panel is repointed on every call regardless of value.
    /// </summary>
    private void EnableCraftType(ECraftType craftType, bool value)
    {
        switch (craftType)
        {
            case ECraftType.POTIONS:
                EnableCraftType(craftTypePotionButton, value);
                break;
            case ECraftType.WEAPONS:
                EnableCraftType(craftTypeWeaponButton, value);
                break;
            case ECraftType.ARMOR:
                EnableCraftType(craftTypeArmorButton, value);
                break;
            case ECraftType.ACCESSORIES:
                EnableCraftType(craftTypeAccessoriesButton, value);
				break;
			case ECraftType.SUPPLIES:
				EnableCraftType(craftTypeSupplyButton, value);
				break;
        }

        if (craftItemsListPanel != null)
        {
            craftItemsListPanel.ShowByCraftType(craftType);
        }
    }

    private void EnableCraftType(ManagementWindowFoldButton button, bool value)
    {
        if (button != null)
        {
            button.Unfold(value);
        }
    }

	#endregion

	#region Inventory

	/// <summary>
	/// Shared template for backpack and cargo slots. It stays inactive, and each clone is
	/// activated.
	/// </summary>
	[SerializeField]
	private ManagementWindowInventoryItem itemTemplate;
	[SerializeField]
	private RectTransform invInventoryGroup;
	[SerializeField]
	private RectTransform invCargoGroup;
	[SerializeField]
	private PageScroll invCargoScroll;
	[SerializeField]
	private ManagementWindowInventoryCharacterItem invCharacterItemTemplate;
	[SerializeField]
	private RectTransform invCharacterGroup;

	/// <summary>
	/// The backpack and cargo lists are not cleared on hide; the next OnShow_Inventory or cargo
	/// page change clears them before rebuilding.
	/// </summary>
	private readonly List<ManagementWindowInventoryCharacterItem> invCharacterItems = new List<ManagementWindowInventoryCharacterItem>();
	private readonly List<ManagementWindowInventoryItem> invBackpackItems = new List<ManagementWindowInventoryItem>();
	private readonly List<ManagementWindowInventoryItem> invCargoItems = new List<ManagementWindowInventoryItem>();

	private void OnAwake_Inventory()
	{
		if (invCharacterItemTemplate != null)
		{
			invCharacterItemTemplate.gameObject.SetActive(false);
		}
		if (itemTemplate != null)
		{
			itemTemplate.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Subscribes to item changes, then builds one slot per backpack entry, where the slot index
	/// equals the backpack index so OnItemChanged can address it directly.
	/// </summary>
	private void OnShow_Inventory(IManagementWindowState state)
	{
		GamerController.gamer.inventoryInfo.onItemChanged += OnItemChanged;

		UIUtils.Clear(invBackpackItems);
		var items = GamerController.gamer.inventoryInfo.backpack;
		for (byte i = 0; i < items.Length; i++)
		{
			var item = Instantiate(itemTemplate);
			item.gameObject.SetActive(true);
			item.SetupScript(invInventoryGroup);
			item.SetupSlot(i, EInventoryLocation.BACKPACK);
			item.SetupItem(items[i]);
			invBackpackItems.Add(item);
		}
		
		// The current cargo page is built directly before the page event is subscribed, so the
		// first page is built exactly once per show.
		if (invCargoScroll != null)
		{
			invCargoScroll.SetupScript(0, 10);
			OnInventoryCargoPageChanged(invCargoScroll.CurrentPageIndex);
			invCargoScroll.onPageIndexChanged += OnInventoryCargoPageChanged;
		}

        // Selects the first character so the equipment area starts with someone shown, when the
        // party is not empty.
        RefillInventoryCharacters(GamerController.gamer.partyInfo.party);
		if (invCharacterItems.Count > 0)
		{
			var invCharacterItem = invCharacterItems[0];
			invCharacterItem.Select();
		}
	}

	/// <summary>
	/// Undoes the subscriptions made in OnShow_Inventory. The page handler must be removed here,
	/// because OnShow_Inventory adds it again on every show.
	/// </summary>
	private void OnHide_Inventory()
	{
        if (invCargoScroll != null)
        {
            invCargoScroll.onPageIndexChanged -= OnInventoryCargoPageChanged;
        }

        UIUtils.Clear(invCharacterItems);
		GamerController.gamer.inventoryInfo.onItemChanged -= OnItemChanged;
	}

	private void RefillInventoryCharacters(CharacterInfo[] characterInfos)
	{
		UIUtils.Clear(invCharacterItems);
        FillCharacters<ManagementWindowInventoryCharacterItem>(characterInfos, changesInfoQueue, invCharacterGroup, invCharacterItemTemplate, invCharacterItems, OnClickInventoryCharacterInfo);
	}

    private void OnClickInventoryCharacterInfo(AbstractManagementWindowCharacterItem button)
    {
        button.Select();
    }

	/// <summary>
	/// Drag needs a hold. GetKeyDown over a non-empty item arms prepareItem, and each later held
	/// frame over that same item adds Time.deltaTime. Once the total passes 0.1 s, the item becomes
	/// selectedItem; at 60 fps that takes about six or seven held frames. Moving off the item while
	/// holding cancels it. A quick click never sets selectedItem.
	/// </summary>
	private void OnUpdate_Inventory()
	{
		if (UniversalInput.GetKey("Mouse_Left_Button"))
		{
			if (prepareItem != null)
			{
                var item = UniversalInput.GetMouseOver<InventoryItem>();
				if (item != null && item == prepareItem)
				{
					prepareItemTime += Time.deltaTime;
				}
				else
				{
					prepareItemTime = 0;
					prepareItem = null;
				}
			}

			// Promotion clears prepareItem and its timer, so the hold is counted once per press.
			if (prepareItem != null && prepareItemTime > 0.1f)
			{
				selectedItem = prepareItem;
				prepareItem = null;
				prepareItemTime = 0;
			}
		}

		if (UniversalInput.GetKeyDown("Mouse_Left_Button"))
		{
            var item = UniversalInput.GetMouseOver<InventoryItem>();
			if (item != null && item.isEmpty == false)
			{
				prepareItem = item;
				prepareItemTime = 0;
			}
			else
			{
				prepareItem = null;
				prepareItemTime = 0;
			}
		}

		// Drop table: slot onto slot moves or swaps, slot onto fitting dresses a character,
		// fitting onto slot pulls the item off, fitting onto fitting swaps between characters, and
		// slot onto a character entry uses the item on that character. Other pairs do nothing, and
		// selectedItem is cleared on every release.
		if (UniversalInput.GetKeyUp("Mouse_Left_Button"))
		{
			if (selectedItem != null)
			{
                var hitAbstractUIItem = UniversalInput.GetMouseOver<AbstractUIItem>();
                if (hitAbstractUIItem != null)
                {
                    if (hitAbstractUIItem is ManagementWindowInventoryItem)
                    {
                        var hitManagementWindowInventoryItem = (hitAbstractUIItem as ManagementWindowInventoryItem);
                        if (selectedItem is ManagementWindowInventoryItem)
                        {
                            var selectedManagementWindowInventoryItem = (selectedItem as ManagementWindowInventoryItem);
                            MoveItem(selectedManagementWindowInventoryItem, hitManagementWindowInventoryItem);
                        }
                        else
						if (selectedItem is ManagementWindowInventoryFittingItem)
						{
							var selectedManagementWindowInventoryFittingItem = (selectedItem as ManagementWindowInventoryFittingItem);
							MoveItem(selectedManagementWindowInventoryFittingItem, hitManagementWindowInventoryItem);
						}
                    }
                    else
                    if (hitAbstractUIItem is ManagementWindowInventoryFittingItem)
                    {
                        var hitManagementWindowInventoryFittingItem = (hitAbstractUIItem as ManagementWindowInventoryFittingItem);
                        if (selectedItem is ManagementWindowInventoryItem)
                        {
                            var selectedManagementWindowInventoryItem = (selectedItem as ManagementWindowInventoryItem);
                            MoveItem(selectedManagementWindowInventoryItem, hitManagementWindowInventoryFittingItem);
                        }
                        else
						if (selectedItem is ManagementWindowInventoryFittingItem)
						{
							var selectedManagementWindowInventoryFittingItem = (selectedItem as ManagementWindowInventoryFittingItem);
							MoveItem(selectedManagementWindowInventoryFittingItem, hitManagementWindowInventoryFittingItem);
						}
                    }
                    else
					if (hitAbstractUIItem is ManagementWindowInventoryCharacterItem)
					{
						var hitManagementWindowInventoryCharacterItem = (hitAbstractUIItem as ManagementWindowInventoryCharacterItem);
						if (selectedItem is ManagementWindowInventoryItem)
                        {
                            var selectedManagementWindowInventoryItem = (selectedItem as ManagementWindowInventoryItem);
                            UseItem(selectedManagementWindowInventoryItem, hitManagementWindowInventoryCharacterItem);
                        }
					}
				}
			}
			selectedItem = null;
		}

		// Right click cancels an active drag. Without one, it unequips a fitting item under the
		// cursor or uses a backpack or cargo item with no target; fitting items are tested first.
		if (UniversalInput.GetKeyDown("Mouse_Right_Button"))
		{
			if (selectedItem != null)
			{
				selectedItem = null;
			}
			else
			{
				var hitItem = UniversalInput.GetMouseOver<InventoryItem>();
				if (hitItem is ManagementWindowInventoryFittingItem)
				{
					var hitManagementWindowInventoryFittingItem = (hitItem as ManagementWindowInventoryFittingItem);
					DeleteItem(hitManagementWindowInventoryFittingItem);
				}
				else
					if (hitItem is ManagementWindowInventoryItem)
				{
					var hitManagementWindowInventoryItem = (hitItem as ManagementWindowInventoryItem);
					UseItem(hitManagementWindowInventoryItem);
				}
			}
		}
	}

	/// <summary>
	/// Dropping onto the same slot and location is a no-op. Only BACKPACK and CARGO pairs reach
	/// ReplaceItem, so any other location leaves result false and nothing is saved.
	/// </summary>
	private void MoveItem(ManagementWindowInventoryItem src, ManagementWindowInventoryItem dest)
	{
		if (src.slotId != dest.slotId || src.location != dest.location)
		{
			var result = false;
			switch (src.location)
			{
				case EInventoryLocation.BACKPACK:
					switch (dest.location)
					{
						case EInventoryLocation.BACKPACK:
						case EInventoryLocation.CARGO:
							result = GamerController.gamer.inventoryInfo.ReplaceItem(src.slotId, src.location, dest.slotId, dest.location);
							break;
					}
					break;
				case EInventoryLocation.CARGO:
					switch (dest.location)
					{
						case EInventoryLocation.BACKPACK:
						case EInventoryLocation.CARGO:
							result = GamerController.gamer.inventoryInfo.ReplaceItem(src.slotId, src.location, dest.slotId, dest.location);
							break;
					}
					break;
			}

			if (result == true)
			{
				GamerController.gamer.Save(ELoadInfoMask.INVENTORY);
			}
		}
	}

	/// <summary>
	/// Dressing up changes both inventory and party, so both parts are saved on success.
	/// </summary>
	private void MoveItem(ManagementWindowInventoryItem src, ManagementWindowInventoryFittingItem dest)
	{
		var result = GamerController.gamer.ItemDressUp(dest.characterInfo, src.slotId, src.location, dest.slotId);
		if (result == true)
		{
			GamerController.gamer.Save(ELoadInfoMask.INVENTORY | ELoadInfoMask.PARTY);
		}
	}

	/// <summary>
	/// The item goes back to the chosen inventory slot, so both inventory and party are saved.
	/// </summary>
	private void MoveItem(ManagementWindowInventoryFittingItem src, ManagementWindowInventoryItem dest)
	{
		var result = GamerController.gamer.ItemPullOff(src.characterInfo, src.slotId, dest.slotId, dest.location);
		if (result == true)
		{
			GamerController.gamer.Save(ELoadInfoMask.INVENTORY | ELoadInfoMask.PARTY);
		}
	}

	/// <summary>
	/// Only party equipment moves between characters, so only PARTY is saved.
	/// </summary>
	private void MoveItem(ManagementWindowInventoryFittingItem src, ManagementWindowInventoryFittingItem dest)
	{
		var result = GamerController.gamer.ItemReplace(src.characterInfo, src.slotId, dest.characterInfo, dest.slotId);
        if (result == true)
		{
			GamerController.gamer.Save(ELoadInfoMask.PARTY);
		}
	}

	/// <summary>
	/// Unequips without a destination slot, leaving placement to ItemPullOff; both parts are saved
	/// on success.
	/// </summary>
	private void DeleteItem(ManagementWindowInventoryFittingItem src)
	{
		var result = GamerController.gamer.ItemPullOff(src.characterInfo, src.slotId);
		if (result == true)
		{
			GamerController.gamer.Save(ELoadInfoMask.INVENTORY | ELoadInfoMask.PARTY);
		}
	}

	/// <summary>
	/// UseItem returns the mask of data it changed; NONE means nothing was used and nothing is
	/// saved.
	/// </summary>
	private void UseItem(ManagementWindowInventoryItem src)
	{
		var result = GamerController.gamer.UseItem(src.slotId, src.location);
		if (result != ELoadInfoMask.NONE)
		{
			GamerController.gamer.Save(result);
		}
	}

	/// <summary>
	/// Same as the untargeted overload, but passes the target character's baseId to UseItem.
	/// </summary>
	private void UseItem(ManagementWindowInventoryItem src, ManagementWindowInventoryCharacterItem dest)
	{
		var result = GamerController.gamer.UseItem(src.slotId, src.location, dest.characterInfo.baseId);
		if (result != ELoadInfoMask.NONE)
		{
			GamerController.gamer.Save(result);
		}
	}

	/// <summary>
	/// Backpack slot ids index invBackpackItems directly. Cargo uses 25 slots per page: slot 57 is
	/// on page 57 / 25 = 2 at position 57 % 25 = 7, and it is refreshed only if page 2 is shown.
	/// Other pages are rebuilt when selected.
	/// </summary>
	private void OnItemChanged(int slotId, EInventoryLocation location)
	{
		var itemInfo = GamerController.gamer.inventoryInfo.GetItemBySlot(slotId, location);
		switch (location)
		{
			case EInventoryLocation.BACKPACK:
				if (slotId < invBackpackItems.Count)
				{
					var invBackpackItem = invBackpackItems[slotId];
					invBackpackItem.SetupItem(itemInfo);
				}
				break;
			case EInventoryLocation.CARGO:
				var curPageIndex = invCargoScroll != null ? invCargoScroll.CurrentPageIndex : 0;
				if ((slotId / 25) == curPageIndex)
				{
					var slotIdOnPage = slotId % 25;
					if (slotIdOnPage < invCargoItems.Count)
					{
						invCargoItems[slotIdOnPage].SetupItem(itemInfo);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Rebuilds the 25 slots of the given page with global slot ids. Example: page 1 with 30 cargo
	/// items creates slots 25 to 49, where 25 to 29 hold items and 30 to 49 are empty. Those ids
	/// are what MoveItem and OnItemChanged use.
	/// </summary>
	private void OnInventoryCargoPageChanged(int curPageIndex)
	{
		UIUtils.Clear(invCargoItems);
		var items = GamerController.gamer.inventoryInfo.cargo;
		for (int i = curPageIndex * 25; i < curPageIndex * 25 + 25; i++)
		{
			var item = Instantiate(itemTemplate);
			item.gameObject.SetActive(true);
			item.SetupScript(invCargoGroup);
			item.SetupSlot(i, EInventoryLocation.CARGO);
			if (i < items.Count)
			{
				item.SetupItem(items[i]);
			}
			else
			{
				item.SetupItem(null);
			}
			invCargoItems.Add(item);
		}
	}

	/// <summary>
	/// Press candidate and its hold time, reset by every press and consumed by OnUpdate_Inventory.
	/// </summary>
	private InventoryItem prepareItem;
	private float prepareItemTime = 0.0f;

	#endregion

	#region Party

	[SerializeField]
	private ManagementWindowPartyCharacterItem partyCharacterItemTemplate;
	[SerializeField]
	private RectTransform partyCharacterGroup;

	private readonly List<ManagementWindowPartyCharacterItem> partyCharacterItems = new List<ManagementWindowPartyCharacterItem>();

	/// <summary>
	/// Hides the template so only activated clones appear in the party list.
	/// </summary>
	private void OnAwake_Party()
	{
		if (partyCharacterItemTemplate != null)
		{
			partyCharacterItemTemplate.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds the party list and selects the first entry when there is one.
	/// </summary>
	private void OnShow_Party(IManagementWindowState state)
	{
		RefillPartyCharacters(GamerController.gamer.partyInfo.party);

		if (partyCharacterItems.Count > 0)
		{
			var partyCharacterItem = partyCharacterItems[0];
			partyCharacterItem.Select();
		}
	}

    /// <summary>
    /// Shared by the party, inventory and abilities sections. It skips null party entries, so the
    /// result can be shorter than the party array while keeping party order. Each clone is
    /// activated, parented to the given group and wired to the shared change queue and the click
    /// callback.
    /// </summary>
    private static void FillCharacters<T>(CharacterInfo[] characters, ChangesInfoQueue queue, RectTransform parentTransform, T prefab, List<T> result, Action<AbstractManagementWindowCharacterItem> onButtonCallback) where T : AbstractManagementWindowCharacterItem
    {
		for (byte i = 0; i < characters.Length; i++)
		{
			if (characters[i] != null)
			{
				var itemObject = Instantiate(prefab);
				itemObject.gameObject.SetActive(true);
				itemObject.SetupScript(parentTransform);
                itemObject.SetupCharacter(characters[i], queue, onButtonCallback);
				result.Add(itemObject);
			}
		}
    }

	/// <summary>
	/// Clears old clones first; rebuilding does not restore a previous selection.
	/// </summary>
	private void RefillPartyCharacters(CharacterInfo[] characterInfos)
	{
		UIUtils.Clear(partyCharacterItems);

        FillCharacters<ManagementWindowPartyCharacterItem>(characterInfos, changesInfoQueue, partyCharacterGroup, partyCharacterItemTemplate, partyCharacterItems, OnClickPartyCharacterInfo);
	}

	private void OnHide_Party()
	{
		UIUtils.Clear(partyCharacterItems);
	}

	private void OnPartyCharactersChanged_Party(CharacterInfo[] characters)
	{
        RefillPartyCharacters(characters);
	}

    private void OnClickPartyCharacterInfo(AbstractManagementWindowCharacterItem button)
    {
        button.Select();
    }

    #endregion

    #region Quests

    [SerializeField]
    private ManagementWindowQuestItem questItemTemplate;
    [SerializeField]
    private ManagementWindowQuestPanel questPanel;
    [SerializeField]
    private RectTransform questListLayout;
    [SerializeField]
    private LocalizedText questNoQuestsLabel;

    private readonly List<ManagementWindowQuestItem> questItemsList = new List<ManagementWindowQuestItem>();

    private void OnAwake_Quests()
    {
        if (questItemTemplate != null)
        {
            questItemTemplate.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Always rebuilds from scratch. It selects and shows the first quest, or shows the no-quests
    /// label and hides the panel when the list is empty.
    /// </summary>
    private void OnShow_Quests(IManagementWindowState state)
    {
        ClearQuests();
        FillQuests(state);

        if (questItemsList.Count > 0)
        {
            var questItem = questItemsList[0];
            questItem.Select();
            questPanel.Show(questItem.locationId, questItem.questEntity, questItem.questInfo);
            if (questNoQuestsLabel != null)
            {
                questNoQuestsLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            if (questNoQuestsLabel != null)
            {
                questNoQuestsLabel.gameObject.SetActive(true);
            }
            if (questPanel != null)
            {
                questPanel.Hide();
            }
        }
    }

    private void OnHide_Quests()
    {

    }

    /// <summary>
    /// Destroys every created entry before emptying the list, so reopening the section does not
    /// leave stale objects in the layout.
    /// </summary>
    private void ClearQuests()
    {
        if (questItemsList.Count > 0)
        {
            for (int i = 0; i < questItemsList.Count; i++)
            {
                if (questItemsList[i] != null)
                {
                    questItemsList[i].DestroySelf();
                    questItemsList[i] = null;
                }
            }
            questItemsList.Clear();
        }
    }

    /// <summary>
    /// Location quests are added only for a QuestsManagementWindowState when RogueLikeController is
    /// ready and the location is found. First comes a built quest from the location difficulty,
    /// then the location's stored quests; NPC quests, with location id -1, are always appended
    /// last.
    /// </summary>
    private void FillQuests(IManagementWindowState state)
    {
        var questsState = (state as QuestsManagementWindowState);
        if (questsState != null)
        {
            if (RogueLikeController.isReady == true)
            {
                var locationInfo = GamerController.gamer.GetLocationById(questsState.locationId);
                if (locationInfo != null)
                {
                    var difficultyEntity = GameDictionaries.GetLocationDifficulty(locationInfo.id, locationInfo.level);
                    if (difficultyEntity != null)
                    {
                        // A single-element quest with id -1 that asks the player to kill the
                        // difficulty's boss once, using the difficulty's default name and
                        // description keys.
                        var entity = new LocationQuestEntity(-1, difficultyEntity.DefaultQuestNameLocaleKey, difficultyEntity.DefaultQuestDescriptionLocaleKey, false, 0, new SpeakerElement(), new SpeakerElement(), false, string.Empty, string.Empty, null, new QuestElement[] { new QuestElement() { questType = ELocationQuestType.BATTLE_KILLS_BY_MONSTER_ID, questShortDescriptionLocaleKey = "Glossary/Quests/KillBossDescription", battleKillsByMonsterId_targets = new MonsterElement[] { new MonsterElement() { monsterId = difficultyEntity.BossId, amount = 1 } } } }, null);
                        // Built here because this quest has no stored progress; it is marked
                        // IN_PROGRESS so CreateQuestItem accepts it.
                        var info = new RogueLikeQuestInfo(entity.Id, entity.TurnsBeforeActivation, 0, 0);
                        for (int w = 0; w < entity.Elements.Length; w++)
                        {
                            var element = entity.Elements[w];
                            info.states.Add(new QuestStateInfo(w, element));
                            info.ChangeStatus(EQuestInfoStatus.IN_PROGRESS);
                        }
                        var item = CreateQuestItem(questsState.locationId, entity, info);
                        if (item != null)
                        {
                            questItemsList.Add(item);
                        }
                    }

                    for (int q = 0; q < locationInfo.quests.Count; q++)
                    {
                        var info = locationInfo.quests[q];
                        var entity = GameDictionaries.GetEntityById<int, LocationQuestEntity>(info.questId);
                        var item = CreateQuestItem(questsState.locationId, entity, info);
                        if (item != null)
                        {
                            questItemsList.Add(item);
                        }
                    }
                }
            }
        }

        for (int i = 0; i < GamerController.gamer.questsInfo.npcQuests.Count; i++)
        {
            var info = GamerController.gamer.questsInfo.npcQuests[i];
            var entity = GameDictionaries.GetEntityById<int, NPCQuestEntity>(info.questId);
            var item = CreateQuestItem(-1, entity, info);
            if (item != null)
            {
                questItemsList.Add(item);
            }
        }
    }

    /// <summary>
    /// Returns null, and the caller skips the entry, when the template, entity or info is missing,
    /// or when the status is anything other than IN_PROGRESS, COMPLETED or REWARD_CLAIM.
    /// </summary>
    private ManagementWindowQuestItem CreateQuestItem(int locationId, BaseQuestEntity questEntity, AbstractQuestInfo questInfo)
    {
        if (questItemTemplate == null)
        {
            return null;
        }

        if (questEntity == null || questInfo == null)
        {
            return null;
        }

        switch (questInfo.status)
        {
            case EQuestInfoStatus.IN_PROGRESS:
            case EQuestInfoStatus.COMPLETED:
            case EQuestInfoStatus.REWARD_CLAIM:
                var questItemObject = Instantiate(questItemTemplate);
                questItemObject.gameObject.SetActive(true);
                questItemObject.SetupScript(questListLayout);
                questItemObject.SetupQuest(locationId, questEntity, questInfo, OnPressQuestItemButton);
                return questItemObject;
            default:
                return null;
        }
    }

    /// <summary>
    /// Selects the clicked entry and shows its quest details in the side panel.
    /// </summary>
    private void OnPressQuestItemButton(ManagementWindowQuestItem button)
    {
        button.Select();
        questPanel.Show(button.locationId, button.questEntity, button.questInfo);
    }

    #endregion
}
