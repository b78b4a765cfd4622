/*
 * Owns the global tooltip layer: short-lived icon tooltips for inventory and character changes,
 * plus a single popup tooltip that follows whatever the pointer is over. The static entry points
 * forward to the singleton set in Awake and return false when it is missing. Icon tooltips are
 * created only when the current global state's id matches globalStateMask and that state is
 * ACTIVE. Update rebuilds the popup every frame. While a state change is in progress it hides the
 * popup. Otherwise an externally supplied tooltip wins, then a fixed priority list of hovered UI
 * component types is checked, and the first match supplies the data shown.
 */
using UnityEngine;

public class GlobalTooltipsController : MonoBehaviour
{
    [SerializeField]
    private RectTransform globalTooltipLayoutRect;

    [SerializeField]
    [EnumByteFlag]
    private EGlobalStateType globalStateMask;

    [Header("Global Tooltip Prefabs")]
    [SerializeField]
    private GlobalTooltipWithIcon tooltipWithIconSmall;

    [SerializeField]
    private GlobalTooltipWithIcon tooltipWithIconLarge;

    [Header("Popup Tooltip")]
    [SerializeField]
    private Canvas popupTooltipCanvas;

    [SerializeField]
    private PopupTooltip popupTooltip;

    /// <summary>
    /// Duration value handed to each icon tooltip through SetupTooltip.
    /// </summary>
    [SerializeField]
    private float globalTooltipDuration = 2f;

    private static GlobalTooltipsController instance = null;

