/*
 * Shows one character on the rogue-like map HUD: a portrait, a health bar, passive effect stack
 * widgets and an ability button. Setup binds the item to a CharacterInfo. It subscribes to health,
 * evade, block, total-resist, buff-stack and per-parameter events, and to the controller's ability
 * event. Each handler either refreshes the health and greyscale display or pushes a ChangesInfo
 * entry into the shared queue. Setup must run before the object is destroyed, because OnDestroy
 * dereferences info to remove the same handlers it added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RogueLikeMapHUDWindowCharacterItem : AbstractUIItem, IChangesInfoTarget
{
    [SerializeField]
    private PassiveEffectStackItem passiveEffectStackPrefab;
    [SerializeField]
    private RectTransform buffGroupRect;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image healthProgress;
    [SerializeField]
    private RogueLikeMapHUDWindowAbilityButton abilityButton;

    private ChangesInfoQueue changesInfoQueue;
    private Canvas canvas;

    /// <summary>
    /// Maps each passive effect stack to the widget spawned for it, so removal destroys the
    /// matching widget and a repeated add creates no duplicate.
    /// </summary>
    private Dictionary<IPassiveEffectStack, PassiveEffectStackItem> buffsDict = new Dictionary<IPassiveEffectStack, PassiveEffectStackItem>();
    /// <summary>
    /// Each lambda built in Setup is a distinct closure, so it is stored per parameter. OnDestroy
    /// can then unsubscribe that exact delegate; a freshly written lambda would not match and would
    /// stay attached.
    /// </summary>
    private Dictionary<ECharacterParam, System.Action<float>> paramHandlers = new Dictionary<ECharacterParam, System.Action<float>>();

    public Transform transformForChangesInfo
    {
        get
        {
            // Floating change info anchors to the portrait when one is assigned and otherwise to
            // the item itself.
            return icon != null ? icon.rectTransform : rectTransform;
        }
    }

    public CharacterInfo info
    {
        get;
        private set;
    }
    public CharacterEntity entity
    {
        get;
        private set;
    }
    public Material greyscaleMaterial
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        base.Awake();

        // The icon gets its own copy of its material, so later changes to that material stay on
        // this item rather than on the shared asset.
        if (icon != null && icon.material != null)
        {
            greyscaleMaterial = new Material(icon.material); icon.material = greyscaleMaterial;
        }
    }
    protected override void OnDestroy()
    {
        // Depends on Setup having assigned info, since every line here dereferences it.
        info.onHealthChanged -= OnHealthChanged;
        info.onEvaded -= OnEvaded;
        info.onBlocked -= OnBlocked;
        info.onTotalResist -= OnTotalResisted;

        info.buffManager.passiveEffectStacks.onAdded -= OnPassiveEffectStackAdded;
        info.buffManager.passiveEffectStacks.onChanged -= OnPassiveEffectStackChanged;
        info.buffManager.passiveEffectStacks.onRemoved -= OnPassiveEffectStackRemoved;

        // Walks the same parameter list as Setup but only removes handlers that were actually
        // recorded.
        for (int i = 0; i < Constants.Characters.PARAMS_ARRAY.Length; i++)
        {
            var param = Constants.Characters.PARAMS_ARRAY[i];
            System.Action<float> handler;
            if (paramHandlers.TryGetValue(param, out handler))
            {
                info.parameters[param].onDeltaChanged -= handler;
            }
        }

        RogueLikeController.onRogueLikeAbilityChanged -= OnRogueLikeAbilityChanged;

        base.OnDestroy();
    }
    public void Setup(Canvas canvas, RectTransform parentTransform, CharacterInfo characterInfo, ChangesInfoQueue queue)
    {
        this.canvas = canvas;

        // With worldPositionStays set to true, the item keeps its world transform on reparenting,
        // so it is then reset to the parent's origin at unit scale.
        rectTransform.SetParent(parentTransform, true);
        rectTransform.localPosition = Vector3.zero;
        rectTransform.localScale = Vector3.one;

        info = characterInfo;
        info.onHealthChanged += OnHealthChanged;
        info.onEvaded += OnEvaded;
        info.onBlocked += OnBlocked;
        info.onTotalResist += OnTotalResisted;

        // Stacks that already existed before Setup are replayed through the add handler before
        // subscribing. The handler's ContainsKey check stops a stack from getting two widgets.
        for (int i = 0; i < info.buffManager.passiveEffectStacks.Count; i++)
        {
            var stack = info.buffManager.passiveEffectStacks.GetPassiveEffectStack(i);
            OnPassiveEffectStackAdded(stack);
        }
        info.buffManager.passiveEffectStacks.onAdded += OnPassiveEffectStackAdded;
        info.buffManager.passiveEffectStacks.onChanged += OnPassiveEffectStackChanged;
        info.buffManager.passiveEffectStacks.onRemoved += OnPassiveEffectStackRemoved;

        for (int i = 0; i < Constants.Characters.PARAMS_ARRAY.Length; i++)
        {
            var param = Constants.Characters.PARAMS_ARRAY[i];
            // param is declared inside the loop body, so each closure captures its own parameter
            // rather than the last one.
            System.Action<float> handler = (float delta) =>
            {
                OnParamChanged(param, delta);
            };
            paramHandlers[param] = handler;
            info.parameters[param].onDeltaChanged += handler;
        }

        // The button is seeded with the current ability first, then kept in sync through the
        // event.
        OnRogueLikeAbilityChanged(info.baseId, RogueLikeController.GetRogueLikeAbilityByCharacterBaseId(info.baseId));
        RogueLikeController.onRogueLikeAbilityChanged += OnRogueLikeAbilityChanged;

        changesInfoQueue = queue;

        // The entity is chosen by base id and level, and its IconName is used as a Resources path
        // for the portrait sprite.
        entity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(info.baseId, info.level);

        if (icon != null)
        {
            var sprite = Resources.Load<Sprite>(entity.IconName);
            icon.sprite = sprite;
        }

        UpdateState();
    }
    private void OnHealthChanged(ChangeHealthInfo info)
    {
        UpdateState();

        // Here info is the ChangeHealthInfo argument, which shadows the CharacterInfo property of
        // the same name.
        var changesInfoDataDamage = new DamageAndHealChangesInfoData(false, info.damageWeakness, info.damageFactor, info.delta, info.resist);

        if (changesInfoQueue != null)
        {
            changesInfoQueue.Add(new ChangesInfo(this, Vector2.zero, changesInfoDataDamage));
        }

        if (changesInfoDataDamage.valid)
        {
            var vfx = VFX.empty;

            // A delta of zero or more picks the heal effect. Among negative deltas, poison is
            // tested before flame, so a hit carrying both factors shows poison. Any other damage
            // leaves vfx empty, so nothing is spawned.
            if (changesInfoDataDamage.delta >= 0)
            {
                vfx = RogueLikeController.Vfx.ShowVFX(BuiltinSettingsController.RogueLikeHealVfxId, this.transform.position, Quaternion.identity);
            }
            else if (info.damageFactor.Has(EDamageFactor.POISON))
            {
                vfx = RogueLikeController.Vfx.ShowVFX(BuiltinSettingsController.RogueLikePoisonVfxId, this.transform.position, Quaternion.identity);
            }
            else if (info.damageFactor.Has(EDamageFactor.FLAME))
            {
                vfx = RogueLikeController.Vfx.ShowVFX(BuiltinSettingsController.RogueLikeFlameVfxId, this.transform.position, Quaternion.identity);
            }
            
            if (vfx.gameObject != null)
            {
                // The spawned effect is moved under the portrait (or the item), takes the scale
                // stored on the VFX, and is placed at the parent's zero offset.
                var rectTransform = vfx.gameObject.GetComponent<RectTransform>();
                if (rectTransform != null)
                {
                    var parent = icon != null ? icon.transform : this.transform;
                    rectTransform.SetParent(parent, true);
                    rectTransform.localScale = vfx.scale;
                    ScreenHelper.SetUIPosition(rectTransform, canvas, parent, Vector2.zero);
                }
                else
                {
                    logger.Error("OnHealthChanged: vfx with name=" + vfx.gameObject.name + " was spawned, but it haven't rect transform");
                }
            }
        }
    }
    private void OnParamChanged(ECharacterParam param, float value)
    {
        if (changesInfoQueue != null)
        {
            changesInfoQueue.Add(new ChangesInfo(this, Vector2.zero, new CharacterParamChangesInfoData(param, value)));
        }
    }
    private void OnEvaded()
    {
        if (changesInfoQueue != null)
        {
            changesInfoQueue.Add(new ChangesInfo(this, Vector2.zero, new ActionChangesInfoData(ActionChangesInfoData.EActionChangesInfoDataType.EVADE)));
        }
    }
    private void OnBlocked()
    {
        if (changesInfoQueue != null)
        {
            changesInfoQueue.Add(new ChangesInfo(this, Vector2.zero, new ActionChangesInfoData(ActionChangesInfoData.EActionChangesInfoDataType.BLOCK)));
        }
    }
    private void OnTotalResisted()
    {
        if (changesInfoQueue != null)
        {
            changesInfoQueue.Add(new ChangesInfo(this, Vector2.zero, new ActionChangesInfoData(ActionChangesInfoData.EActionChangesInfoDataType.TOTAL_RESIST)));
        }
    }
    private void UpdateState()
    {
        var maxHealth = info.maxHealth;

        // The portrait turns grey once current health reaches zero or drops below it.
        Greyscale.SetGreyscale(icon, info.curHealth <= 0);

        if (healthProgress != null)
        {
            // For example, 30 of 120 health gives a fill of 0.25. Overheal clamps to 1 and
            // negative health clamps to 0.
            healthProgress.fillAmount = Mathf.Clamp01((float)info.curHealth / (float)maxHealth);
        }
    }
    /// <summary>
    /// The event fires for every character, so only events for this item's base id update the
    /// button. Before Setup, info is null and the button is cleared instead.
    /// </summary>
    private void OnRogueLikeAbilityChanged(int characterBaseId, AbstractRogueLikeAbility ability)
    {
        if (abilityButton != null)
        {
            if (info != null && info.baseId == characterBaseId)
            {
                abilityButton.SetupAbility(ability);
            }
            else if (info == null)
            {
                abilityButton.SetupAbility(null);
            }
        }
    }
    private void OnPassiveEffectStackAdded(IPassiveEffectStack stack)
    {
        // Without a prefab no widget is created and the stack is not tracked, so a later removal
        // of that stack does nothing here.
        if (!buffsDict.ContainsKey(stack))
        {
            if (passiveEffectStackPrefab != null)
            {
                var buff = GameObject.Instantiate(passiveEffectStackPrefab);
                buff.SetupScript(buffGroupRect);
                buff.SetupStack(stack);
                buffsDict.Add(stack, buff);
            }
        }
    }
    private void OnPassiveEffectStackChanged(IPassiveEffectStack stack)
    {
    }
    private void OnPassiveEffectStackRemoved(IPassiveEffectStack stack)
    {
        // The entry is removed from the dictionary before the widget is destroyed, so the map
        // never holds a destroyed widget.
        if (buffsDict.ContainsKey(stack))
        {
            var buff = buffsDict[stack];
            buffsDict.Remove(stack);

            buff.DestroySelf(); buff = null;
        }
    }
    public void OnPressIconButton()
    {
        // Pressing the portrait opens the management window on a party state plus a quests state
        // tied to the current rogue-like location.
        var partyState = new EmptyManagementWindowState(EManagementWindowState.PARTY, true, false);
        var questsState = new QuestsManagementWindowState(true, true, RogueLikeController.LocationId);
        var settings = ManagementWindowStates.Create(partyState, questsState);

        ManagementWindow.ShowWindow(settings);
    }
}
