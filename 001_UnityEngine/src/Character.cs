/*
 * Keeps one fighter's battle state and drives its part of a turn. Setup copies each parameter's
 * base from the CharacterInfo record into a fresh ModifierFloat whose changes feed
 * OnParamDeltaChanged, then registers action schemes from the entity and the selected abilities,
 * and starts coroutines that add passive effects from passive abilities and fitting items. Health
 * and rage changes go through ChangeHealth, SetHealth and SetRage, which clamp the value and raise
 * the instance and static events; OnHealthChanged also handles the death and revive transitions. A
 * turn runs OnSelected, then a selected ability, item or tactic, then EndActions, which hands the
 * turn to BattleController.Team.Next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A fighter on the battle field, built from its CharacterInfo record and CharacterEntity: health, rage, parameters,
// abilities and action schemes, passive effects and buffs, its place, team and turn.
public class Character : MonoBehaviour, ICharacter, IDamager, IChangesInfoTarget
{
	/// <summary>
	/// One logger shared by every Character instance.
	/// </summary>
	private static readonly Log4Unity logger = Log4Unity.GetLogger<Character>();

	#region Static events
	/// <summary>
	/// Static events fire for every character and pass the character, so listeners need not
	/// subscribe per instance.
	/// </summary>
	public static Action<Character> onCreated;
	public static Action<Character> onDestroyed;
	public static Action<Character, CharacterPlaceholder> onPlaceholderChanged;
	public static Action<Character> onSelected;
	public static Action<Character> onDeselected;
	public static Action<Character> onHoverEnter;
	public static Action<Character> onHoverStay;
	public static Action<Character> onHoverExit;
	public static Action<Character, ChangeHealthInfo> onDamaged;
	public static Action<Character> onEvaded;
	public static Action<Character> onBlocked;
	public static Action<Character> onTotalResist;
	public static Action<Character, float> onRaged;
	public static Action<Character, ECharacterParam, float> onParamChanged;
	public static Action<Character, EPassiveEffectType, int, int> onPassiveEffect;
	public static Action<Ability> onAbilitySelected;
	public static Action<Ability> onAbilityDeselected;
	public static Action<Character, Ability> onAbilityUsed;
	public static Action<Character, Ability> onAbilityStopped;
	public static Action<Character, Ability, ETargetingError> onAbilityError;
	public static Action<Item> onItemSelected;
	public static Action<Item> onItemDeselected;
	public static Action<Character, Item> onItemUsed;
	public static Action<Character, Item, ETargetingError> onItemError;
	public static Action<Tactic> onTacticSelected;
	public static Action<Tactic> onTacticDeselected;
	public static Action<Character, Tactic, ETargetingError> onTacticError;
	#endregion

	#region Events
	/// <summary>
	/// Both arguments are (current, maximum), read after the change has been clamped.
	/// </summary>
	public Action<int, int> onHealthChanged;
	public Action<int, int> onRageChanged;
	/// <summary>
	/// Raised with true only when turn start ends with the member alive; raised with false whenever
	/// a scheme starts running, on deselection and in EndActions.
	/// </summary>
	public Action<bool> onActionSchemeAvailable;
	public Action onActionSchemeRunning;
	public Action<EPassiveEffectType, int> onPassiveEffectChanged;
	public Action onDeath;
	public Action onRevive;
	#endregion

	#region Fields
	/// <summary>
	/// When left unassigned in the inspector, Awake takes the first matching component among the
	/// children.
	/// </summary>
	[SerializeField]
	private SpriteAnimator3000 spriteAnimator;
	[SerializeField]
	private SpriteRenderer spriteRenderer;

	/// <summary>
	/// Filled in Awake from children whose names end with "_SOCKET"; if two share a name, the first
	/// one found is kept.
	/// </summary>
	private readonly Dictionary<string, Transform> sockets = new Dictionary<string, Transform>();
	/// <summary>
	/// Keyed by scheme.name as stored. AddScheme replaces an entry with the same name, so an
	/// ability scheme added later overrides an entity scheme of that name. Lookups lower-case the
	/// name they are asked for, so only names stored in lower case can be found.
	/// </summary>
	private readonly Dictionary<string, ActionScheme> schemes = new Dictionary<string, ActionScheme>();
	private readonly List<Ability> abilities = new List<Ability>();
	private readonly List<PassiveEffect> passiveEffects = new List<PassiveEffect>();
	/// <summary>
	/// Raised in RunScheme and lowered when the scheme coroutine ends; above zero means
	/// isActionRunning is true.
	/// </summary>
	private int runningSchemes;
	/// <summary>
	/// True while the turn start or turn end coroutine runs, so isActionRunning also covers those
	/// phases.
	/// </summary>
	private bool turnStarting;
	/// <summary>
	/// Keeps the death scheme to one run per death; Resurrection clears it.
	/// </summary>
	private bool deathSchemeStarted;
	/// <summary>
	/// Counts CheckDeath calls while dead; compared with the entity's TurnsToRevive and reset by
	/// Resurrection.
	/// </summary>
	private int deadTurns;
	private Sprite _icon;
	#endregion

	#region Properties
	public CharacterEntity characterEntity { get; private set; }
	public CharacterInfo characterInfo { get; private set; }
	public Team team { get; private set; }
	public Team enemyTeam { get; private set; }
	public CharacterPlaceholder placeholder { get; private set; }
	public BuffManager buffManager { get; private set; }
	/// <summary>
	/// Created empty in Awake and filled for every parameter in Setup; before Setup each lookup
	/// returns null.
	/// </summary>
	public Dictionary<ECharacterParam, ModifierFloat> parameters { get; private set; }
	public ECharacterSelection selection { get; private set; }

	public int baseId { get; private set; }
	public int level { get; private set; }
	public int raceId { get { return characterEntity != null ? characterEntity.RaceId : 0; } }
	public EDamagerType damagerType { get { return EDamagerType.CHARACTER; } }
	public string debugName { get { return name + "(id=" + baseId + ", level=" + level + ")"; } }
	public ECharacterType characterType { get { return characterEntity != null ? characterEntity.Type : default(ECharacterType); } }
	public ECharacterSubType characterSubType { get { return characterEntity != null ? characterEntity.SubType : default(ECharacterSubType); } }
	public bool isGamer { get { return team != null && team.teamType == ETeamType.TEAM_LEFT; } }
	public bool isEnemy { get { return team != null && team.teamType == ETeamType.TEAM_RIGHT; } }
	public bool isShadow { get; private set; }
	public bool isFliped { get; private set; }
	public float blinkEndTime { get; private set; }

	public Sprite icon
	{
		// The sprite is loaded on first use and cached; a null result is not cached, so the next
		// get tries to load it again.
		get { return _icon ?? (_icon = characterEntity != null ? Resources.Load<Sprite>(characterEntity.IconName) : null); }
	}

	public Vector2 sizeUI
	{
		// Falls back to 1 by 2 units when there is no renderer or its bounds are zero, for example
		// with no sprite set.
		get { return spriteRenderer != null && spriteRenderer.bounds.size != Vector3.zero ? (Vector2)spriteRenderer.bounds.size : new Vector2(1f, 2f); }
	}

	public int sortingOrder
	{
		get { return spriteRenderer != null ? spriteRenderer.sortingOrder : 0; }
		set
		{
			if (spriteRenderer != null)
			{
				spriteRenderer.sortingOrder = value;
			}
		}
	}

	public int curHealth { get; private set; }
	/// <summary>
	/// Whole-number value of the HP parameter, so it follows buffs and effects on that parameter;
	/// it is 0 before Setup.
	/// </summary>
	public int maxHealth { get { return GetParamInt(ECharacterParam.HP); } }
	public int curRage { get; private set; }
	public int maxRage { get { return GetParamInt(ECharacterParam.RAGE); } }
	/// <summary>
	/// Depends on curHealth alone, so a character is dead until Setup gives it health.
	/// </summary>
	public bool isAlive { get { return curHealth > 0; } }
	public bool isDead { get { return !isAlive; } }
	public bool isFullHealth { get { return curHealth >= maxHealth; } }
	public bool isFullRage { get { return curRage >= maxRage; } }

	/// <summary>
	/// A baseId of 0 means no character has damaged it yet; the first pair is set once, the last
	/// pair is overwritten on every damage.
	/// </summary>
	public int firstDamagerBaseId { get; private set; }
	public int firstDamagerLevel { get; private set; }
	public int lastDamagerBaseId { get; private set; }
	public int lastDamagerLevel { get; private set; }

	public Transform transformForChangesInfo { get { return transform; } }
	/// <summary>
	/// Lets callers wait for both running schemes and the turn start or end coroutines.
	/// </summary>
	public bool isActionRunning { get { return runningSchemes > 0 || turnStarting; } }
	public int abilitiesCount { get { return abilities.Count; } }
	public int passiveEffectsCount { get { return passiveEffects.Count; } }
	public Ability selectedAbility { get; private set; }
	public Item selectedItem { get; private set; }
	public Tactic selectedTactic { get; private set; }
	public bool hasSelectedAbility { get { return selectedAbility != null; } }
	public bool hasSelectedItem { get { return selectedItem != null; } }
	public bool hasSelectedTactic { get { return selectedTactic != null; } }
	#endregion

	#region Unity
	/// <summary>
	/// Unity runs Awake when the object is instantiated, so buffManager and parameters exist before
	/// Setup uses them.
	/// </summary>
	private void Awake()
	{
		if (spriteAnimator == null)
		{
			spriteAnimator = GetComponentInChildren<SpriteAnimator3000>();
		}
		if (spriteRenderer == null)
		{
			spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		}
		// The lambda tests child names; matching children become sockets that schemes can look up
		// by name.
		foreach (var socket in Utils.FindChilds<Transform>(transform, childName => childName.EndsWith("_SOCKET")))
		{
			if (!sockets.ContainsKey(socket.name))
			{
				sockets.Add(socket.name, socket);
			}
		}
		buffManager = new BuffManager(this);
		parameters = new Dictionary<ECharacterParam, ModifierFloat>();
		selection = ECharacterSelection.NORMAL;
	}

	private void OnDestroy()
	{
		// characterEntity is assigned only in Setup, so it tells set-up characters from ones that
		// never were.
		if (onDestroyed != null && characterEntity != null) // a preloaded copy was never set up
		{
			onDestroyed(this);
		}
	}
	#endregion

	#region Setup
	/// <summary>
	/// The order of steps matters: parameters must exist before health and rage are clamped against
	/// their maximums, and the placeholder must be set before Flip reads its side. Listeners of
	/// onCreated see the character before its fitting effects are added.
	/// </summary>
	public void Setup(CharacterEntity characterEntity, CharacterInfo characterInfo, CharacterPlaceholder placeholder, Team team, Team enemyTeam)
	{
		this.characterEntity = characterEntity;
		this.characterInfo = characterInfo;
		this.team = team;
		this.enemyTeam = enemyTeam;
		baseId = characterInfo.baseId;
		level = characterInfo.level;
		name = string.IsNullOrEmpty(characterEntity.GameDesignName) ? name : characterEntity.GameDesignName;

		// Only each parameter's floatBase is taken from the record; a parameter the record lacks
		// starts at 0.
		foreach (ECharacterParam param in Constants.Characters.PARAMS_ARRAY)
		{
			ModifierFloat source = characterInfo.GetParam(param);
			ModifierFloat value = new ModifierFloat(source != null ? source.floatBase : 0f);
			// A local copy of the loop variable, so each handler reports its own parameter.
			ECharacterParam p = param;
			value.onDeltaChanged += delta => OnParamDeltaChanged(p, delta);
			parameters[param] = value;
		}
		// Example: the HP parameter gives 100, the record's maximum is 120 and its current health
		// is 115; the limit is Max(100, 120) = 120, so 115 is kept even though maxHealth stays 100
		// until the fitting effects apply.
		curHealth = Mathf.Clamp(characterInfo.curHealth, 0, Mathf.Max(maxHealth, characterInfo.maxHealth)); // fitting items raise the maximum below
		curRage = Mathf.Clamp(characterInfo.curRage, 0, Mathf.Max(maxRage, characterInfo.maxRage));

		// The loop condition also covers a null id array, which gives no schemes.
		for (int i = 0; characterEntity.ActionSchemeIds != null && i < characterEntity.ActionSchemeIds.Length; i++)
		{
			// AddScheme ignores a null scheme.
			AddScheme(ActionScheme.Create(this, GameDictionaries.GetEntityById<int, ActionSchemeEntity>(characterEntity.ActionSchemeIds[i])));
		}
		AttachToPlaceholder(placeholder);
		Flip();
		PlayAnimation("idle");
		// Runs after the entity schemes are added, so ability schemes win on equal names.
		SetupAbilities();
		if (onCreated != null)
		{
			onCreated(this);
		}

		foreach (var fitting in characterInfo.fitting.Values)
		{
			// Empty slots and items that are not fitting items give null and are skipped.
			var fittingEntity = fitting != null && !fitting.isEmpty ? GameDictionaries.GetBaseItemEntityById(fitting.itemId) as FittingItemEntity : null;
			if (fittingEntity != null)
			{
				StartCoroutine(AddPassiveEffects(fittingEntity.PassiveEffects));
			}
		}
	}

	// One ability a group: the one the record selected (monsters' groups are selected from the start).
	private void SetupAbilities()
	{
		// A null group array is treated as empty.
		AbilityGroupElement[] groups = characterEntity.AbilityGroupElements ?? new AbilityGroupElement[0];
		for (int g = 0; g < groups.Length; g++)
		{
			// The record picks one index for each group; an index outside the group or an ability
			// not available at this level skips the group.
			int idx = characterInfo.GetSelectedAbilityIdx(g);
			AbilityElement[] elements = groups[g].AbilityElements;
			if (elements == null || idx < 0 || idx >= elements.Length || !elements[idx].IsAbilityAvailable(level))
			{
				continue;
			}
			AbilityEntity entity = GameDictionaries.GetEntityById<int, AbilityEntity>(elements[idx].AbilityId);
			if (entity == null)
			{
				logger.Error(debugName + ": ability not found for id=" + elements[idx].AbilityId);
				continue;
			}
			// The ability joins the list even when its entity has no name and so gets no scheme.
			var ability = new Ability(this, entity, elements[idx].AbilityPriorityWeight);
			abilities.Add(ability);
			if (!string.IsNullOrEmpty(entity.Name))
			{
				// Each of the entity's elements becomes a sub-scheme of a scheme named after the
				// ability, run later through RunScheme by that name.
				var scheme = new AbilityScheme(this, entity.Id, entity.Name);
				for (int i = 0; entity.Elements != null && i < entity.Elements.Length; i++)
				{
					scheme.Add(ActionScheme.Create(this, entity.Elements[i]));
				}
				AddScheme(scheme);
			}
			if (ability.isPassive && entity.PassiveEffects != null)
			{
				// A passive ability either becomes a buff the character casts on itself for
				// BuffInfo.MAX_DURATION, or adds its effects directly as passive effects.
				if (entity.PassiveLikeBuff)
				{
					StartCoroutine(buffManager.Activate(new Buff(this, this, new BuffInfo(entity.PassiveEffects, BuffInfo.MAX_DURATION))));
				}
				else
				{
					StartCoroutine(AddPassiveEffects(entity.PassiveEffects));
				}
			}
		}
	}

	private void AddScheme(ActionScheme scheme)
	{
		if (scheme != null)
		{
			schemes[scheme.name] = scheme;
		}
	}

	public void AttachToPlaceholder(CharacterPlaceholder placeholder)
	{
		// A null placeholder is stored and still announced, but the position is left unchanged.
		this.placeholder = placeholder;
		if (placeholder != null)
		{
			logger.Info(debugName + " stands at " + placeholder.placeholderType);
			transform.position = placeholder.characterPosition;
		}
		if (onPlaceholderChanged != null)
		{
			onPlaceholderChanged(this, placeholder);
		}
	}

	public void DestroySelf()
	{
		Destroy(gameObject);
	}
	#endregion

	#region Health and rage
	// Damage (negative) or heal of the living; only Resurrection brings the dead back.
	public void ChangeHealth(int value, int resist, ECharacterWeakness weakness, EDamageFactor damageFactor, IDamager damager)
	{
		if (isDead)
		{
			return;
		}
		int prev = curHealth;
		// Example: health 30 and value -50 give 0, or 1 with FORBIDDEN_DEATH; health 30 and value
		// +50 with maxHealth 60 give 60.
		int health = Mathf.Clamp(curHealth + value, 0, maxHealth);
		if (health == 0 && HasPassiveEffect(EPassiveEffectType.FORBIDDEN_DEATH))
		{
			health = 1;
		}
		curHealth = health;
		var character = damager as Character;
		// Only damage from a Character records a damager; heals and other damager types leave the
		// fields as they are.
		if (value < 0 && character != null)
		{
			if (firstDamagerBaseId == 0)
			{
				firstDamagerBaseId = character.baseId;
				firstDamagerLevel = character.level;
			}
			lastDamagerBaseId = character.baseId;
			lastDamagerLevel = character.level;
		}
		logger.Info(debugName + (value < 0 ? " takes " + (prev - curHealth) + " " + weakness + " damage" : " heals " + (curHealth - prev)) + (damageFactor != EDamageFactor.NONE ? " (" + damageFactor + ")" : "") + (character != null ? " from " + character.debugName : "") + ", health " + curHealth + "/" + maxHealth);
		// The info carries the real change, for example -30 when 50 damage met 30 health, not the
		// requested value.
		OnHealthChanged(prev, new ChangeHealthInfo(curHealth - prev, resist, weakness, damageFactor));
	}

	/// <summary>
	/// Unlike ChangeHealth, it also applies to the dead and skips FORBIDDEN_DEATH, so setting 0
	/// kills even a protected character. The reported change uses HOLY with no resist and no damage
	/// factor.
	/// </summary>
	public void SetHealth(int value)
	{
		int prev = curHealth;
		curHealth = Mathf.Clamp(value, 0, maxHealth);
		OnHealthChanged(prev, new ChangeHealthInfo(curHealth - prev, 0, ECharacterWeakness.HOLY, EDamageFactor.NONE));
	}

	public void Resurrection(int health)
	{
		if (isAlive)
		{
			return;
		}
		// Clearing both fields lets the next death run its death scheme again and restarts the
		// revive count.
		deathSchemeStarted = false;
		deadTurns = 0;
		// At least 1, so the revive branch of OnHealthChanged runs; for example Resurrection(0)
		// gives health 1.
		SetHealth(Mathf.Max(1, health));
	}

	private void OnHealthChanged(int prev, ChangeHealthInfo info)
	{
		if (onHealthChanged != null)
		{
			onHealthChanged(curHealth, maxHealth);
		}
		if (onDamaged != null)
		{
			// Raised on every change, heals and zero changes included; receivers check the sign in
			// the info.
			onDamaged(this, info);
		}
		// The death branch runs only when health falls from above zero to zero, and the revive
		// branch only when it rises from zero.
		if (prev > 0 && curHealth == 0)
		{
			logger.Info(debugName + " dies");
			if (isGamer)
			{
				GamerController.gamer.statsInfo.CHARACTER_DEATHS.Increment();
			}
			// Dead characters drop out of selection until revived, when it returns to NORMAL.
			selection = ECharacterSelection.NONE;
			buffManager.OnCharacterDead();
			if (onDeath != null)
			{
				onDeath();
			}
		}
		else if (prev == 0 && curHealth > 0)
		{
			selection = ECharacterSelection.NORMAL;
			PlayAnimation("idle");
			if (onRevive != null)
			{
				onRevive();
			}
		}
	}

	/// <summary>
	/// Negative values spend rage; the result is clamped to 0, so a cost above the current rage
	/// leaves 0.
	/// </summary>
	public void ChangeRage(int value)
	{
		SetRage(curRage + value);
	}

	public void SetRage(int value)
	{
		int prev = curRage;
		curRage = Mathf.Clamp(value, 0, maxRage);
		if (onRageChanged != null)
		{
			onRageChanged(curRage, maxRage);
		}
		// onRageChanged is raised on every call, onRaged only when the value really changed, with
		// the difference.
		if (onRaged != null && curRage != prev)
		{
			onRaged(this, curRage - prev);
		}
	}

	public void OnDamageFactor(EDamageFactor damageFactor)
	{
		// One handler at most, by priority: TOTAL_RESIST over EVADE over BLOCK.
		Action<Character> handler = damageFactor.Has(EDamageFactor.TOTAL_RESIST) ? onTotalResist : damageFactor.Has(EDamageFactor.EVADE) ? onEvaded : damageFactor.Has(EDamageFactor.BLOCK) ? onBlocked : null;
		if (damageFactor.Has(EDamageFactor.TOTAL_RESIST) || damageFactor.Has(EDamageFactor.EVADE))
		{
			logger.Info(debugName + (damageFactor.Has(EDamageFactor.TOTAL_RESIST) ? " resists totally" : " evades")); // a block shows in the damage taken
		}
		if (handler != null)
		{
			handler(this);
		}
	}

	// The dead play their death scheme once, right after they die.
	public void RunDeathSchemeIfNeed()
	{
		// this == null is Unity's check for a destroyed object.
		if (isAlive || deathSchemeStarted || this == null)
		{
			return;
		}
		deathSchemeStarted = true;
		// The scheme targets the character itself at its own placeholder; without such a scheme
		// only the animation of that name plays.
		if (ContainsScheme(ActionScheme.DEAD) && placeholder != null)
		{
			RunScheme(ActionScheme.DEAD, placeholder.placeholderType, placeholder.placeholderType, new List<ECharacterPlaceholderType> { placeholder.placeholderType }, null);
		}
		else
		{
			PlayAnimation(ActionScheme.DEAD);
		}
	}

	// On the turn of a dead member: it comes back after its entity's TurnsToRevive, if any.
	public void CheckDeath()
	{
		RunDeathSchemeIfNeed();
		// ++deadTurns runs only when the conditions before it hold. Example: with TurnsToRevive 2,
		// the first call while dead makes the count 1, the second makes it 2 and revives with full
		// health.
		if (isDead && characterEntity != null && characterEntity.TurnsToRevive > 0 && ++deadTurns >= characterEntity.TurnsToRevive)
		{
			Resurrection(maxHealth);
		}
	}
	#endregion

	#region Parameters
	public ModifierFloat GetParam(ECharacterParam param)
	{
		ModifierFloat value;
		// Null for a parameter that was never added, which is every parameter before Setup.
		return parameters.TryGetValue(param, out value) ? value : null;
	}

	/// <summary>
	/// Returns false and 0 when the parameter is missing.
	/// </summary>
	public bool GetParamValue(ECharacterParam param, out float value)
	{
		ModifierFloat modifier = GetParam(param);
		value = modifier != null ? modifier.floatValue : 0f;
		return modifier != null;
	}

	private int GetParamInt(ECharacterParam param)
	{
		ModifierFloat modifier = GetParam(param);
		return modifier != null ? modifier.intValue : 0;
	}

	public bool GetStrengthsValue(ECharacterWeakness weakness, out float value)
	{
		value = 0f;
		// False with 0 when there is no record.
		return characterInfo != null && characterInfo.GetStrengthsValue(weakness, out value);
	}

	public bool GetWeaknessValue(ECharacterWeakness weakness, out float value)
	{
		value = 0f;
		return characterInfo != null && characterInfo.GetWeaknessValue(weakness, out value);
	}

	private void OnParamDeltaChanged(ECharacterParam param, float delta)
	{
		// Lowering the HP maximum can leave health above it. Example: HP drops from 100 to 80
		// while health is 95, so SetHealth(80) runs and reports a change of -15. Rage is clamped
		// on any change that leaves it above the maximum.
		if (param == ECharacterParam.HP && delta < 0f && curHealth > maxHealth)
		{
			SetHealth(maxHealth);
		}
		else if (param == ECharacterParam.RAGE && curRage > maxRage)
		{
			SetRage(maxRage);
		}
		// Raised after the clamp, so listeners read settled values.
		if (onParamChanged != null)
		{
			onParamChanged(this, param, delta);
		}
	}
	#endregion

	#region Passive effects
	public bool HasPassiveEffect(EPassiveEffectType passiveEffect)
	{
		return GetPassiveEffectCount(passiveEffect) > 0;
	}

	/// <summary>
	/// A linear count over the list; the same type can appear more than once.
	/// </summary>
	public int GetPassiveEffectCount(EPassiveEffectType passiveEffect)
	{
		int count = 0;
		for (int i = 0; i < passiveEffects.Count; i++)
		{
			if (passiveEffects[i].effectType == passiveEffect)
			{
				count++;
			}
		}
		return count;
	}

	public void GetPassiveEffect(EPassiveEffectType passiveEffect, List<IPassiveEffect> result)
	{
		for (int i = 0; i < passiveEffects.Count; i++)
		{
			if (passiveEffects[i].effectType == passiveEffect)
			{
				result.Add(passiveEffects[i]);
			}
		}
	}

	/// <summary>
	/// Null for an index out of range.
	/// </summary>
	public PassiveEffect GetPassiveEffectByIndex(int index)
	{
		return index >= 0 && index < passiveEffects.Count ? passiveEffects[index] : null;
	}

	private IEnumerator AddPassiveEffects(PassiveEffectElement[] elements)
	{
		for (int i = 0; elements != null && i < elements.Length; i++)
		{
			PassiveEffect passiveEffect = PassiveEffect.Create(this, elements[i]);
			if (passiveEffect != null)
			{
				// Each effect is waited for before the next is created; the dummy result is not
				// read.
				yield return AddPassiveEffect(passiveEffect, AddPassiveEffectResult.dummy);
			}
		}
	}

	// Adds the effect; a lasting one (not continuous: a parameter change, a mark) takes hold at once on its owner.
	public IEnumerator AddPassiveEffect(PassiveEffect passiveEffect, AddPassiveEffectResult result)
	{
		// Adding the same instance twice does nothing and leaves result unchanged.
		if (passiveEffect == null || passiveEffects.Contains(passiveEffect))
		{
			yield break;
		}
		passiveEffects.Add(passiveEffect);
		result.result = true;
		OnPassiveEffectCountChanged(passiveEffect.effectType, 1);
		// Only a lasting effect that can run in its own sequence on its owner runs at once;
		// continuous effects wait for OnCheckPassiveEffects.
		if (!passiveEffect.effectContinious && passiveEffect.CanRun(passiveEffect.effectSequence, this))
		{
			yield return passiveEffect.Run(this);
		}
	}

	public void RemovePassiveEffect(PassiveEffect passiveEffect)
	{
		if (passiveEffect != null && passiveEffects.Remove(passiveEffect))
		{
			// Cancel is called after removal, so the effect is already gone from the list while it
			// undoes its work.
			passiveEffect.Cancel(this);
			OnPassiveEffectCountChanged(passiveEffect.effectType, -1);
		}
	}

	public void RemovePassiveEffect(EPassiveEffectType passiveEffectType)
	{
		// Buffs carrying the effect are removed first, then the effects left in the list.
		buffManager.RemoveWithEffect(passiveEffectType);
		for (int i = passiveEffects.Count - 1; i >= 0; i--)
		{
			// The bound check keeps the index valid if a removal takes away more than one entry.
			if (i < passiveEffects.Count && passiveEffects[i].effectType == passiveEffectType)
			{
				RemovePassiveEffect(passiveEffects[i]);
			}
		}
	}

	private void OnPassiveEffectCountChanged(EPassiveEffectType type, int delta)
	{
		int count = GetPassiveEffectCount(type);
		if (onPassiveEffectChanged != null)
		{
			onPassiveEffectChanged(type, count);
		}
		if (onPassiveEffect != null)
		{
			// Passes the count before and after, for example 1 and 2 when an effect is added.
			onPassiveEffect(this, type, count - delta, count);
		}
	}

	// Runs this character's effects of the sequence that apply to the target.
	public IEnumerator OnCheckPassiveEffects(EPassiveEffectSequence sequence, Character target)
	{
		// A copy, so effects may add or remove effects while running; the Contains check skips
		// those removed meanwhile.
		var list = new List<PassiveEffect>(passiveEffects);
		for (int i = 0; i < list.Count; i++)
		{
			if (target != null && passiveEffects.Contains(list[i]) && list[i].CanRun(sequence, target))
			{
				yield return list[i].Run(target);
			}
		}
	}

	private IEnumerator CheckPassiveEffectsOnAll(EPassiveEffectSequence sequence)
	{
		// Members are gathered once at the start; later changes to the teams are not seen.
		var all = new List<Character>();
		for (int t = 0; BattleController.Team != null && t < BattleController.Team.all.Count; t++)
		{
			all.AddRange(BattleController.Team.all[t].members);
		}
		// Stops if this character is destroyed during a run.
		for (int i = 0; i < all.Count && this != null; i++)
		{
			yield return OnCheckPassiveEffects(sequence, all[i]);
		}
	}
	#endregion

	#region Turn
	// The member's turn begins: effects before its action run, then it may act.
	public void OnSelected()
	{
		// Expects team to be set by Setup.
		logger.Info("Turn of " + debugName + " (" + team.teamType + "), health " + curHealth + "/" + maxHealth + ", rage " + curRage + "/" + maxRage);
		if (onSelected != null)
		{
			onSelected(this);
		}
		// Set before the coroutine starts, so isActionRunning is true at once.
		turnStarting = true;
		RunDetached(TurnStartCoroutine());
	}

	private IEnumerator TurnStartCoroutine()
	{
		if (ContainsScheme(ActionScheme.SELECTED) && placeholder != null)
		{
			yield return GetScheme(ActionScheme.SELECTED).Run(new ActionTaskTarget(this), new ActionTaskTarget(this), new List<ECharacterPlaceholderType> { placeholder.placeholderType });
		}
		yield return CheckPassiveEffectsOnAll(EPassiveEffectSequence.BEFORE_ATTACK);
		turnStarting = false;
		// The character may have been destroyed while the scheme or effects ran.
		if (this == null)
		{
			yield break;
		}
		// An effect before its action may have killed it; the turn then passes at once.
		if (isDead)
		{
			RunDeathSchemeIfNeed();
			StopActions();
			BattleController.Team.Next();
			yield break;
		}
		if (onActionSchemeAvailable != null)
		{
			onActionSchemeAvailable(true);
		}
	}

	public void OnDeselected()
	{
		StopActions();
		// The deselect scheme runs only for the living.
		if (isAlive && placeholder != null && ContainsScheme(ActionScheme.DESELECTED))
		{
			RunScheme(ActionScheme.DESELECTED, placeholder.placeholderType, placeholder.placeholderType, new List<ECharacterPlaceholderType> { placeholder.placeholderType }, null);
		}
		if (onActionSchemeAvailable != null)
		{
			onActionSchemeAvailable(false);
		}
		if (onDeselected != null)
		{
			onDeselected(this);
		}
	}

	// Stops choosing: the selected ability, item or tactic is dropped.
	public void StopActions()
	{
		DeselectAbility();
		DeselectItem();
		DeselectTactic();
	}

	// The member's action is over: effects after its action run and the next member takes the turn.
	public void EndActions()
	{
		// Unity's check for a destroyed object.
		if (this == null)
		{
			return;
		}
		if (onActionSchemeAvailable != null)
		{
			onActionSchemeAvailable(false);
		}
		// The same flag covers the turn end, so isActionRunning stays true until Next is called.
		turnStarting = true;
		RunDetached(EndActionsCoroutine());
	}

	private IEnumerator EndActionsCoroutine()
	{
		yield return CheckPassiveEffectsOnAll(EPassiveEffectSequence.AFTER_ATTACK);
		turnStarting = false;
		if (BattleController.Team != null)
		{
			BattleController.Team.Next();
		}
	}
	#endregion

	#region Abilities, items, tactics
	public Ability GetAbilityByIndex(int index)
	{
		return index >= 0 && index < abilities.Count ? abilities[index] : null;
	}

	// Selecting what the member will do; a selection without targets stays selected with none (so nothing can be used).
	public void SelectAbility(Ability ability)
	{
		// Every earlier selection is dropped first, so at most one of ability, item and tactic is
		// selected.
		StopActions();
		if (ability == null)
		{
			return;
		}
		// A failed CanSelect leaves nothing selected; a failed Select leaves the ability selected;
		// both raise onAbilityError.
		ETargetingError error = ability.CanSelect();
		if (error == ETargetingError.OK)
		{
			selectedAbility = ability;
			error = ability.Select();
		}
		if (error == ETargetingError.OK)
		{
			if (onAbilitySelected != null)
			{
				onAbilitySelected(ability);
			}
		}
		else if (onAbilityError != null)
		{
			onAbilityError(this, ability, error);
		}
	}

	public void DeselectAbility()
	{
		if (selectedAbility != null)
		{
			var ability = selectedAbility;
			// Cleared before Deselect, so a nested call back into DeselectAbility finds nothing to
			// do.
			selectedAbility = null;
			ability.Deselect();
			if (onAbilityDeselected != null)
			{
				onAbilityDeselected(ability);
			}
		}
	}

	public void UseAbility(Ability ability)
	{
		logger.Info(debugName + " uses ability " + ability.entity.GameDesignName);
		// The cost is taken through ChangeRage, which clamps at 0.
		ChangeRage(-ability.entity.RageCost);
		if (onAbilityUsed != null)
		{
			onAbilityUsed(this, ability);
		}
	}

	public void StopAbility(Ability ability)
	{
		if (onAbilityStopped != null)
		{
			onAbilityStopped(this, ability);
		}
	}

	public void SelectItem(Item item)
	{
		StopActions();
		if (item == null)
		{
			return;
		}
		ETargetingError error = item.CanSelect();
		if (error == ETargetingError.OK)
		{
			selectedItem = item;
			error = item.Select(this);
		}
		if (error == ETargetingError.OK)
		{
			if (onItemSelected != null)
			{
				onItemSelected(item);
			}
		}
		else if (onItemError != null)
		{
			onItemError(this, item, error);
		}
	}

	public void DeselectItem()
	{
		if (selectedItem != null)
		{
			var item = selectedItem;
			selectedItem = null;
			item.Deselect();
			if (onItemDeselected != null)
			{
				onItemDeselected(item);
			}
		}
	}

	public void UseItem(Item item)
	{
		logger.Info(debugName + " uses item " + item.entity.GameDesignName);
		item.DecreaseAmount();
		if (onItemUsed != null)
		{
			onItemUsed(this, item);
		}
	}

	public void SelectTactic(Tactic tactic)
	{
		StopActions();
		if (tactic == null)
		{
			return;
		}
		ETargetingError error = tactic.CanSelect();
		if (error == ETargetingError.OK)
		{
			selectedTactic = tactic;
			error = tactic.Select(this);
		}
		if (error == ETargetingError.OK)
		{
			if (onTacticSelected != null)
			{
				onTacticSelected(tactic);
			}
		}
		else if (onTacticError != null)
		{
			onTacticError(this, tactic, error);
		}
	}

	public void DeselectTactic()
	{
		if (selectedTactic != null)
		{
			var tactic = selectedTactic;
			selectedTactic = null;
			tactic.Deselect();
			if (onTacticDeselected != null)
			{
				onTacticDeselected(tactic);
			}
		}
	}
	#endregion

	#region Action schemes
	public bool ContainsScheme(string name)
	{
		// Names are lower-cased before the lookup; null or empty names are never found.
		return !string.IsNullOrEmpty(name) && schemes.ContainsKey(name.ToLowerInvariant());
	}

	public ActionScheme GetScheme(string name)
	{
		ActionScheme scheme;
		return !string.IsNullOrEmpty(name) && schemes.TryGetValue(name.ToLowerInvariant(), out scheme) ? scheme : null;
	}

	public void ExtractSchemeNames(List<string> result)
	{
		// Adds the names as stored.
		result.AddRange(schemes.Keys);
	}

	public void RunScheme(string name, ECharacterPlaceholderType initiator, ECharacterPlaceholderType target, List<ECharacterPlaceholderType> availableTargets, Action callback)
	{
		ActionScheme scheme = GetScheme(name);
		if (scheme == null)
		{
			// A missing scheme is only logged; the other overload still calls the callback.
			logger.Error(debugName + ": action scheme " + name + " not found");
		}
		RunScheme(scheme, initiator, target, availableTargets, callback);
	}

	public void RunScheme(ActionScheme scheme, ECharacterPlaceholderType initiator, ECharacterPlaceholderType target, List<ECharacterPlaceholderType> availableTargets, Action callback)
	{
		// With no scheme the callback runs at once and nothing is counted.
		if (scheme == null)
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}
		// Counted before the events fire, so their listeners already see isActionRunning as true.
		runningSchemes++;
		if (onActionSchemeAvailable != null)
		{
			onActionSchemeAvailable(false);
		}
		if (onActionSchemeRunning != null)
		{
			onActionSchemeRunning();
		}
		RunDetached(RunSchemeCoroutine(scheme, new ActionTaskTarget(initiator), new ActionTaskTarget(target), availableTargets, callback));
	}

	private IEnumerator RunSchemeCoroutine(ActionScheme scheme, ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets, Action callback)
	{
		yield return scheme.Run(initiator, target, availableTargets, null);
		// The counter drops only after the scheme has finished, then the callback runs.
		runningSchemes--;
		if (callback != null)
		{
			callback();
		}
	}

	// Runs on the runtime object (so that it ends even if this character goes away meanwhile), else on this character.
	private void RunDetached(IEnumerator routine)
	{
		if (RuntimeController.Coroutine(routine) == null)
		{
			StartCoroutine(routine);
		}
	}
	#endregion

	#region Look: animation, sockets, flip
	public bool PlayAnimation(string animationName)
	{
		// True with no animator, so callers do not treat that as a failure.
		return spriteAnimator == null || spriteAnimator.Play(animationName);
	}

	public float GetAnimationLength(string animationName)
	{
		return spriteAnimator != null ? spriteAnimator.GetClipLength(animationName) : SpriteAnimator3000.DEFAULT_CLIP_LENGTH;
	}

	public float GetCurrentAnimationNormalizedTime()
	{
		return spriteAnimator != null ? spriteAnimator.normalizedTime : 0f;
	}

	public bool ContainsSocket(string socketName)
	{
		return socketName != null && sockets.ContainsKey(socketName);
	}

	public bool GetSocketWorldPosition(string socketName, out Vector3 position)
	{
		Transform socket;
		if (socketName == null || !sockets.TryGetValue(socketName, out socket) || socket == null)
		{
			position = Vector3.zero;
			return false;
		}
		// When flipped, the socket's local x is mirrored before the point is taken to world space;
		// for example local (0.3, 1.2) becomes (-0.3, 1.2).
		Vector3 local = socket.localPosition;
		if (isFliped)
		{
			local.x = -local.x;
		}
		position = transform.TransformPoint(local);
		return true;
	}

	// Faces the side given; without a value, faces the enemy side (the right team is flipped).
	public void Flip()
	{
		// Right-side placeholders face flipped; without a placeholder the enemy team is flipped.
		Flip(placeholder != null ? placeholder.isRight : isEnemy);
	}

	public void Flip(bool value)
	{
		isFliped = value;
		if (spriteAnimator != null)
		{
			spriteAnimator.flipX = value;
		}
	}

	public void Blink(float duration)
	{
		// Only stores the end time for others to read.
		blinkEndTime = Time.time + duration;
	}

	public void MakeShadow()
	{
		isShadow = true;
		if (spriteRenderer != null)
		{
			// Keeps the colour and sets alpha to half.
			spriteRenderer.color = Utils.ChangeAlpha(spriteRenderer.color, 0.5f);
		}
	}

	public void StepBack(float offset, float stepDuration, float backDuration)
	{
		StartCoroutine(StepBackCoroutine(offset, stepDuration, backDuration));
	}

	private IEnumerator StepBackCoroutine(float offset, float stepDuration, float backDuration)
	{
		Vector3 from = transform.position;
		// Steps away from the way it faces: to the right when flipped, else to the left, by offset
		// units, then comes back.
		Vector3 to = from + (isFliped ? Vector3.right : Vector3.left) * offset;
		yield return MoveCoroutine(from, to, stepDuration);
		yield return MoveCoroutine(to, from, backDuration);
	}

	private IEnumerator MoveCoroutine(Vector3 from, Vector3 to, float duration)
	{
		// A zero or negative duration skips the loop and snaps to the end without waiting a frame.
		for (float time = 0f; time < duration; time += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(from, to, time / duration);
			yield return null;
		}
		// Ends exactly at the target, since the last loop step stops short of it.
		transform.position = to;
	}
	#endregion
}
