/*
 * Defines an action scheme as a named entity holding a tree of ActionElement nodes. Each node is
 * one step, chosen by its type, and may hold child node arrays for bodies, series, random picks,
 * conditions and projectile follow-ups. Load and Save stream every property of every node through
 * BinaryReader and BinaryWriter in one fixed order, with child arrays placed inline at their
 * positions, so the two methods must stay exact mirror images. ActionSchemeEntity writes its base
 * entity data first, then its name, then the root nodes. The static factories build common node
 * kinds in code without going through the stream.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Named container for the root node list. AbilityEntity derives from it and appends its own fields
/// after Name and Elements, so the order here is the prefix of that longer layout as well.
/// </summary>
public class ActionSchemeEntity : BaseEntity
{
    /// <summary>
    /// Name starts empty rather than null because BinaryWriter.Write(string) throws
    /// ArgumentNullException on null, so a freshly built scheme can be saved. Elements is left
    /// unset.
    /// </summary>
    public ActionSchemeEntity()
    {
        Name = string.Empty;
    }

    public string Name { get; set; }
    /// <summary>
    /// Root nodes of the scheme; any of them may contain further nested nodes through their
    /// ActionElement[] properties.
    /// </summary>
    public ActionElement[] Elements { get; set; }

    /// <summary>
    /// Reads base entity data, then Name, then the root array, in exactly the order Save writes
    /// them. Editing either method without the other shifts every later value in the stream and
    /// misreads all of it.
    /// </summary>
    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        Name = reader.ReadString();
        Elements = reader.ReadArray<ActionElement>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(Name);
        writer.Write(Elements);
    }
}

/// <summary>
/// One node of a scheme stored as a flat record. Each property prefix (damage_, heal_, move_,
/// showVFX_ and so on) forms one group, and the factories below set only the group matching type.
/// Every other group keeps its constructor defaults but is still read and written in full.
/// </summary>
public class ActionElement : IBinarySerializable
{
    /// <summary>
    /// These defaults last only for nodes built in code, because Load assigns every one of these
    /// properties from the stream. Strings are made non-null so Save can write them. A factory-made
    /// node carries the numeric defaults unless the caller changes them, for example
    /// shakeCamera_duration 0.85 and shakeCamera_radius 0.3.
    /// </summary>
    public ActionElement()
    {
        pla_animationName = string.Empty;
        plaaw_animationName = string.Empty;
        poawa_animationName = string.Empty;
        rangeProjectile_fromSocket = string.Empty;
        rangeProjectile_toSocket = string.Empty;
        showVFX_customSocket = string.Empty;
        showVFX_vfxId = 0;
        showVFXwaitSync_waitTime01 = 1f;
        summonCharacter_characterLevel = 1;
        shakeCamera_radius = 0.3f;
        shakeCamera_duration = 0.85f;
        replaceCharacter_customCharacterLevel = false;
        replaceCharacter_characterLevel = 1;
        replaceCharacter_copyHealthAndRage = true;
    }

    /// <summary>
    /// Selects which property group of this node is meaningful. It is stored as a single byte, so
    /// its numeric value must stay within 0 to 255 to survive a save and reload.
    /// </summary>
    public EActionSchemeType type { get; set; }

    /// <summary>
    /// Child nodes. Like every ActionElement[] property here, each child is a full node with its
    /// own type and complete field set, so a scheme forms a tree of any depth.
    /// </summary>
    public ActionElement[] body_actions { get; set; }
    
    public ECharacterWeakness damage_weakness { get; set; }
    public CharacterParamFloat[] damage_damage { get; set; }
    public int damage_addAbsoluteDamage { get; set; }
    public DamageEffectElement[] damage_damageEffects { get; set; }
    public DamageEffectElement[] damage_killEffects { get; set; }
    public EActionTaskTargetPosition damage_targetPosition { get; set; }
    
    public DamageEffectElement[] damageTo1Hp_damageEffects { get; set; }
    public EActionTaskTargetPosition damageTo1Hp_targetPosition { get; set; }
    
    public CharacterParamFloat[] heal_heal { get; set; }
    public EValueType heal_addHealType { get; set; }
    public int heal_addAbsoluteHeal { get; set; }
    /// <summary>
    /// A single object, unlike the heal_heal array. It is read with ReadSerializable rather than
    /// ReadArray, and it sits between heal_addAbsoluteHeal and heal_targetPosition in the stream.
    /// </summary>
    public CharacterParamFloat heal_addRelativeHeal { get; set; }
    public EActionTaskTargetPosition heal_targetPosition { get; set; }

    public CharacterParamFloat[] rage_rage { get; set; }
    public EValueType rage_addRageType { get; set; }
    public int rage_addAbsoluteRage { get; set; }
    /// <summary>
    /// Mirrors heal_addRelativeHeal: one object read with ReadSerializable, between
    /// rage_addAbsoluteRage and rage_targetPosition.
    /// </summary>
    public CharacterParamFloat rage_addRelativeRage { get; set; }
    public EActionTaskTargetPosition rage_targetPosition { get; set; }

    public float resurrection_healthPercent { get; set; }

    public EActionTaskTargetPosition removePoison_targetPosition { get; set; }
    
    public EActionTaskTargetPosition dispell_targetPosition { get; set; }

    public int rangeProjectile_projectileId { get; set; }
    public ActionElement[] rangeProjectile_beforeDeathActions { get; set; }           // дествия, которые будут выполнены после(после! не во время) взрыва снаряда
    public EMoveActionTaskValueType rangeProjectile_moveType { get; set; }
    public float rangeProjectile_moveTypeValue { get; set; }
    public bool rangeProjectile_useCustomTrajectory { get; set; }
    public AnimationCurve rangeProjectile_customTrajectoryCurve { get; set; }
    public bool rangeProjectile_useBackwardCustomTrajectory { get; set; }
    public AnimationCurve rangeProjectile_customBackwardTrajectoryCurve { get; set; }
    public bool rangeProjectile_useCustomRotationCurve { get; set; }
    public AnimationCurve rangeProjectile_customRotationCurve { get; set; }
    public EActionTaskTargetPosition rangeProjectile_fromPosition { get; set; }
    public bool rangeProjectile_isFromSocket { get; set; }
    public string rangeProjectile_fromSocket { get; set; }
    public EActionTaskTargetPosition rangeProjectile_toPosition { get; set; }
    public bool rangeProjectile_isToSocket { get; set; }
    public string rangeProjectile_toSocket { get; set; }

    public EActionTaskTargetPosition move_fromPosition { get; set; }
    public EActionTaskTargetPosition move_toPosition { get; set; }
    public EMoveActionTaskValueType move_valueType { get; set; }
    public float move_value { get; set; }
    public int move_soundId { get; set; }

    public ActionElement[] seeking_actions { get; set; } // блок действий на 10 секунд; после 10 секунд ожидания - проигрываются эти действия
    
    public string pla_animationName { get; set; }
    
    public string plaaw_animationName { get; set; }
    public float plaaw_animationLength { get; set; }
    
    public string poawa_animationName { get; set; }
    public AnimationEventElement[] poawa_animationEvents { get; set; }

    public float stepback_offset { get; set; }
    public float stepback_stepDuration { get; set; }
    public float stepback_backDuration { get; set; }

    public float shakeCamera_duration { get; set; }
    public float shakeCamera_radius { get; set; }

    public int showVFX_vfxId { get; set; }
    public EActionTaskTargetPosition showVFX_targetPosition { get; set; }
    /// <summary>
    /// Defaults to 1 in the constructor. In the stream it follows showVFX_flipFromPosition rather
    /// than its declared neighbours, so declaration order is no guide to the byte layout.
    /// </summary>
    public float showVFXwaitSync_waitTime01 { get; set; }
    public bool showVFX_useCustomPosition { get; set; }
    public ECharacterPlaceholderType showVFX_customPlaceholderType { get; set; }
    public bool showVFX_useCustomSocket { get; set; }
    public string showVFX_customSocket { get; set; }
    public bool showVFX_useFlipFromPosition { get; set; }
    public EActionTaskTargetPosition showVFX_flipFromPosition { get; set; }

    public AnimationEventElement[] showVFXwaitAsync_animationEvents { get; set; }

    public string[] showBanter_phraseLocaleKeys { get; set; }

    public float waitSeconds_duration { get; set; }
    
    public ActionElement[] seriesAction_actions { get; set; }
    
    public ActionElement[] randomAction_actions { get; set; }
    
    public float randomChance_chance { get; set; }
    public ActionElement[] randomChance_actions { get; set; }
    
    public ActionElement[] forTargets_actions { get; set; }
    
    /// <summary>
    /// In the stream the buff group comes right after the range projectile group and before the
    /// move group, not where it is declared.
    /// </summary>
    public BuffElement[] buff_buffs { get; set; }
    public EActionTaskTargetPosition buff_targetPosition { get; set; }
    public int buff_soundId { get; set; }

    public ESummonCharacterType summonCharacter_summonType { get; set; }
    public ESummonCharacterIdType summonCharacter_summonCharacterIdType { get; set; }
    public int summonCharacter_characterId { get; set; }
    /// <summary>
    /// When a node is built in code this starts false while summonCharacter_characterLevel starts
    /// at 1; Load overwrites both.
    /// </summary>
    public bool summonCharacter_customCharacterLevel { get; set; }
    public int summonCharacter_characterLevel { get; set; }
    public bool summonCharacter_asShadow { get; set; }
    public bool summonCharacter_toOwnerTeamEmptyPlaceholder { get; set; }
    
    
    public int repeatAbility_abilityId { get; set; }

    public int sound_soundId { get; set; }

    public int replaceCharacter_characterBaseId { get; set; }
    /// <summary>
    /// Built-in defaults are false for this flag, 1 for the level and true for copyHealthAndRage;
    /// after Load all three come from the stream.
    /// </summary>
    public bool replaceCharacter_customCharacterLevel { get; set; }
    public int replaceCharacter_characterLevel { get; set; }
    public bool replaceCharacter_copyHealthAndRage { get; set; }

    /// <summary>
    /// The condition group is last in the layout: the target position byte, then the condition
    /// elements, then the actions array.
    /// </summary>
    public EActionTaskTargetPosition condition_targetPosition { get; set; }
    public ConditionElement[] condition_elements { get; set; }

    public ActionElement[] condition_actions { get; set; }

    /// <summary>
    /// Fills every property regardless of type, so each node consumes the same sequence of values
    /// however simple it is. Enums are read as one byte and cast without any range check, so an
    /// unknown byte gives an enum value with no name rather than an error.
    /// </summary>
    public void Load(BinaryReader reader)
    {
        // The type byte leads each node, and body_actions follows it directly, so a node's
        // children sit inline before the rest of its own fields.
        type = (EActionSchemeType)reader.ReadByte();

        body_actions = reader.ReadArray<ActionElement>();

        damage_weakness = (ECharacterWeakness)reader.ReadByte();
        damage_damage = reader.ReadArray<CharacterParamFloat>();
        damage_addAbsoluteDamage = reader.ReadInt32();
        damage_damageEffects = reader.ReadArray<DamageEffectElement>();
        damage_killEffects = reader.ReadArray<DamageEffectElement>();
        damage_targetPosition = (EActionTaskTargetPosition)reader.ReadByte();
        
        damageTo1Hp_damageEffects = reader.ReadArray<DamageEffectElement>();
        damageTo1Hp_targetPosition = (EActionTaskTargetPosition)reader.ReadByte();
        
        heal_heal = reader.ReadArray<CharacterParamFloat>();
        heal_addHealType = (EValueType)reader.ReadByte();
        heal_addAbsoluteHeal = reader.ReadInt32();
        // Single object read with ReadSerializable. Swapping this for ReadArray, or the reverse,
        // would break the layout even though both read a CharacterParamFloat.
        heal_addRelativeHeal = reader.ReadSerializable<CharacterParamFloat>();
        heal_targetPosition = (EActionTaskTargetPosition)reader.ReadByte();

        rage_rage = reader.ReadArray<CharacterParamFloat>();
        rage_addRageType = (EValueType)reader.ReadByte();
        rage_addAbsoluteRage = reader.ReadInt32();
        rage_addRelativeRage = reader.ReadSerializable<CharacterParamFloat>();
        rage_targetPosition = (EActionTaskTargetPosition)reader.ReadByte();

        resurrection_healthPercent = reader.ReadSingle();

        removePoison_targetPosition = (EActionTaskTargetPosition)reader.ReadByte();

        dispell_targetPosition = (EActionTaskTargetPosition)reader.ReadByte();

        rangeProjectile_projectileId = reader.ReadInt32();
        rangeProjectile_beforeDeathActions = reader.ReadArray<ActionElement>();
        rangeProjectile_moveType = (EMoveActionTaskValueType)reader.ReadByte();
        rangeProjectile_moveTypeValue = reader.ReadSingle();
        rangeProjectile_fromPosition = (EActionTaskTargetPosition)reader.ReadByte();
        rangeProjectile_isFromSocket = reader.ReadBoolean();
        rangeProjectile_fromSocket = reader.ReadString();
        rangeProjectile_toPosition = (EActionTaskTargetPosition)reader.ReadByte();
        rangeProjectile_isToSocket = reader.ReadBoolean();
        rangeProjectile_toSocket = reader.ReadString();

        // Buff fields are read here, between the projectile and move groups. Save writes them at
        // the same point, and both must move together if this is reordered.
        buff_buffs = reader.ReadArray<BuffElement>();
        buff_targetPosition = (EActionTaskTargetPosition)reader.ReadByte();
        buff_soundId = reader.ReadInt32();

        move_fromPosition = (EActionTaskTargetPosition)reader.ReadByte();
        move_toPosition = (EActionTaskTargetPosition)reader.ReadByte();
        move_valueType = (EMoveActionTaskValueType)reader.ReadByte();
        move_value = reader.ReadSingle();
        move_soundId = reader.ReadInt32();
        
        seeking_actions = reader.ReadArray<ActionElement>();

        pla_animationName = reader.ReadString();

        plaaw_animationName = reader.ReadString();
        plaaw_animationLength = reader.ReadSingle();

        poawa_animationName = reader.ReadString();
        poawa_animationEvents = reader.ReadArray<AnimationEventElement>();

        stepback_offset = reader.ReadSingle();
        stepback_stepDuration = reader.ReadSingle();
        stepback_backDuration = reader.ReadSingle();

        shakeCamera_duration = reader.ReadSingle();
        shakeCamera_radius = reader.ReadSingle();

        showVFX_vfxId = reader.ReadInt32();
        showVFX_targetPosition = (EActionTaskTargetPosition)reader.ReadByte();
        showVFX_useCustomPosition = reader.ReadBoolean();
        showVFX_customPlaceholderType = (ECharacterPlaceholderType)reader.ReadByte();
        showVFX_useCustomSocket = reader.ReadBoolean();
        showVFX_customSocket = reader.ReadString();
        showVFX_useFlipFromPosition = reader.ReadBoolean();
        showVFX_flipFromPosition = (EActionTaskTargetPosition)reader.ReadByte();
        
        // Read after the showVFX group rather than with its declared neighbours; this position
        // must match Save exactly.
        showVFXwaitSync_waitTime01 = reader.ReadSingle();
        showVFXwaitAsync_animationEvents = reader.ReadArray<AnimationEventElement>();
        
        // Banter phrase keys are a string array read with the same generic ReadArray used for
        // serializable elements.
        showBanter_phraseLocaleKeys = reader.ReadArray<string>();
        
        waitSeconds_duration = reader.ReadSingle();
        
        seriesAction_actions = reader.ReadArray<ActionElement>();
        randomAction_actions = reader.ReadArray<ActionElement>();
        // A plain float sits between the two action arrays, randomAction_actions and
        // randomChance_actions. Dropping or retyping it would misalign the array that follows.
        randomChance_chance = reader.ReadSingle();
        randomChance_actions = reader.ReadArray<ActionElement>();
        forTargets_actions = reader.ReadArray<ActionElement>();

        summonCharacter_summonType = (ESummonCharacterType)reader.ReadByte();
        summonCharacter_summonCharacterIdType = (ESummonCharacterIdType)reader.ReadByte();
        summonCharacter_characterId = reader.ReadInt32();
        summonCharacter_customCharacterLevel = reader.ReadBoolean();
        summonCharacter_characterLevel = reader.ReadInt32();
        summonCharacter_asShadow = reader.ReadBoolean();
        summonCharacter_toOwnerTeamEmptyPlaceholder = reader.ReadBoolean();
        
        repeatAbility_abilityId = reader.ReadInt32();
        sound_soundId = reader.ReadInt32();
        replaceCharacter_characterBaseId = reader.ReadInt32();
        replaceCharacter_customCharacterLevel = reader.ReadBoolean();
        replaceCharacter_characterLevel = reader.ReadInt32();
        replaceCharacter_copyHealthAndRage = reader.ReadBoolean();
        // Condition data is read last, so any new group added after it also becomes the new tail
        // of every nested node.
        condition_targetPosition = (EActionTaskTargetPosition) reader.ReadByte();
        
        condition_elements = reader.ReadArray<ConditionElement>();
        condition_actions = reader.ReadArray<ActionElement>();
    }

    /// <summary>
    /// Writes every property in the same order Load reads them, including groups unrelated to type.
    /// Enum values are cast to byte, and in C#'s default unchecked context a value above 255 keeps
    /// only its low 8 bits; for example 256 is written as 0 and reloads as a different value.
    /// String properties must be non-null or BinaryWriter.Write throws.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        // The type byte comes first, matching Load. Nested nodes written through the array calls
        // below follow the same pattern.
        writer.Write((byte)type);

        writer.Write(body_actions);

        writer.Write((byte)damage_weakness);
        writer.Write(damage_damage);
        writer.Write(damage_addAbsoluteDamage);
        writer.Write(damage_damageEffects);
        writer.Write(damage_killEffects);
        writer.Write((byte)damage_targetPosition);
        
        writer.Write(damageTo1Hp_damageEffects);
        writer.Write((byte)damageTo1Hp_targetPosition);
        
        writer.Write(heal_heal);
        writer.Write((byte)heal_addHealType);
        writer.Write(heal_addAbsoluteHeal);
        // Written as a single object to match ReadSerializable in Load, not as an array.
        writer.Write(heal_addRelativeHeal);
        writer.Write((byte)heal_targetPosition);
        
        writer.Write(rage_rage);
        writer.Write((byte)rage_addRageType);
        writer.Write(rage_addAbsoluteRage);
        writer.Write(rage_addRelativeRage);
        writer.Write((byte)rage_targetPosition);

        writer.Write(resurrection_healthPercent);

        writer.Write((byte)removePoison_targetPosition);
        
        writer.Write((byte)dispell_targetPosition);

        writer.Write(rangeProjectile_projectileId);
        writer.Write(rangeProjectile_beforeDeathActions);
        writer.Write((byte)rangeProjectile_moveType);
        writer.Write(rangeProjectile_moveTypeValue);
        writer.Write((byte)rangeProjectile_fromPosition);
        writer.Write(rangeProjectile_isFromSocket);
        writer.Write(rangeProjectile_fromSocket);
        writer.Write((byte)rangeProjectile_toPosition);
        writer.Write(rangeProjectile_isToSocket);
        writer.Write(rangeProjectile_toSocket);

        // The buff group is written here, after the projectile group, to match Load's order rather
        // than the declaration order.
        writer.Write(buff_buffs);
        writer.Write((byte)buff_targetPosition);
        writer.Write(buff_soundId);
        
        writer.Write((byte)move_fromPosition);
        writer.Write((byte)move_toPosition);
        writer.Write((byte)move_valueType);
        writer.Write(move_value);
        writer.Write(move_soundId);
        
        writer.Write(seeking_actions);

        writer.Write(pla_animationName);

        writer.Write(plaaw_animationName);
        writer.Write(plaaw_animationLength);
        
        writer.Write(poawa_animationName);
        writer.Write(poawa_animationEvents);

        writer.Write(stepback_offset);
        writer.Write(stepback_stepDuration);
        writer.Write(stepback_backDuration);
        
        writer.Write(shakeCamera_duration);
        writer.Write(shakeCamera_radius);

        writer.Write(showVFX_vfxId);
        writer.Write((byte)showVFX_targetPosition);
        writer.Write(showVFX_useCustomPosition);
        writer.Write((byte)showVFX_customPlaceholderType);
        writer.Write(showVFX_useCustomSocket);
        writer.Write(showVFX_customSocket);
        writer.Write(showVFX_useFlipFromPosition);
        writer.Write((byte)showVFX_flipFromPosition);
        
        // Matches Load: written after the showVFX group, then the async animation events.
        writer.Write(showVFXwaitSync_waitTime01);
        writer.Write(showVFXwaitAsync_animationEvents);
        
        writer.Write(showBanter_phraseLocaleKeys);
        
        writer.Write(waitSeconds_duration);

        writer.Write(seriesAction_actions);
        writer.Write(randomAction_actions);
        writer.Write(randomChance_chance);
        writer.Write(randomChance_actions);
        writer.Write(forTargets_actions);

        writer.Write((byte)summonCharacter_summonType);
        writer.Write((byte)summonCharacter_summonCharacterIdType);
        writer.Write(summonCharacter_characterId);
        writer.Write(summonCharacter_customCharacterLevel);
        writer.Write(summonCharacter_characterLevel);
        writer.Write(summonCharacter_asShadow);
        writer.Write(summonCharacter_toOwnerTeamEmptyPlaceholder);
        
        writer.Write(repeatAbility_abilityId);
        writer.Write(sound_soundId);
        
        writer.Write(replaceCharacter_characterBaseId);
        writer.Write(replaceCharacter_customCharacterLevel);
        writer.Write(replaceCharacter_characterLevel);
        writer.Write(replaceCharacter_copyHealthAndRage);

        // Condition data closes the node, mirroring the tail of Load.
        writer.Write((byte) condition_targetPosition);
        writer.Write(condition_elements);
        writer.Write(condition_actions);
    }

    /// <summary>
    /// The object initializer runs after the constructor, so the node keeps every constructor
    /// default except the listed fields. move_fromPosition stays at its enum's zero value and
    /// move_soundId at 0.
    /// </summary>
    public static ActionElement CreateMoveTo(EActionTaskTargetPosition toPosition, EMoveActionTaskValueType valueType, float value)
    {
        return new ActionElement
        {
            type = EActionSchemeType.MOVE_TO,

            move_toPosition = toPosition,
            move_valueType = valueType,
            move_value = value,
        };
    }

    /// <summary>
    /// Sets only the HEAL group. The arrays and the relative heal object are stored by reference,
    /// so later changes the caller makes to them show up in this node.
    /// </summary>
    public static ActionElement CreateHealth(CharacterParamFloat[] heal, EValueType addHealType, int addAbsoluteHeal, 
        CharacterParamFloat addRelativeHeal, EActionTaskTargetPosition targetPosition)
    {
        return new ActionElement
        {
            type = EActionSchemeType.HEAL,

            heal_heal = heal,
            heal_addHealType = addHealType,
            heal_addAbsoluteHeal = addAbsoluteHeal,
            heal_addRelativeHeal = addRelativeHeal,
            heal_targetPosition = targetPosition,
        };
    }

    /// <summary>
    /// Sets only the DAMAGE group, storing the effect arrays by reference as given. Every other
    /// group keeps constructor defaults, such as shakeCamera_duration 0.85, and Save still writes
    /// them.
    /// </summary>
    public static ActionElement CreateDamage(ECharacterWeakness damageWeakness, CharacterParamFloat[] damage,
        int addAbsoluteDamage, DamageEffectElement[] damageEffects, DamageEffectElement[] killEffects, EActionTaskTargetPosition targetPosition)
    {
        return new ActionElement
        {
            type = EActionSchemeType.DAMAGE,

            damage_weakness = damageWeakness,
            damage_damage = damage,
            damage_addAbsoluteDamage = addAbsoluteDamage,
            damage_damageEffects = damageEffects,
            damage_killEffects = killEffects,
            damage_targetPosition = targetPosition,
        };
    }
    
    /// <summary>
    /// Sets the BUFF group. buff_soundId is separate from sound_soundId and move_soundId, and each
    /// is stored at its own position in the stream.
    /// </summary>
    public static ActionElement CreateBuff(BuffElement[] buffs, EActionTaskTargetPosition targetPosition, int soundId)
    {
        return new ActionElement
        {
            type = EActionSchemeType.BUFF,
            buff_buffs = buffs,
            buff_targetPosition = targetPosition,
            buff_soundId = soundId
        };
    }

    /// <summary>
    /// Builds a SOUND node with only sound_soundId set, which is read and written near the end of
    /// the layout.
    /// </summary>
    public static ActionElement CreateSound(int soundId) => new ActionElement {type = EActionSchemeType.SOUND, sound_soundId = soundId};

    /// <summary>
    /// Only the type is set. No property group carries a regroup prefix, so such a node keeps every
    /// other property at its defaults.
    /// </summary>
    public static ActionElement CreateRegroupCharacter() => new ActionElement {type = EActionSchemeType.REGROUP_CHARACTER}; 
}
