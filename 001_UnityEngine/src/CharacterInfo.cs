/*
 * Keeps a hero's saved state and the effects acting on it outside battle. Load and the full
 * constructor both end in Init, which binds the record to its entity's slots, ability groups and
 * fitting effects. Parameters are then built lazily from the entity's base values. Health changes
 * go through ChangeHealth, which clamps, fires the callbacks and tells the buff manager of a
 * death. Fitting items, buffs and turn processing all share one passive effect list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

/// <summary> A hero's saved record (party, inventory, abilities); also the target of act tasks and buffs out of battle. </summary>
public class CharacterInfo : AbstractLoadInfo, ICharacter
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<CharacterInfo>();

	[IgnoreDataMember]
	public override int actualVersion { get { return 2; } }

	#region Saved
	public int baseId { get; private set; }
	public int level { get; private set; }
	public int curHealth { get; private set; }
	public int curRage { get; private set; }
	public int abilityCooldown { get; private set; }
	public Dictionary<EFittingItemSlot, ItemInfo> fitting { get; private set; }

	/// <summary>
	/// These are parallel arrays indexed by the entity's ability groups, and Init keeps both at the
	/// same length.
	/// </summary>
	private bool[] researchedAbilityGroups = new bool[0];
	private int[] selectedAbilities = new int[0];
	#endregion

	#region Runtime
	public Action<ChangeHealthInfo> onHealthChanged;
	public Action<EFittingItemSlot> onFittingChanged;
	public Action onEvaded;
	public Action onBlocked;
	public Action onTotalResist;

	private CharacterEntity entity;
	/// <summary>
	/// Built on first access and dropped by Init, so a newly resolved entity gets fresh base
	/// values.
	/// </summary>
	private Dictionary<ECharacterParam, ModifierFloat> _parameters;
	private ActBuffManager _buffManager;
	private readonly List<ActPassiveEffect> passiveEffects = new List<ActPassiveEffect>();
	#endregion

	public CharacterInfo()
	{
		fitting = new Dictionary<EFittingItemSlot, ItemInfo>();
	}

	public CharacterInfo(int baseId, int level, int curHealth, int curRage = 0) : this()
	{
		this.baseId = baseId;
		this.level = level;
		this.curHealth = curHealth;
		this.curRage = curRage;
		Init();
	}

	public Dictionary<ECharacterParam, ModifierFloat> parameters
	{
		get
		{
			// Only params in PARAMS_ARRAY get an entry, and GetParam returns null for the rest.
			// With no entity, every base value is 0.
			if (_parameters == null)
			{
				_parameters = new Dictionary<ECharacterParam, ModifierFloat>();
				foreach (ECharacterParam param in Constants.Characters.PARAMS_ARRAY)
				{
					_parameters[param] = new ModifierFloat(GetBaseParam(entity, param));
				}
			}
			return _parameters;
		}
	}

	public ActBuffManager buffManager { get { return _buffManager ?? (_buffManager = new ActBuffManager(this)); } }

	public bool isEmpty { get { return baseId <= 0; } }
	public int raceId { get { return entity != null ? entity.RaceId : 0; } }
	public ECharacterType characterType { get { return entity != null ? entity.Type : default(ECharacterType); } }
	public string debugName { get { return (entity != null ? entity.GameDesignName : "character") + "(baseId=" + baseId + ", level=" + level + ")"; } }
	/// <summary>
	/// Without an entity, the current health stands in as the maximum, so isFullHealth then holds.
	/// </summary>
	public int maxHealth { get { return entity != null ? GetParam(ECharacterParam.HP).intValue : curHealth; } }
	public bool isAlive { get { return curHealth > 0; } }
	public bool isDead { get { return !isAlive; } }
	public bool isFullHealth { get { return curHealth >= maxHealth; } }
	public int maxRage { get { return entity != null ? GetParam(ECharacterParam.RAGE).intValue : curRage; } }
	public bool isFullRage { get { return curRage >= maxRage; } }

	public override string ToString()
	{
		return debugName;
	}

	#region Load/Save
	public override void Load(BinaryReader reader)
	{
		// Must stay first, because the fields below follow the base data in the stream, as Save
		// writes them.
		base.Load(reader);
		baseId = reader.ReadInt32();
		level = reader.ReadInt32();
		curHealth = reader.ReadInt32();
		// Saves older than version 2 have no rage field, so rage then starts at 0.
		curRage = version >= 2 ? reader.ReadInt32() : 0;
		abilityCooldown = reader.ReadInt32();

		// Cleared so that slots from an earlier load don't survive. A false flag stores the slot
		// with a null item, which means an empty slot.
		fitting.Clear();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			EFittingItemSlot slot = (EFittingItemSlot)reader.ReadInt32();
			ItemInfo item = null;
			if (reader.ReadBoolean())
			{
				item = new ItemInfo();
				item.Load(reader);
			}
			fitting[slot] = item;
		}

		count = reader.ReadInt32();
		// Each group is saved as a researched flag followed by its selected index, so one count
		// sizes both arrays.
		researchedAbilityGroups = new bool[count];
		selectedAbilities = new int[count];
		for (int i = 0; i < count; i++)
		{
			researchedAbilityGroups[i] = reader.ReadBoolean();
			selectedAbilities[i] = reader.ReadInt32();
		}

		Init();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(baseId);
		writer.Write(level);
		writer.Write(curHealth);
		writer.Write(curRage);
		writer.Write(abilityCooldown);

		writer.Write(fitting.Count);
		foreach (var kvp in fitting)
		{
			writer.Write((int)kvp.Key);
			writer.Write(kvp.Value != null);
			if (kvp.Value != null)
			{
				kvp.Value.Save(writer);
			}
		}

		writer.Write(researchedAbilityGroups.Length);
		for (int i = 0; i < researchedAbilityGroups.Length; i++)
		{
			writer.Write(researchedAbilityGroups[i]);
			writer.Write(selectedAbilities[i]);
		}
	}

	// Binds the record to its entity: fitting slots, ability groups, parameters and the fitting items' effects.
	private void Init()
	{
		// The result is null when no entity matches base id and level. In that case slots,
		// abilities and effects are left untouched, and parameters rebuild with all base values 0.
		entity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(baseId, level);
		_parameters = null;
		if (entity == null)
		{
			return;
		}

		if (entity.FittingSlots != null)
		{
			foreach (EFittingItemSlot slot in entity.FittingSlots)
			{
				if (!fitting.ContainsKey(slot))
				{
					// Slots the entity has but the record lacks are added empty, and slots already
					// present keep their item.
					fitting.Add(slot, null);
				}
			}
		}

		AbilityGroupElement[] groups = entity.AbilityGroupElements ?? new AbilityGroupElement[0];
		int oldCount = researchedAbilityGroups.Length;
		// The arrays follow the entity's group count: extra entries are cut off and new ones start
		// unresearched.
		Array.Resize(ref researchedAbilityGroups, groups.Length);
		Array.Resize(ref selectedAbilities, groups.Length);
		for (int i = 0; i < groups.Length; i++)
		{
			if (i >= oldCount)
			{
				// -1 marks a new group with no selection yet, while kept entries keep their saved
				// selection.
				selectedAbilities[i] = -1;
			}
			// Groups that need no research count as researched, and a researched group with no
			// selection gets its first ability. Example: an entity has two groups, the second
			// free, and the save holds one group. The second group becomes researched with
			// selection 0.
			if (!groups[i].AbilityGroupResearch && !researchedAbilityGroups[i])
			{
				researchedAbilityGroups[i] = true;
			}
			if (researchedAbilityGroups[i] && selectedAbilities[i] < 0)
			{
				selectedAbilities[i] = 0;
			}
		}

		foreach (var kvp in fitting)
		{
			// Empty slots hold null and add nothing.
			AddFittingPassiveEffects(kvp.Value);
		}
	}

	private static int GetBaseParam(CharacterEntity entity, ECharacterParam param)
	{
		return entity != null ? entity.GetParamValue(param) : 0;
	}
	#endregion

	#region Health and rage
	public void SetHealth(int value)
	{
		// Goes through ChangeHealth with no weakness and no damage factor. No evade, block or
		// resist callback fires, but onHealthChanged still does.
		ChangeHealth(value - curHealth, default(ECharacterWeakness), 0);
	}

	public void ChangeHealth(int delta, ECharacterWeakness weakness, EDamageFactor damageFactor)
	{
		int oldHealth = curHealth;
		// Sums in long so a huge delta can't overflow, then clamps to 0..maxHealth. Example: with
		// 10 of 50 health, a delta of -30 gives 0, reported as a change of -10.
		curHealth = (int)Math.Max(0L, Math.Min((long)maxHealth, (long)curHealth + delta));

		OnDamageFactor(damageFactor);
		if (onHealthChanged != null)
		{
			onHealthChanged(new ChangeHealthInfo(curHealth - oldHealth, 0f, weakness, damageFactor));
		}
		// Only the step from alive to dead notifies the buff manager, so damage to an already dead
		// hero doesn't repeat it.
		if (oldHealth > 0 && curHealth <= 0)
		{
			buffManager.OnCharacterDead();
		}
	}

	public void SetRage(int value)
	{
		curRage = Math.Max(0, Math.Min(maxRage, value));
	}

	public void OnDamageFactor(EDamageFactor damageFactor)
	{
		if ((damageFactor & EDamageFactor.EVADE) != 0 && onEvaded != null)
		{
			onEvaded();
		}
		if ((damageFactor & EDamageFactor.BLOCK) != 0 && onBlocked != null)
		{
			onBlocked();
		}
		if ((damageFactor & EDamageFactor.TOTAL_RESIST) != 0 && onTotalResist != null)
		{
			onTotalResist();
		}
	}

	// A new turn on the map: continuous damage runs, buffs age.
	public void OnNewTurn()
	{
		// Walks backwards and rechecks the bound because a run can remove effects, even more than
		// one. isAlive is rechecked so damage stops once the hero dies.
		for (int i = passiveEffects.Count - 1; i >= 0; i--)
		{
			if (i < passiveEffects.Count && passiveEffects[i] is AbstractContinuousDamageActPassiveEffect && isAlive)
			{
				passiveEffects[i].Run(this);
			}
		}
		buffManager.OnNewTurn();
	}

	public void SetAbilityCooldown(int cooldown)
	{
		abilityCooldown = Math.Max(0, cooldown);
	}
	#endregion

	#region Parameters
	public ModifierFloat GetParam(ECharacterParam param)
	{
		ModifierFloat modifier;
		// Returns null for a param with no entry, and GetParamValue turns that into false and 0.
		return parameters.TryGetValue(param, out modifier) ? modifier : null;
	}

	public bool GetParamValue(ECharacterParam param, out float value)
	{
		ModifierFloat modifier = GetParam(param);
		value = modifier != null ? modifier.floatValue : 0f;
		return modifier != null;
	}

	public bool GetStrengthsValue(ECharacterWeakness weakness, out float value)
	{
		return GetWeaknessValue(entity != null ? entity.StrengthsElements : null, weakness, BuiltinSettingsController.GameplayStrengthsDefaultDamageMult, out value);
	}

	public bool GetWeaknessValue(ECharacterWeakness weakness, out float value)
	{
		return GetWeaknessValue(entity != null ? entity.WeaknessElements : null, weakness, BuiltinSettingsController.GameplayWeaknessDefaultDamageMult, out value);
	}

	/// <summary>
	/// The first element of the asked weakness wins, giving its custom value or else the given
	/// default. No match leaves value 0 and returns false.
	/// </summary>
	private static bool GetWeaknessValue(WeaknessElement[] elements, ECharacterWeakness weakness, float defaultValue, out float value)
	{
		value = 0f;
		for (int i = 0; elements != null && i < elements.Length; i++)
		{
			CharacterWeaknessEntity weaknessEntity = GameDictionaries.GetEntityById<int, CharacterWeaknessEntity>(elements[i].WeaknessId);
			if (weaknessEntity != null && weaknessEntity.Weakness == weakness)
			{
				value = elements[i].IsCustomValue ? elements[i].CustomValue : defaultValue;
				return true;
			}
		}
		return false;
	}
	#endregion

	#region Passive effects
	public bool HasPassiveEffect(EPassiveEffectType passiveEffect)
	{
		return passiveEffects.Exists(x => x.effectType == passiveEffect);
	}

	public void GetPassiveEffect(EPassiveEffectType passiveEffect, List<IPassiveEffect> result)
	{
		foreach (ActPassiveEffect effect in passiveEffects)
		{
			if (effect.effectType == passiveEffect)
			{
				result.Add(effect);
			}
		}
	}

	// Continuous damage waits for the turns; any other effect applies at once.
	public bool AddPassiveEffect(ActPassiveEffect passiveEffect)
	{
		// A null effect, or one that refuses this hero, adds nothing and returns false.
		if (passiveEffect == null || !passiveEffect.CanAdd(this))
		{
			return false;
		}
		passiveEffects.Add(passiveEffect);
		if (!(passiveEffect is AbstractContinuousDamageActPassiveEffect))
		{
			passiveEffect.Run(this);
		}
		return true;
	}

	// Removes one effect: the effect itself or one added by that initiator (a buff, a fitting item).
	public bool RemovePassiveEffect(object passiveEffectOrInitiator)
	{
		// Only the first match is removed, so callers loop to remove all effects of one initiator.
		int idx = passiveEffects.FindIndex(x => x == passiveEffectOrInitiator || x.initiator == passiveEffectOrInitiator);
		if (idx < 0)
		{
			return false;
		}
		ActPassiveEffect effect = passiveEffects[idx];
		// The effect is removed from the list before Cancel, so it isn't found again during its
		// own cancel.
		passiveEffects.RemoveAt(idx);
		effect.Cancel(this);
		return true;
	}
	#endregion

	#region Fitting
	public void SetFittingItemBySlot(EFittingItemSlot slot, ItemInfo itemInfo)
	{
		ItemInfo oldItem;
		if (fitting.TryGetValue(slot, out oldItem) && oldItem != null)
		{
			// Repeats until no effect matches the old item, so all of its effects are cancelled
			// before the new item's effects are added.
			while (RemovePassiveEffect(oldItem))
			{
			}
		}
		fitting[slot] = itemInfo;
		AddFittingPassiveEffects(itemInfo);
		logger.Info("SetFittingItemBySlot: " + (entity != null ? entity.GameDesignName : baseId.ToString()) + " " + slot + " = " + (itemInfo != null ? GameDictionaries.GetBaseItemEntityById(itemInfo.itemId)?.GameDesignName : "none"));
		onFittingChanged?.Invoke(slot);
	}

	private void AddFittingPassiveEffects(ItemInfo itemInfo)
	{
		if (itemInfo == null || itemInfo.isEmpty)
		{
			return;
		}
		FittingItemEntity itemEntity = GameDictionaries.GetBaseItemEntityById(itemInfo.itemId) as FittingItemEntity;
		if (itemEntity == null || itemEntity.PassiveEffects == null)
		{
			return;
		}
		foreach (PassiveEffectElement element in itemEntity.PassiveEffects)
		{
			AddPassiveEffect(ActPassiveEffect.Create(this, itemInfo, element));
		}
	}
	#endregion

	#region Abilities
	public bool IsAbilityGroupResearched(int groupIdx)
	{
		return groupIdx >= 0 && groupIdx < researchedAbilityGroups.Length && researchedAbilityGroups[groupIdx];
	}

	/// <summary> The index of the selected ability in the group, -1 if none. </summary>
	public int GetSelectedAbilityIdx(int groupIdx)
	{
		return IsAbilityGroupResearched(groupIdx) ? selectedAbilities[groupIdx] : -1;
	}

	public bool ResearchAbilityGroup(int groupIdx)
	{
		// Fails on an index out of range or a group already researched. An existing selection is
		// kept.
		if (groupIdx < 0 || groupIdx >= researchedAbilityGroups.Length || researchedAbilityGroups[groupIdx])
		{
			return false;
		}
		researchedAbilityGroups[groupIdx] = true;
		if (selectedAbilities[groupIdx] < 0)
		{
			selectedAbilities[groupIdx] = 0;
		}
		return true;
	}

	public bool SelectAbility(int groupIdx, int abilityIdx)
	{
		// Returns false with no change when the group isn't researched or the ability is already
		// selected.
		if (!IsAbilityGroupResearched(groupIdx) || selectedAbilities[groupIdx] == abilityIdx)
		{
			return false;
		}
		AbilityElement[] abilities = entity.AbilityGroupElements[groupIdx].AbilityElements;
		// The ability must exist in the group and be available at the hero's level.
		if (abilities == null || abilityIdx < 0 || abilityIdx >= abilities.Length || !abilities[abilityIdx].IsAbilityAvailable(level))
		{
			return false;
		}
		selectedAbilities[groupIdx] = abilityIdx;
		return true;
	}
	#endregion
}