    /// <summary>
    /// Set by AddExternalPopupTooltip and shown every frame, ahead of any hovered element, until
    /// RemoveExternalPopupTooltip resets it to invalid.
    /// </summary>
    private PopupTooltipData externalPopupTooltipData = PopupTooltipData.invalid;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
        // The popup starts hidden, so nothing shows before the first Update pass.
        HidePopupTooltip();
    }

    private bool CheckTooltipAvailable()
    {
        var currentState = GlobalSequenceController.GetCurrentState();
        // Both conditions must hold. A state outside the mask blocks the tooltip, and so does a
        // state that is still ACTIVATING or DEACTIVATING.
        return ((globalStateMask & currentState.id) != 0) &&
            (currentState.activeType == EGlobalStateActivateType.ACTIVE);
    }

    // Show item add/remove tooltip
    public static bool ShowItemChangeTooltip(int slotId, EInventoryLocation location, int delta)
    {
        if (instance == null)
        {
            return false;
        }

        return instance.ShowItemChangedTooltipInternal(slotId, location, delta);
    }

    private bool ShowItemChangedTooltipInternal(int slotId, EInventoryLocation location, int delta)
    {
        var canShowTooltip = CheckTooltipAvailable();
        if (!canShowTooltip)
        {
            return false;
        }

        // There is no change to report. A negative delta still passes this check and is forwarded
        // to SetupItem unchanged.
        if (delta == 0)
        {
            return false;
        }

        // If no item comes back for this slot and location, no tooltip is shown.
        var itemInfo = GamerController.gamer.inventoryInfo.GetItemBySlot(slotId, location);
        if (itemInfo == null)
        {
            return false;
        }
        var entity = GameDictionaries.GetBaseItemEntityById(itemInfo.itemId);
        if (entity == null)
        {
            return false;
        }

        // Uses the small prefab. Returns true only if an instance was created.
        var small = CreateTooltip(tooltipWithIconSmall, x => x.SetupItem(entity, delta));
        return small != null;
    }

    // Show Character Added Tooltip
    public static bool ShowCharacterAddedTooltip(int characterBaseId, int characterLevel = 1)
    {
        if (instance == null)
        {
            return false;
        }

        return instance.ShowCharacterAddedTooltipInternal(characterBaseId, characterLevel);
    }

    private bool ShowCharacterAddedTooltipInternal(int characterBaseId, int characterLevel)
    {
        var canShowTooltip = CheckTooltipAvailable();
        if (!canShowTooltip)
        {
            return false;
        }

        var entity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(characterBaseId, characterLevel);
        if (entity == null)
        {
            return false;
        }

        // Character tooltips use the large prefab and take no delta.
        var large = CreateTooltip(tooltipWithIconLarge, x => x.SetupItem(entity));
        return large != null;
    }

    // Support methods
    private T CreateTooltip<T>(T prefab, System.Action<T> setup)
        where T : AbstractGlobalTooltip
    {
        // If the prefab field is left unassigned in the inspector, every request of that kind
        // returns false.
        if (prefab == null)
        {
            return null;
        }

        var newTooltip = Instantiate(prefab);
        if (newTooltip == null)
        {
            return null;
        }

        // The common setup of layout parent and duration runs before the caller's setup callback.
        newTooltip.SetupScript(globalTooltipLayoutRect);
        newTooltip.SetupTooltip(globalTooltipDuration);

        if (setup != null)
        {
            setup.Invoke(newTooltip);
        }

        return newTooltip;
    }

    // Add external popup tooltip
    public static bool AddExternalPopupTooltip(PopupTooltipData externalPopupTooltipData)
    {
        if (instance == null)
        {
            return false;
        }

        return instance.AddExternalPopupTooltipInternal(externalPopupTooltipData);
    }

    private bool AddExternalPopupTooltipInternal(PopupTooltipData externalPopupTooltipData)
    {
        // Replaces any earlier external tooltip and always reports success.
        this.externalPopupTooltipData = externalPopupTooltipData;
        return true;
    }

    public static bool RemoveExternalPopupTooltip()
    {
        if (instance == null)
        {
            return false;
        }

        return instance.RemoveExternalPopupTooltipInternal();
    }

    private bool RemoveExternalPopupTooltipInternal()
    {
        // Returns false when nothing was set, so callers can tell whether a tooltip was actually
        // removed.
        if (externalPopupTooltipData.valid)
        {
            externalPopupTooltipData = PopupTooltipData.invalid;
            return true;
        }

        return false;
    }

    private void Update()
    {
        // Hides the popup for the whole state switch, including an external tooltip that is still
        // set.
        if (GlobalSequenceController.IsStateChanging)
        {
            HidePopupTooltip();
            return;
        }

        // Each block below runs only while nothing has matched yet, so block order is priority. To
        // add a hover type, place its block where it should win.
        bool foundTooltip = false;

        // External popup tooltip
        if (!foundTooltip && externalPopupTooltipData.valid)
        {
            ShowPopupTooltip(externalPopupTooltipData);
            foundTooltip = true;
        }

        // Generic popup tooltip
        if (!foundTooltip)
        {
            // The numeric argument to GetMouseOver differs between blocks, either 1 or 2, and is
            // passed to UniversalInput unchanged.
            var behavior = UniversalInput.GetMouseOver<PopupTooltipBehaviour>(1);
            if (behavior != null)
            {
                // isEnum chooses between data built from the trigger type and data built from a
                // pair of locale keys.
                IPopupTooltipData tooltipData = behavior.isEnum ?
                    new EnumPopupTooltipData(behavior.triggerType) as IPopupTooltipData :
                    new StringPopupTooltipData(behavior.titleLocaleKey, behavior.descLocaleKey) as IPopupTooltipData;

                ShowPopupTooltip(behavior.rectTransform, UniversalInput.mousePosition, tooltipData);
                foundTooltip = true;
            }
        }

        // Passive effect popup tooltip
        if (!foundTooltip)
        {
            var passiveEffect = UniversalInput.GetMouseOver<PassiveEffectStackItem>(1);
            if (passiveEffect != null)
            {
                ShowPopupTooltip(passiveEffect.rectTransform, UniversalInput.mousePosition, new PassiveEffectPopupTooltipData(passiveEffect.passiveEffectStack));
                foundTooltip = true;
            }
        }

        // Global buff modifier popup tooltip
        if (!foundTooltip)
        {
            var globalBuffModifier = UniversalInput.GetMouseOver<GlobalBuffModifierItem>(1);
            if (globalBuffModifier != null)
            {
                ShowPopupTooltip(globalBuffModifier.rectTransform, UniversalInput.mousePosition, new GlobalBuffPopupTooltipData(globalBuffModifier.buff));
                foundTooltip = true;
            }
        }

        // Inventory popup tooltip
        if (!foundTooltip)
        {
            var inventory = UniversalInput.GetMouseOver<InventoryItem>(1);
            if (inventory != null)
            {
                // Passes null as the second argument; the battle HUD inventory block below passes
                // its character there instead.
                ShowPopupTooltip(inventory.rectTransform, UniversalInput.mousePosition, new ItemPopupTooltipData(inventory.itemInfo, null));
                foundTooltip = true;
            }
        }

        // Bestiary weakness item tooltip
        if (!foundTooltip)
        {
            var weakness = UniversalInput.GetMouseOver<ManagementWindowBestiaryWeaknessItem>(1);
            if (weakness != null)
            {
                ShowPopupTooltip(weakness.rectTransform, UniversalInput.mousePosition, new WeaknessPopupTooltipData(weakness.entity, weakness.isKnown, weakness.isAvailable));
                foundTooltip = true;
            }
        }

        // RogueLike dangers item tooltip with icon
        if (!foundTooltip)
        {
            var characterButton = UniversalInput.GetMouseOver<RogueLikeMapHUDWindowCharacterItemIconButton>(1);
            if (characterButton != null)
            {
                ShowPopupTooltip(characterButton.rectTransform, UniversalInput.mousePosition, new CharacterEntityPopupTooltipData(characterButton.entity));
                foundTooltip = true;
            }
        }

        // Battle HUD top icon inside(Petitioner, BossBattleIcon) popup tooltip
        if (!foundTooltip)
        {
            // Checked before the battle HUD icon, inventory and ability blocks, so it wins when
            // several of them match.
            var hudCharInfo = UniversalInput.GetMouseOver<BattleHUDWindowCharacterInfo>(2);
            if (hudCharInfo != null)
            {
                ShowPopupTooltip(hudCharInfo.rectTransform, UniversalInput.mousePosition, new CharacterPopupTooltipData(hudCharInfo.character));
                foundTooltip = true;
            }
        }

        // Battle HUD passives and defend effect item popup tooltip (IconStack)
        if (!foundTooltip)
        {
            var iconItem = UniversalInput.GetMouseOver<BattleHUDWindowCharacterTopIconItem>(1);
            if (iconItem != null)
            {
                ShowPopupTooltip(iconItem.rectTransform, UniversalInput.mousePosition, new CharacterPopupTooltipData(iconItem.character));
                foundTooltip = true;
            }
        }

        // Battle HUD character inventory item popup tooltip
        if (!foundTooltip)
        {
            var charItem = UniversalInput.GetMouseOver<BattleHUDWindowCharacterInventoryItem>(2);
            if (charItem != null)
            {
                ShowPopupTooltip(charItem.rectTransform, UniversalInput.mousePosition, new ItemPopupTooltipData(charItem.item, charItem.character));
                foundTooltip = true;
            }
        }

        // Battle HUD character ability item popup tooltip
        if (!foundTooltip)
        {
            var abilityItem = UniversalInput.GetMouseOver<BattleHUDWindowCharacterAbilityItem>(2);
            if (abilityItem != null)
            {
                ShowPopupTooltip(abilityItem.rectTransform, UniversalInput.mousePosition, new AbilityPopupTooltipData(abilityItem.ability));
                foundTooltip = true;
            }
        }

        // RogueLike HUD ability item popup tooltip
        if (!foundTooltip)
        {
            // Reuses the variable name from the block above, but in a separate scope and for a
            // different component type.
            var abilityItem = UniversalInput.GetMouseOver<RogueLikeMapHUDWindowAbilityButton>(2);
            if (abilityItem != null)
            {
                ShowPopupTooltip(abilityItem.rectTransform, UniversalInput.mousePosition, new RogueLikeAbilityPopupTooltipData(abilityItem.ability));
                foundTooltip = true;
            }
        }

        // Church HUD Head item icon popup tooltip
        if (!foundTooltip)
        {
            var head = UniversalInput.GetMouseOver<ChurchHUDWindowHeadItem>(1);
            if (head != null)
            {
                ShowPopupTooltip(head.rectTransform, UniversalInput.mousePosition, new HeadPopupTooltipData(head.entity, head.isOpened, head.isCompleted));
                foundTooltip = true;
            }
        }

        // Enemies event popup tooltip
        if (!foundTooltip)
        {
            var enemy = UniversalInput.GetMouseOver<EnemyEventButton>(2);
            if (enemy != null)
            {
                ShowPopupTooltip(enemy.rectTransform, UniversalInput.mousePosition, new CharacterEntityPopupTooltipData(enemy.entity));
                foundTooltip = true;
            }
        }

        // Character ability event popup tooltip
        if (!foundTooltip)
        {
            var ability = UniversalInput.GetMouseOver<CharacterAbilityEventButton>(2);
            if (ability != null)
            {
                ShowPopupTooltip(ability.rectTransform, UniversalInput.mousePosition, new RogueLikeAbilityPopupTooltipData(ability.ability));
                foundTooltip = true;
            }
        }

        // UseItem event popup tooltip
        if (!foundTooltip)
        {
            var useItem = UniversalInput.GetMouseOver<UseItemEventButton>(2);
            if (useItem != null)
            {
                ShowPopupTooltip(useItem.rectTransform, UniversalInput.mousePosition, new ItemPopupTooltipData(useItem.itemEntity, null));
                foundTooltip = true;
            }
        }

        // Shop item popup tooltip
        if (!foundTooltip)
        {
            var useItem = UniversalInput.GetMouseOver<ShopItemEventButton>(2);
            if (useItem != null)
            {
                ShowPopupTooltip(useItem.rectTransform, UniversalInput.mousePosition, new ItemPopupTooltipData(useItem.shopItemEntity, null));
                foundTooltip = true;
            }
        }

        // Item popup tooltip
        if (!foundTooltip)
        {
            var useItem = UniversalInput.GetMouseOver<ItemEventButton>(2);
            if (useItem != null)
            {
                ShowPopupTooltip(useItem.rectTransform, UniversalInput.mousePosition, new ItemPopupTooltipData(useItem.entity, null));
                foundTooltip = true;
            }
        }

        // Nothing found. Hide tooltip.
        if (!foundTooltip)
        {
            // Reached when there is neither an external tooltip nor any matching hovered element.
            HidePopupTooltip();
        }

    }

    // ==============================================================================
    // UI Methods
    // ==============================================================================
    public static Rect GetUIRect(RectTransform targetRectTransform)
    {
        // Without a controller, the result is an empty Rect with every field zero.
        if(instance == null)
        {
            return new Rect();
        }
        return instance.GetUIRectInternal(targetRectTransform);
    }

    private Rect GetUIRectInternal(RectTransform targetRectTransform)
    {
        // Computed by ScreenHelper against popupTooltipCanvas, the same canvas later passed to
        // PopupTooltip.Show.
        return ScreenHelper.GetUIRect(targetRectTransform, popupTooltipCanvas);
    }

    private void ShowPopupTooltip(RectTransform rectTransform, Vector2 mousePosition, IPopupTooltipData data)
    {
        var rect = GetUIRectInternal(rectTransform);
        // Packs the element's rect, the pointer position and the content into a single
        // PopupTooltipData.
        ShowPopupTooltip(new PopupTooltipData(rect, mousePosition, data));
    }

    private void ShowPopupTooltip(PopupTooltipData tooltipData)
    {
        // With no popup assigned, showing does nothing; HidePopupTooltip guards against a missing
        // popup the same way.
        if (popupTooltip == null)
        {
            return;
        }

        popupTooltip.Show(popupTooltipCanvas, tooltipData);
    }

    private void HidePopupTooltip()
    {
        if (popupTooltip != null)
        {
            popupTooltip.Hide();
        }
    }
}
