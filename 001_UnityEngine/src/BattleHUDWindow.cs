/*
 * Runs the battle heads-up display as a single window reached through static members. Showing it
 * defers setup until the battle controller is initialized and started. Setup first builds widgets
 * for characters that already exist, then subscribes to character, team, control and banter events
 * whose handlers create, update, reorder or destroy those widgets. Floating notices go into a
 * per-character queue that OnUpdate drains each frame. The bottom panel holds five ability and
 * five inventory buttons for the selected character, and SwitchItemsAndAbilities decides which set
 * is visible. OnHide removes the handlers and clears the spawned widget lists, so the next show
 * starts with empty lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Other code reaches the window only through the static ShowWindow, HideWindow, DestroyWindow and
/// the IsInitialized/IsVisible flags; the private instance property loads it on first use.
/// </summary>
public class BattleHUDWindow : BaseWindow
{
    [SerializeField] private ChangesInfoItem characterChangesInfoItemPrefab;
    [SerializeField] private BattleHUDWindowCharacterAbilityItem activeAbilityTemplate;
    [SerializeField] private BattleHUDWindowCharacterAbilityItem passiveAbilityTemplate;
    [SerializeField] private BattleHUDWindowCharacterInventoryItem inventoryItemTemplate;
    [SerializeField] private RectTransform endActionsButtonRect;
    [SerializeField] private RectTransform fleeButtonRect;
    [SerializeField] private SpriteGreyscale fleeButtonGreyscale;
    [SerializeField] private RectTransform topPanel;
    [SerializeField] private SmoothGridLayout topPanelLayout;
    /// <summary>
    /// Per-slot shift for character info cards. The n-th left card gets n times this value and the
    /// n-th right card gets minus that, so with the default 10 the third card gets 20 on the left
    /// and -20 on the right.
    /// </summary>
    [SerializeField] private int characterItemLayoutOffset = 10;
    [SerializeField] private BattleHUDWindowCharacterTopIconItem topIconItemTemplate;
    [SerializeField] private Animator nextRoundInfoAnimator;
    [SerializeField] private LocalizedText nextRoundInfoLabel;
    [SerializeField] private ResultObject resultObjectPrefab;
    [SerializeField] private RectTransform leftCharacterLayout;
    [SerializeField] private BattleHUDWindowCharacterInfo leftCharacterItemTemplate;
    [SerializeField] private RectTransform rightCharacterLayout;
    [SerializeField] private BattleHUDWindowCharacterInfo rightCharacterItemTemplate;
    [SerializeField] private GameObject bottomButtonsPanel;
    [SerializeField] private LayoutGroup bottomButtonsLayout;
    [SerializeField] private GameObject switchItemsButton;
    [SerializeField] private GameObject switchAbilitiesButton;
    [SerializeField] private BattleHUDWindowCharacterTacticItem tacticRegroupItem;
    [SerializeField] private BattleHUDWindowCharacterHealthBarItem characterHealthBarItemTemplate;
    [SerializeField] private BattleHUDWindowCharacterHealthBarItem bossHealthBarItemTemplate;
    [SerializeField] private RectTransform healthBarsLayout;
    [SerializeField] private RectTransform changesInfoLayout;
    [SerializeField] private BanterItem banterItemPrefab;
    [SerializeField] private RectTransform banterLayout;
    /// <summary>
    /// These lists hold the clones this window instantiates; OnHide hands each one to
    /// UIUtils.Clear, and the destroy and banter handlers remove single entries from them.
    /// </summary>
    private readonly List<BattleHUDWindowCharacterHealthBarItem> characterHealthBarItems = new List<BattleHUDWindowCharacterHealthBarItem>();
    private readonly List<BattleHUDWindowCharacterTopIconItem> characterTopIconItems = new List<BattleHUDWindowCharacterTopIconItem>();
    private readonly List<BattleHUDWindowCharacterAbilityItem> characterAbilityItems = new List<BattleHUDWindowCharacterAbilityItem>();
    private readonly List<BattleHUDWindowCharacterInventoryItem> characterInventoryItems = new List<BattleHUDWindowCharacterInventoryItem>();
    private readonly List<BattleHUDWindowCharacterInfo> leftCharactersItems = new List<BattleHUDWindowCharacterInfo>();
    private readonly List<BattleHUDWindowCharacterInfo> rightCharactersItems = new List<BattleHUDWindowCharacterInfo>();
    private readonly List<BanterItem> banterItemList = new List<BanterItem>();
    /// <summary>
    /// One notice queue per character, created lazily in QueueChangesInfo with ShowChangesInfo as
    /// its callback; this class never removes entries, so OnUpdate keeps polling a queue after its
    /// character is destroyed.
    /// </summary>
    private Dictionary<Character, ChangesInfoQueue> changesInfoQueue = new Dictionary<Character, ChangesInfoQueue>();
    private ResultObject resultObject;
    /// <summary>
    /// Which bottom-button set is showing; only SwitchItemsAndAbilities writes it, and it starts at
    /// the enum's default value.
    /// </summary>
    private EBattleHUDWindowSelectableState selectableState;
    private static BattleHUDWindow _instance = null;
    /// <summary>
    /// Set to true on the first read of instance, whatever LoadAndGet returns, and cleared only by
    /// DestroyWindow.
    /// </summary>
    private static bool initialized = false;
    /// <summary>
    /// Hashed once so each round's SetTrigger call skips the string lookup.
    /// </summary>
    private static readonly int ANIM_NEXT_ROUND_INFO_BLINK = Animator.StringToHash("Blink");
    /// <summary>
    /// Loads the window at most once per DestroyWindow cycle: after DestroyWindow clears both
    /// fields, the next read loads a new window.
    /// </summary>
    private static BattleHUDWindow instance { get { if (!_instance && !initialized) { _instance = WindowsManager.LoadAndGet<BattleHUDWindow>(); initialized = true; } return _instance; } }
    public static bool IsInitialized { get { return initialized; } }
    /// <summary>
    /// Checks initialized first, so asking whether the window is visible never loads it.
    /// </summary>
    public static bool IsVisible { get { return initialized && _instance.visible; } }

    /// <summary>
    /// Hides every template so that only the clones made from them appear. It rebuilds the result
    /// overlay and ends by selecting no character, which empties the bottom buttons and hides the
    /// bottom panel before any battle event arrives.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        if (bossHealthBarItemTemplate != null) bossHealthBarItemTemplate.gameObject.SetActive(false);
        if (characterHealthBarItemTemplate != null) characterHealthBarItemTemplate.gameObject.SetActive(false);
        if (leftCharacterItemTemplate != null) leftCharacterItemTemplate.gameObject.SetActive(false);
        if (rightCharacterItemTemplate != null) rightCharacterItemTemplate.gameObject.SetActive(false);
        if (topIconItemTemplate != null) topIconItemTemplate.gameObject.SetActive(false);

        if (activeAbilityTemplate != null) activeAbilityTemplate.gameObject.SetActive(false);
        if (passiveAbilityTemplate != null) passiveAbilityTemplate.gameObject.SetActive(false);
        if (inventoryItemTemplate != null) inventoryItemTemplate.gameObject.SetActive(false);

        if (resultObjectPrefab != null)
        {
            // Any earlier result overlay is destroyed first, so the window holds only one.
            if (resultObject != null) { resultObject.DestroySelf(); resultObject = null; }

            resultObject = Instantiate(resultObjectPrefab);
            // The overlay is parented under the window's container when it has one, otherwise
            // under the window's own transform.
            resultObject.SetupScript(container != null ? container : transform);
            resultObject.Hide();
		}

        OnCharacterSelected(null);
	}
	/// <summary>
	/// Runs through BattleController.RunAfterInitialize. Team members created before the window was
	/// shown already fired onCreated, so they are caught up by hand before subscribing; after that,
	/// new characters arrive through the event.
	/// </summary>
	private void OnBattleInitialized()
	{
        BattleController.Team.all.ForEach((team) =>
        {
            for (int i = 0; i < team.members.Count; i++) OnCharacterCreated(team.members[i]);
        });

        Character.onCreated += OnCharacterCreated;
		Character.onDamaged += OnCharacterDamaged;
        Character.onEvaded += OnCharacterEvaded;
        Character.onBlocked += OnCharacterBlocked;
        Character.onTotalResist += OnCharacterTotalResist;
        Character.onPassiveEffect += OnCharacterPassiveEffect;
        Character.onRaged += OnCharacterRagedChanged;
        Character.onParamChanged += OnCharacterParamChanged;
        Character.onDestroyed += OnCharacterDestroyed;
        // Applies the selection that already exists before onSelected is subscribed, so the bottom
        // panel matches a character picked before the HUD appeared.
        if (BattleController.Team.current != null) OnCharacterSelected(BattleController.Team.current.selected);
        Character.onSelected += OnCharacterSelected;
        Character.onDeselected += OnCharacterDeselected;
        Character.onAbilitySelected += OnAbilitySelected;
        Character.onAbilityUsed += OnAbilityUsed;
        Character.onAbilityStopped += OnAbilityStopped;
        Character.onAbilityDeselected += OnAbilityDeselected;
        Character.onAbilityError += OnAbilityError;
        Character.onTacticSelected += OnTacticSelected;
        Character.onTacticError += OnTacticError;
        Character.onTacticDeselected += OnTacticDeselected;
        Character.onItemSelected += OnItemSelected;
        Character.onItemUsed += OnItemUsed;
        Character.onItemDeselected += OnItemDeselected;
        Character.onItemError += OnItemError;
        Character.onHoverStay += OnCharacterHoverStay;

        // Refreshes the end-turn, flee and regroup buttons for whoever holds control when setup
        // runs.
        OnControlChanged(BattleController.Control.current);
    }

	/// <summary>
	/// Runs through BattleController.RunWhenStarted. Each handler is first called with the current
	/// value and then subscribed, so the turn order, round label and control state are correct from
	/// the first frame and are then kept up to date.
	/// </summary>
	private void OnBattleStarted()
	{
        BattleController.onCompleted += OnBattleCompleted;

        OnOrderChanged(BattleController.Team.OrdersIndex);
        BattleController.Team.onOrderChanged += OnOrderChanged;

        OnRoundCompleted(BattleController.Team.round.index);
        BattleController.Team.onRoundCompleted += OnRoundCompleted;

        OnControlChanged(BattleController.Control.current);
        BattleController.Control.onControlChanged += OnControlChanged;

        BattleController.Team.onTeamFlee += OnTeamFlee;

        GlobalBanterController.onBanterAdded += OnBanterAdded;
        GlobalBanterController.onBanterRemoved += OnBanterRemoved;
    }

    public static void ShowWindow()
    {
        instance.ShowNow();
    }

    public static void HideWindow()
    {
        instance.HideNow();
    }

	/// <summary>
	/// Does nothing unless the window was loaded; afterwards _instance is null, so the next access
	/// to instance loads a new window.
	/// </summary>
	public static void DestroyWindow()
	{
		if (initialized)
		{
            initialized = false;
			instance.DestroyNow();
            _instance = null;
		}
	}

	/// <summary>
	/// Each show queues new subscriptions through the battle controller; OnHide removes them, so a
	/// window shown and hidden in pairs keeps a single copy of each handler.
	/// </summary>
	protected override void OnShow()
    {
        BattleController.RunAfterInitialize(OnBattleInitialized);
        BattleController.RunWhenStarted(OnBattleStarted);
    }

    /// <summary>
    /// Team and control events are removed only while BattleController reports itself initialized,
    /// and Character and banter events are removed every time. Clearing the widget lists leaves
    /// changesInfoQueue and its queues as they are.
    /// </summary>
    protected override void OnHide()
    {
        BattleController.onCompleted -= OnBattleCompleted;

        Character.onCreated -= OnCharacterCreated;
        Character.onDamaged -= OnCharacterDamaged;
        Character.onEvaded -= OnCharacterEvaded;
        Character.onBlocked -= OnCharacterBlocked;
        Character.onTotalResist -= OnCharacterTotalResist;
        Character.onPassiveEffect -= OnCharacterPassiveEffect;
        Character.onRaged -= OnCharacterRagedChanged;
        Character.onParamChanged -= OnCharacterParamChanged;
        Character.onDestroyed -= OnCharacterDestroyed;
        Character.onSelected -= OnCharacterSelected;
        Character.onDeselected -= OnCharacterDeselected;
        Character.onAbilitySelected -= OnAbilitySelected;
        Character.onAbilityUsed -= OnAbilityUsed;
        Character.onAbilityStopped -= OnAbilityStopped;
        Character.onAbilityDeselected -= OnAbilityDeselected;
        Character.onAbilityError -= OnAbilityError;
        Character.onTacticSelected -= OnTacticSelected;
        Character.onTacticError -= OnTacticError;
        Character.onTacticDeselected -= OnTacticDeselected;
        Character.onItemSelected -= OnItemSelected;
        Character.onItemUsed -= OnItemUsed;
        Character.onItemDeselected -= OnItemDeselected;
        Character.onItemError -= OnItemError;
        Character.onHoverStay -= OnCharacterHoverStay;
        
        if (BattleController.isInitialized)
		{
            BattleController.Team.onOrderChanged -= OnOrderChanged;
            BattleController.Team.onRoundCompleted -= OnRoundCompleted;
            BattleController.Control.onControlChanged -= OnControlChanged;
            BattleController.Team.onTeamFlee -= OnTeamFlee;
        }

        GlobalBanterController.onBanterAdded -= OnBanterAdded;
        GlobalBanterController.onBanterRemoved -= OnBanterRemoved;

        UIUtils.Clear(characterHealthBarItems);
        UIUtils.Clear(leftCharactersItems);
        UIUtils.Clear(rightCharactersItems);
        UIUtils.Clear(characterTopIconItems);
        UIUtils.Clear(characterAbilityItems);
        UIUtils.Clear(characterInventoryItems);
        UIUtils.Clear(banterItemList);
    }

    protected override void OnUpdate()
    {
        // The Cancel input hands off to PlatformUtils.Escape on the frame the key goes down.
        if (UniversalInput.GetKeyDown("Cancel")) PlatformUtils.Escape();

        // Gives every character's queue a chance to release its next notice; a released notice
        // comes back through ShowChangesInfo.
        foreach (var character in changesInfoQueue.Keys) changesInfoQueue[character].ExecuteIfNeed();
    }

    /// <summary>
    /// The HUD's action buttons are live only when a local player controls a team that has a
    /// selected character. For example, during an AI turn or with nothing selected, the end-turn,
    /// flee and regroup buttons hide and both bottom-button sets are turned off.
    /// </summary>
    private void OnControlChanged(IControl control)
    {
        var active = control != null && control.controlType == EControlType.LOCAL && control.team != null && control.team.selected != null;

        if (endActionsButtonRect != null) endActionsButtonRect.gameObject.SetActive(active);
        if (fleeButtonRect != null) fleeButtonRect.gameObject.SetActive(active);
        
        // The forced switch reapplies visibility even when the state has not changed, and it also
        // drops any ability, item or tactic the selected character has picked but not used.
        SwitchItemsAndAbilities(active ? EBattleHUDWindowSelectableState.ABILITIES : EBattleHUDWindowSelectableState.NONE, true);

        if (tacticRegroupItem != null)
		{
            tacticRegroupItem.gameObject.SetActive(active);
            // The regroup button is set up again from the controlling team's tactics on every
            // change that leaves the buttons active.
            if (active) tacticRegroupItem.SetupItem(control.team.Tactics.TacticRegroup);
        }
    }

    /// <summary>
    /// Builds three widgets per character: a health bar under healthBarsLayout, a turn-order icon
    /// in the top panel, and an info card on the left for the player's characters or on the right
    /// for the others. A missing health-bar template is logged, while a missing icon or card
    /// template is skipped silently.
    /// </summary>
    private void OnCharacterCreated(Character character)
    {
        if (character == null) return;

        // Characters whose subtype counts as boss-like use the boss health-bar template; all
        // others use the standard one.
        if (character.characterSubType.IsLikeBoss())
        {
            if (bossHealthBarItemTemplate != null)
            {
                var item = Instantiate(bossHealthBarItemTemplate);
                item.gameObject.SetActive(true);
                item.SetupScript(healthBarsLayout);
                item.SetupItem(canvas, character);
                characterHealthBarItems.Add(item);
            }
            else logger.Error("bossHealthBarItemPrefab is null");
        }
        else
        {
            if (characterHealthBarItemTemplate != null)
            {
                var item = Instantiate(characterHealthBarItemTemplate);
                item.gameObject.SetActive(true);
                item.SetupScript(healthBarsLayout);
                item.SetupItem(canvas, character);
                characterHealthBarItems.Add(item);
            }
            else logger.Error("characterHealthBarItemPrefab is null");
        }

        if (topIconItemTemplate != null)
        {
            var item = Instantiate(topIconItemTemplate);
            item.gameObject.SetActive(true);
            item.SetupScript(topPanel);
            item.SetupItem(character);
            characterTopIconItems.Add(item);
        }

        BattleHUDWindowCharacterInfo characterItemTemplate;
        RectTransform layout;
        List<BattleHUDWindowCharacterInfo> charactersItems;
        int offset;

        if (character.isGamer)
        {
            characterItemTemplate = leftCharacterItemTemplate;
            layout = leftCharacterLayout;
            charactersItems = leftCharactersItems;
            offset = characterItemLayoutOffset;
        }
        else
        {
            characterItemTemplate = rightCharacterItemTemplate;
            layout = rightCharacterLayout;
            charactersItems = rightCharactersItems;
            offset = -characterItemLayoutOffset;
        }

        if (characterItemTemplate != null)
        {
            // The card receives the bestiary mask for this character's base id and level.
            var info = BestiaryHelper.GetBestiaryMask(character.baseId, character.level);
            // The offset comes from the card count before the add. For example, with two left
            // cards already present and the default 10, the new card gets 20.
            var itemOffset = charactersItems.Count * offset;
            var item = Instantiate(characterItemTemplate);
            item.gameObject.SetActive(true);
            item.SetupScript(layout);
            item.SetupCharacter(character, info, itemOffset);
            charactersItems.Add(item);
        }
    }

    /// <summary>
    /// Removes the character's card, health bar and icon. Each list is walked from the end so
    /// RemoveAt does not skip the next entry. Cards left on that side are then renumbered from
    /// zero.
    /// </summary>
    private void OnCharacterDestroyed(Character character)
    {
        var charactersItems = character.isGamer ? leftCharactersItems : rightCharactersItems;

        for (int i = charactersItems.Count - 1; i >= 0; i--)
		{
            var characterItem = charactersItems[i];
            if (characterItem.character == character)
            {
                characterItem.DestroySelf();
                characterItem = null;
                charactersItems.RemoveAt(i);
            }
        }

        // Renumbering closes gaps. For example, left cards at 0, 10 and 20 that lose the middle
        // card end up at 0 and 10.
        var offset = character.isGamer ? characterItemLayoutOffset : -characterItemLayoutOffset;

        for (int i = 0; i < charactersItems.Count; i++)
		{
            var characterItem = charactersItems[i];
            var itemOffset = i * offset;
            characterItem.SetLayoutOffset(itemOffset);
        }

        for (int i = characterHealthBarItems.Count - 1; i >= 0; i--)
        {
            var healthBarItem = characterHealthBarItems[i];
            if (healthBarItem.character == character)
            {
                healthBarItem.DestroySelf();
                healthBarItem = null;
                characterHealthBarItems.RemoveAt(i);
            }
        }

        for (int i = characterTopIconItems.Count - 1; i >= 0; i--)
        {
            var topIconItem = characterTopIconItems[i];
            if (topIconItem.character == character)
            {
                topIconItem.DestroySelf();
                topIconItem = null;
                characterTopIconItems.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// If the damaged character is the current team's selected one, its health readout is refreshed
    /// first. Then a damage notice is queued with the hit's weakness, factor, delta and resist
    /// values.
    /// </summary>
    private void OnCharacterDamaged(Character character, ChangeHealthInfo info)
    {
        if (BattleController.Team.current.selected == character)
        {
            leftCharacterItemTemplate.OnCharacterHealthChanged(character.curHealth, character.maxHealth);
        }

        var data = new DamageAndHealChangesInfoData(true, info.damageWeakness, info.damageFactor, info.delta, info.resist);
        QueueChangesInfo(character, data);
    }

    /// <summary>
    /// Evade, block and total resist each queue a notice without numbers that differs only by its
    /// action type.
    /// </summary>
    private void OnCharacterEvaded(Character character)
    {
        var data = new ActionChangesInfoData(ActionChangesInfoData.EActionChangesInfoDataType.EVADE);
        QueueChangesInfo(character, data);
    }

    private void OnCharacterBlocked(Character character)
    {
        var data = new ActionChangesInfoData(ActionChangesInfoData.EActionChangesInfoDataType.BLOCK);
        QueueChangesInfo(character, data);
    }

	private void OnCharacterTotalResist(Character character)
	{
        var data = new ActionChangesInfoData(ActionChangesInfoData.EActionChangesInfoDataType.TOTAL_RESIST);
        QueueChangesInfo(character, data);
    }

    /// <summary>
    /// A notice is shown only when an effect first appears. For example, poison going from 0 to 1
    /// stacks queues a notice, but 1 to 2 does not, and effect types missing from the list never
    /// queue one.
    /// </summary>
    private void OnCharacterPassiveEffect(Character character, EPassiveEffectType passiveEffectType, int prevCount, int count)
    {
        if (prevCount == 0 && count > 0)
        {
            switch (passiveEffectType)
            {
                case EPassiveEffectType.STUN:
                case EPassiveEffectType.POISON:
                case EPassiveEffectType.CURSE_HP:
                case EPassiveEffectType.CURSE_RAGE:
                case EPassiveEffectType.TOTAL_PHYSICS_RESIST:
                case EPassiveEffectType.TOTAL_MAGIC_RESIST:
                case EPassiveEffectType.SLEEP:
                case EPassiveEffectType.BLINDNESS:
                case EPassiveEffectType.FLAME:
                case EPassiveEffectType.MARK_OF_HUNTER:
                    QueueChangesInfo(character, new PassiveEffectChangesInfoData(passiveEffectType));
                    break;
            }
        }
    }

    /// <summary>
    /// Rage shown for the selected character is refreshed on every change, but a floating notice is
    /// queued only for gains, which means a value above zero.
    /// </summary>
    private void OnCharacterRagedChanged(Character character, float value)
	{
        if (BattleController.Team.current.selected == character) leftCharacterItemTemplate.OnCharacterRageChanged(character.curRage, character.maxRage);

        if (value > 0) QueueChangesInfo(character, new CharacterParamChangesInfoData(ECharacterParam.RAGE, value));
    }

    /// <summary>
    /// HP and RAGE changes only refresh the selected character's readout. The listed combat stats
    /// queue a notice carrying the changed amount, and any other parameter is ignored.
    /// </summary>
    private void OnCharacterParamChanged(Character character, ECharacterParam param, float value)
    {
		switch (param)
		{
            case ECharacterParam.HP:
                {
                    if (BattleController.Team.current.selected == character) leftCharacterItemTemplate.OnCharacterHealthChanged(character.curHealth, character.maxHealth);
                }
                break;

            case ECharacterParam.RAGE:
                {
                    if (BattleController.Team.current.selected == character) leftCharacterItemTemplate.OnCharacterRageChanged(character.curRage, character.maxRage);
                }
                break;

            case ECharacterParam.POWER:
            case ECharacterParam.SPEED:
            case ECharacterParam.EVASION:
            case ECharacterParam.CRITICAL_CHANCE:
            case ECharacterParam.PHYSICS_DAMAGE_MULTIPLIER:
            case ECharacterParam.MAGIC_DAMAGE_MULTIPLIER:
            case ECharacterParam.PHYSICS_DAMAGE_CHANGE:
            case ECharacterParam.MAGIC_DAMAGE_CHANGE:
            case ECharacterParam.ARMOR:
                QueueChangesInfo(character, new CharacterParamChangesInfoData(param, value));
                break;
        }
	}

    /// <summary>
    /// Each key is the sibling index for the matching character's icon in the top panel. For
    /// example, {0: A, 1: B} places A's icon first. Icons whose character is missing from the map
    /// keep their place.
    /// </summary>
    private void OnOrderChanged(Dictionary<int, Character> ordersIndex)
    {
        foreach (var pair in ordersIndex)
        {
            for (int i = 0; i < characterTopIconItems.Count; i++)
            {
                if (characterTopIconItems[i].character == pair.Value)
                {
                    characterTopIconItems[i].rectTransform.SetSiblingIndex(pair.Key);
                }
            }
        }
    }

    private void OnRoundCompleted(uint round)
    {
        // The round number is appended after a space to the localized label, and the blink trigger
        // plays it.
        if (nextRoundInfoLabel != null) nextRoundInfoLabel.AdditionalText = " " + round;

        if (nextRoundInfoAnimator != null) nextRoundInfoAnimator.SetTrigger(ANIM_NEXT_ROUND_INFO_BLINK);
    }

    /// <summary>
    /// Any result other than victory, defeat or flee throws, and the exception leaves
    /// OnBattleCompleted before the result overlay is shown.
    /// </summary>
    private EResultType ConvertBattleResultType(EBattleResultType resultType)
    {
        switch (resultType)
        {
            case EBattleResultType.VICTORY: return EResultType.VICTORY;
            case EBattleResultType.DEFEAT: return EResultType.DEFEAT;
            case EBattleResultType.FLEE: return EResultType.FLEE;
        }
        throw new Exception("unknown resultType=" + resultType);
    }

    private void OnBattleCompleted(EBattleResultType resultType)
    {
        var battleResultType = ConvertBattleResultType(resultType);
        if (resultObject != null) resultObject.Show(battleResultType);
    }

    /// <summary>
    /// The order of the steps matters. OnControlChanged first sets the state to ABILITIES or NONE.
    /// The button rows are then rebuilt, and every new button starts active. The final forced
    /// switch hides whichever set the state excludes; without it, both sets would show together.
    /// </summary>
    private void OnCharacterSelected(Character member)
    {
        OnControlChanged(BattleController.Control.current);

        OnCharacterSelectedForAbility(member);
        OnCharacterSelectedForInventory(member);

        SwitchItemsAndAbilities(selectableState, true);
    }

    private void OnCharacterDeselected(Character member)
    {
        UIUtils.Clear(characterAbilityItems);
        UIUtils.Clear(characterInventoryItems);
    }

    /// <summary>
    /// Always builds five ability slots, even for empty ones. A slot with no ability, or with an
    /// active one, uses the active template, and a passive ability uses the passive template. Slots
    /// are built only when bottomButtonsLayout is assigned.
    /// </summary>
    private void OnCharacterSelectedForAbility(Character member)
    {
        OnAbilityDeselected(null);
        UIUtils.Clear(characterAbilityItems);

        if (member != null)
        {
            for (int i = 0; i < 5; i++)
            {
                var abilityEntity = member.GetAbilityByIndex(i);
                if (bottomButtonsLayout != null)
                {
                    BattleHUDWindowCharacterAbilityItem item = null;
                    if (abilityEntity == null || !abilityEntity.isPassive)
                    {
                        if (activeAbilityTemplate != null) item = Instantiate(activeAbilityTemplate);
                    }
                    else if (passiveAbilityTemplate != null) item = Instantiate(passiveAbilityTemplate);

                    if (item != null)
                    {
                        item.gameObject.SetActive(true);
                        item.SetupScript(bottomButtonsLayout.GetRectTransform());
                        item.SetupItem(abilityEntity);
                        characterAbilityItems.Add(item);
                    }
                }
            }

            // The bottom panel is shown only for members of the left team, and it is hidden when
            // nothing is selected.
            if (bottomButtonsPanel != null) bottomButtonsPanel.SetActive(member.team.teamType == ETeamType.TEAM_LEFT);
        }
        else if (bottomButtonsPanel != null) bottomButtonsPanel.SetActive(false);
    }

    /// <summary>
    /// Builds five inventory slots from the character's team, not from the character, so every
    /// member of a team shows the same items. Each slot also receives the selected member so it
    /// knows who the user is.
    /// </summary>
    private void OnCharacterSelectedForInventory(Character member)
    {
        OnItemDeselected(null);

        UIUtils.Clear(characterInventoryItems);

        if (member != null)
        {
            for (int i = 0; i < 5; i++)
            {
                var itemEntity = member.team.GetItemByIndex(i);

                if (inventoryItemTemplate != null)
                {
                    var item = Instantiate(inventoryItemTemplate);
                    item.gameObject.SetActive(true);
                    item.SetupScript(bottomButtonsLayout.GetRectTransform());
                    item.SetupItem(itemEntity, member);
                    characterInventoryItems.Add(item);
                }
            }
        }
    }

    private void OnAbilityUsed(Character character, Ability ability)
    {
        var data = new AbilityChangesInfoData(ability.entity, AbilityChangesInfoData.EAbilityChangesInfoDataType.USED);
        QueueChangesInfo(character, data);

        // While an ability runs, the top-panel grid is pushed down by one cell height;
        // OnAbilityStopped sets it back to zero.
        if (topPanelLayout != null) topPanelLayout.gridOffset.y = topPanelLayout.gridSize.y;
    }

    private void OnAbilityStopped(Character character, Ability ability)
    {
        if (topPanelLayout != null) topPanelLayout.gridOffset.y = 0.0f;
    }

    private void OnAbilitySelected(Ability ability)
    {

    }

    private void OnAbilityDeselected(Ability ability)
    {

    }

    /// <summary>
    /// Errors from enemy characters are dropped. The mask lists the errors an ability may report,
    /// and tactics and items pass their own masks below.
    /// </summary>
    private void OnAbilityError(Character character, Ability ability, ETargetingError error)
    {
        if (character.isEnemy) return;
        QueueChangesInfoError(character, error, ETargetingError.NO_AVAILABLE_TARGETS | ETargetingError.NOT_ENOUGH_RAGE | ETargetingError.INTERNAL_ERROR);
    }

    private void OnTacticError(Character character, Tactic tactic, ETargetingError error)
    {
        if (character.isEnemy) return;
        QueueChangesInfoError(character, error, ETargetingError.NO_AVAILABLE_TARGETS | ETargetingError.NOT_POSSIBLE_TACTIC_THIS_TURN | ETargetingError.INTERNAL_ERROR);
    }

    private void OnItemError(Character character, Item item, ETargetingError error)
    {
        if (character.isEnemy) return;
        QueueChangesInfoError(character, error, ETargetingError.NO_AVAILABLE_TARGETS | ETargetingError.NOT_USABLE_ITEM | ETargetingError.NOT_ENOUGH_ITEM_AMOUNT | ETargetingError.INTERNAL_ERROR);
    }

    /// <summary>
    /// Turns a targeting error into a localized floating notice. The error has to pass the caller's
    /// mask and also match one of the cases, otherwise nothing is queued. For example,
    /// NOT_ENOUGH_RAGE reported for an item is outside the item mask and is dropped.
    /// </summary>
    private void QueueChangesInfoError(Character character, ETargetingError error, ETargetingError mask)
    {
        if (mask.Has(error))
        {
            switch (error)
            {
                case ETargetingError.NO_AVAILABLE_TARGETS: QueueChangesInfo(character, new LocalizationTextChangesInfoData("Glossary/Ability/Error/NoAvailableTargets")); break;
                case ETargetingError.NOT_ENOUGH_RAGE: QueueChangesInfo(character, new LocalizationTextChangesInfoData("Glossary/Ability/Error/NotEnoughRage")); break;
                case ETargetingError.NOT_POSSIBLE_TACTIC_THIS_TURN: QueueChangesInfo(character, new LocalizationTextChangesInfoData("Glossary/Tactic/Error/NotPossibleThisTurn")); break;
                case ETargetingError.NOT_USABLE_ITEM: QueueChangesInfo(character, new LocalizationTextChangesInfoData("Glossary/Item/Error/NotUsableItem")); break;
                case ETargetingError.NOT_ENOUGH_ITEM_AMOUNT: QueueChangesInfo(character, new LocalizationTextChangesInfoData("Glossary/Item/Error/NotEnoughItemAmount")); break;
                case ETargetingError.INTERNAL_ERROR: QueueChangesInfo(character, new LocalizationTextChangesInfoData("Glossary/Ability/Error/InternalError")); break;
            }
        }
    }

    private void OnItemUsed(Character character, Item item)
    {
        // Each use is reported as a quantity of 1.
        QueueChangesInfo(character, new ItemChangesInfoData(item.entity, ItemChangesInfoData.EItemChangesInfoDataType.USED, 1));
    }

    private void OnItemSelected(Item item)
    {
        
    }

    private void OnItemDeselected(Item item)
    {

    }

    private void OnTacticSelected(Tactic item)
    {
        
    }

    private void OnTacticDeselected(Tactic item)
    {
        
    }

    /// <summary>
    /// Called repeatedly while the pointer rests on a character. It removes the popup when there is
    /// no character, when the character's selection is not NORMAL, or when no card on that side
    /// belongs to it. Otherwise it adds a popup anchored to the card's screen rectangle and the
    /// current pointer position.
    /// </summary>
    private void OnCharacterHoverStay(Character character)
	{
        if (character == null || character.selection != ECharacterSelection.NORMAL)
        {
            GlobalTooltipsController.RemoveExternalPopupTooltip(); return;
        }

        BattleHUDWindowCharacterInfo item = null;
        var characterItems = character.isGamer ? leftCharactersItems : rightCharactersItems;
        for (int i = 0; i < characterItems.Count; i++)
		{
            var characterItem = characterItems[i];
            if (characterItem == null || characterItem.character != character) continue;
            item = characterItem;
            break;
        }

        if (item == null)
        {
            GlobalTooltipsController.RemoveExternalPopupTooltip(); return;
        }

        var data = new CharacterPopupTooltipData(character);
        var screenRect = GlobalTooltipsController.GetUIRect(item.rectTransform);
        var pointerPosition = UniversalInput.mousePosition;
        var popup = new PopupTooltipData(screenRect, pointerPosition, data);
        GlobalTooltipsController.AddExternalPopupTooltip(popup);
    }
    
    /// <summary>
    /// Toggles the pause window, showing it when hidden and hiding it when visible.
    /// </summary>
    public void OnPressPauseButton()
    {
        if (!PauseWindow.IsVisible) PauseWindow.ShowWindow();
        else PauseWindow.HideWindow();
    }

    public void OnPressEndActionsButton()
    {
        // Ending the turn requires player control and a selected character that is not in the
        // middle of an action. Pending actions are stopped before control passes to the next team.
        if (BattleController.Control.isGamerControl && !BattleController.Team.current.selected.isActionRunning)
        {
            BattleController.Team.current.selected.StopActions();
            BattleController.Team.Next();
        }
    }

    public void OnPressTeamItemsButton()
    {
        SwitchItemsAndAbilities(EBattleHUDWindowSelectableState.INVENTORY);
    }

    public void OnPressTeamAbilitiesButton()
    {
        SwitchItemsAndAbilities(EBattleHUDWindowSelectableState.ABILITIES);
    }

    public void OnPressFleeButton()
    {
        // The confirmation appears only under player control, while the current team is not
        // already fleeing, and when no other popup is open; that keeps repeated presses from
        // stacking dialogs.
        if (BattleController.Control.isGamerControl && !BattleController.Team.current.isFlee && !PopupWindow.IsVisible)
        {
            PopupWindow.ShowWindowYesNo("UI/BattleHUDWindow/Popup/Flee/Title", "UI/BattleHUDWindow/Popup/Flee/Description", "Glossary/Yes", "Glossary/No",
            (res) =>
            {
                if (res != EPopupResult.YES) return;
                // Only a YES answer starts the flee, and it always applies to the left team.
                BattleController.Team.Flee(ETeamType.TEAM_LEFT);
            });
        }
    }

    /// <summary>
    /// Creates the character's queue on first use. Every notice is raised by a quarter of the
    /// character's UI height; for example, a sizeUI.y of 200 gives an upward offset of 50.
    /// </summary>
    private void QueueChangesInfo(Character character, IChangesInfoData data)
    {
        if (!changesInfoQueue.ContainsKey(character))
        {
            changesInfoQueue.Add(character, new ChangesInfoQueue(ShowChangesInfo));
        }

        var offset = Vector2.up * character.sizeUI.y * 0.25f;
        changesInfoQueue[character].Add(new ChangesInfo(character, offset, data));
    }

    /// <summary>
    /// Each released notice is a new clone under changesInfoLayout. It is not stored in any list,
    /// so OnHide does not clear it.
    /// </summary>
    private void ShowChangesInfo(ChangesInfo changesInfo)
    {
        if (characterChangesInfoItemPrefab != null)
        {
            var item = Instantiate(characterChangesInfoItemPrefab);
            item.SetupScript(changesInfoLayout);
            item.SetupItem(canvas, changesInfo);
        }
    }

    private void OnTeamFlee(ETeamType teamType)
    {
        // Any team's flee turns the flee button fully grey, whichever team type is reported.
        if (fleeButtonGreyscale != null) fleeButtonGreyscale.amount = 1f;
    }

    /// <summary>
    /// The banter item is stored in a list so that OnBanterRemoved can find it again by its info.
    /// </summary>
    private void OnBanterAdded(BanterInfo info)
    {
        if (banterItemPrefab == null)
        {
            logger.Error("OnBanterAdded: banterItemPrefab is null");
            return;
        }

        var banterItem = Instantiate(banterItemPrefab);
        banterItem.SetupScript(banterLayout);
        banterItem.SetupBanter(info, canvas);
        banterItemList.Add(banterItem);
    }

    /// <summary>
    /// Searches from the end and removes only the first item whose info matches, then stops.
    /// </summary>
    private void OnBanterRemoved(BanterInfo info)
    {
        for (int i = banterItemList.Count - 1; i >= 0; i--)
        {
            var banterItem = banterItemList[i];
            if (banterItem.info == info)
            {
                banterItemList.RemoveAt(i);
                banterItem.DestroySelf();
                break;
            }
        }
    }

    /// <summary>
    /// When the state is unchanged and the switch is not forced, nothing happens, not even the
    /// deselection. In ABILITIES the switch-to-items button shows, in INVENTORY the
    /// switch-to-abilities button shows, and NONE hides both buttons and both item sets.
    /// </summary>
    private void SwitchItemsAndAbilities(EBattleHUDWindowSelectableState newState, bool immediatelly = false)
    {
        if (selectableState != newState || immediatelly)
        {
            selectableState = newState;

            if (switchItemsButton != null) switchItemsButton.SetActive(false);
            if (switchAbilitiesButton != null) switchAbilitiesButton.SetActive(false);

            switch (selectableState)
            {
                case EBattleHUDWindowSelectableState.ABILITIES:
                    {
                        if (switchItemsButton != null) switchItemsButton.SetActive(true);
                    }
                    break;

                case EBattleHUDWindowSelectableState.INVENTORY:
                    {
                        if (switchAbilitiesButton != null) switchAbilitiesButton.SetActive(true);
                    }
                    break;
            }

            for (int i = 0; i < characterAbilityItems.Count; i++)
            {
                var abilityItem = characterAbilityItems[i];
                if (abilityItem == null) continue;

                abilityItem.gameObject.SetActive(selectableState == EBattleHUDWindowSelectableState.ABILITIES);
            }

            for (int i = 0; i < characterInventoryItems.Count; i++)
            {
                var inventoryItem = characterInventoryItems[i];
                if (inventoryItem == null) continue;

                inventoryItem.gameObject.SetActive(selectableState == EBattleHUDWindowSelectableState.INVENTORY);
            }

            // Clears any ability, item or tactic the current team's selected character has picked
            // but not used, so that a choice made in one set does not carry over after a switch.
            if (BattleController.isInitialized && BattleController.Team.current != null && BattleController.Team.current.selected != null)
			{
                var character = BattleController.Team.current.selected;
                if (character.hasSelectedAbility) character.DeselectAbility();
                if (character.hasSelectedItem) character.DeselectItem();
                if (character.hasSelectedTactic) character.DeselectTactic();
            }
        }
    }
}
