/*
 * Declares the game's enumerations, most backed by byte so every value must lie in 0..255, while
 * the two flag sets that need bits above 128, EDamageFactor and ELoadInfoMask, keep the default
 * int. Many enums give a second or third name to an existing value; such a name is equal to the
 * original everywhere, so which of them Enum.ToString prints for a shared value is not to be
 * relied on.
 */
using System;

public enum EAbilityTargetType : byte
{
	SELF = 0,
	ALLY_ONE = 1,
	ALLY_ALL = 2,
	ALLY_EXCEPT_SELF = 3,
	ALLY_EMPTY = 4,
	ENEMY_ONE = 5,
	ENEMY_ALL = 6,
	ENEMY_EMPTY = 7,
	PASSIVE = 8
}

public enum EActionConditionType : byte
{
	RANDOM_CHANCE = 0,
	HP = 1,
	RAGE = 2,
	FIRST_DAMAGER_ID_EXIST = 3,
	LAST_DAMAGER_ID_EXIST = 4
}

public enum EActionSchemeType : byte
{
	_BODY_ = 0,
	MOVE_FROM_TO = 1,
	MOVE_TO = 2,
	SEEKING = 3,
	DAMAGE = 4,
	DAMAGE_TO_1HP = 5,
	BLINK = 6,
	DESTROY = 7,
	STEP_BACK = 8,
	HEAL = 9,
	RAGE = 10,
	RESURRECTION = 11,
	REMOVE_POISON = 12,
	DISPELL = 13,
	RANGE_PROJECTILE = 14,
	PENETRATION_PROJECTILE = 15,
	BOOMERANG_PROJECTILE = 16,
	BUFF = 17,
	PLAY_LOOP_ANIMATION = 18,
	PLAY_LOOP_ANIMATION_AND_WAIT = 19,
	PLAY_ONCE_ANIMATION_AND_WAIT_SYNC = 20,
	PLAY_ONCE_ANIMATION_AND_WAIT_ASYNC = 21,
	WAIT_ANIMATION = 22,
	SHAKE_CAMERA = 23,
	SHOW_VFX = 24,
	SHOW_VFX_AND_WAIT_SYNC = 25,
	SHOW_VFX_AND_WAIT_ASYNC = 26,
	SHOW_BANTER = 27,
	WAIT_SECONDS = 28,
	SERIES_ACTION = 29,
	RANDOM_ACTION = 30,
	RANDOM_CHANCE = 31,
	FOR_AVAILABLE_TARGETS_SYNC = 32,
	FOR_AVAILABLE_TARGETS_ASYNC = 33,
	FOR_RANDOM_TARGET = 34,
	SUMMON_CHARACTER = 35,
	REPEAT_ABILITY = 36,
	SOUND = 37,
	REPLACE_CHARACTER = 38,
	REGROUP_CHARACTER = 39,
	CONDITION = 40,
	PARALLEL = 41
}

public enum EActionTaskTargetPosition : byte
{
	INITIATOR = 0,
	TARGET = 1,
	INITIATOR_FOR_MELEE_ATTACK = 2,
	TARGET_FOR_MELEE_ATTACK = 3,
	INITIATOR_CURRENT_POSITION = 4,
	TARGET_CURRENT_POSITION = 5,
	/// <summary>
	/// CASTER is INITIATOR (0) under another name, so a test for either matches both.
	/// </summary>
	CASTER = INITIATOR
}

/// <summary>
/// Laid out row by row over a 3x3 grid, so value = row * 3 + column, both counted from 0:
/// RIGHT_MIDDLE is 1 * 3 + 2 = 5, and value % 3 and value / 3 give the column and row back.
/// </summary>
public enum EAnchor : byte
{
	LEFT_TOP = 0,
	MIDDLE_TOP = 1,
	RIGHT_TOP = 2,
	LEFT_MIDDLE = 3,
	MIDDLE = 4,
	RIGHT_MIDDLE = 5,
	LEFT_BOTTOM = 6,
	MIDDLE_BOTTOM = 7,
	RIGHT_BOTTOM = 8
}

/// <summary>
/// Each counter is its own bit, so several can be joined, e.g. TOTAL_DAMAGE | TOTAL_HEAL = 5; no
/// name stands for 0, which is also the default value.
/// </summary>
[Flags]
public enum EBattleCounterType : byte
{
	TOTAL_DAMAGE = 1,
	TOTAL_DAMAGE_RESIST = 2,
	TOTAL_HEAL = 4,
	ITEMS_USED = 8,
	TACTICS_USED = 16
}

public enum EBattleHUDWindowSelectableState : byte
{
	NONE = 0,
	ABILITIES = 1,
	INVENTORY = 2
}

public enum EBattleResultType : byte
{
	VICTORY = 0,
	DEFEAT = 1,
	FLEE = 2
}

public enum EBuiltinSettingsValueType : byte
{
	INT = 0,
	LONG = 1,
	FLOAT = 2,
	STRING = 3,
	BYTE = 4,
	UINT = 5,
	ITEM_ID = 6,
	ITEM_IDS = 7,
	SOUND_ID = 8,
	TUTORIAL_ID = 9,
	CINEMATIC_ID = 10,
	ACTION_SCHEME_ID = 11,
	VFX_ID = 12,
	CHARACTER_ID = 13,
	CHARACTER_IDS = 14,
	NPC_IDS = 15
}

/// <summary> What the bestiary knows of a character; saved as a byte. The last four name the halves that together mean "all". </summary>
[Flags]
public enum ECharacterInfoMask : byte
{
	NONE = 0,
	NAME = 1,
	PAGE = 2,
	HEALTH = 4,
	POWER = 8,
	PARAMS = 16,
	ATTRIBUTES1 = 32,
	ATTRIBUTES2 = 64,
	ATTRIBUTES3 = 128,
	HP_INFO = HEALTH,
	/// <summary>
	/// The four unions take distinct bit pairs, 3, 12, 48 and 192, which OR to 255, every bit of
	/// the byte; HP_INFO is HEALTH alone (4).
	/// </summary>
	MODIFICATIONS = NAME | PAGE,
	WEAPON = HEALTH | POWER,
	SHIELD = PARAMS | ATTRIBUTES1,
	ARMOR = ATTRIBUTES2 | ATTRIBUTES3
}

/// <summary> The fourteen parameters a character entity has; the other names are the same parameters under the names the windows use. </summary>
public enum ECharacterParam : byte
{
	HP = 0,
	RAGE = 1,
	POWER = 2,
	SPEED = 3,
	EVASION = 4,
	ARMOR = 5,
	CRITICAL_CHANCE = 6,
	BLOCK_CHANCE = 7,
	BLOCK_PERCENT = 8,
	PHYSICS_DAMAGE_MULTIPLIER = 9,
	MAGIC_DAMAGE_MULTIPLIER = 10,
	PHYSICS_DAMAGE_CHANGE = 11,
	MAGIC_DAMAGE_CHANGE = 12,
	HP_REGENERATION_MULTIPLIER = 13,
	/// <summary>
	/// NONE and None equal HP (0), so a value tested against NONE also matches HP, and a default
	/// ECharacterParam reads as HP.
	/// </summary>
	NONE = HP,
	None = HP,
	HEALTH = HP,
	MAX_HP = HP,
	MAX_GUTS = RAGE,
	PHYSICS_POWER = POWER,
	PHYSICAL_DMG_DEALT = PHYSICS_DAMAGE_MULTIPLIER,
	MAGIC_DMG_DEALT = MAGIC_DAMAGE_MULTIPLIER,
	PHYSICS_DAMAGE_ADD_BONUS = PHYSICS_DAMAGE_CHANGE,
	PHYSICAL_ADDITIONAL_DMG_DEALT = PHYSICS_DAMAGE_CHANGE,
	MAGIC_DAMAGE_ADD_BONUS = MAGIC_DAMAGE_CHANGE,
	MAGIC_ADDITIONAL_DMG_DEALT = MAGIC_DAMAGE_CHANGE,
	STAMINA = SPEED,
	STR = POWER,
	VIT = ARMOR,
	WIS = CRITICAL_CHANCE,
	SPIRIT = EVASION
}

public enum ECharacterPlaceholderSelection : byte
{
	NONE = 0,
	ALLY = 1,
	ENEMY = 2,
	EMPTY = 3
}

/// <summary>
/// CharacterIdAndPlaceholderAndHealth.Save stores this as one byte and Load casts it straight back,
/// so renumbering these changes what saved data means, and an unknown byte loads as an unnamed
/// value.
/// </summary>
public enum ECharacterPlaceholderSubtype : byte
{
	UNDEFINED = 0,
	TOP = 1,
	MIDDLE = 2,
	BOTTOM = 3,
	RANDOM = 4
}

/// <summary>
/// The left side takes 0 to 3 and the right side the same order plus 4, e.g. RIGHT_MIDDLE 5 =
/// LEFT_MIDDLE 1 + 4; CustomExtensions.IsLeft and IsMajor test the names one by one rather than
/// these ranges.
/// </summary>
public enum ECharacterPlaceholderType : byte
{
	LEFT_TOP = 0,
	LEFT_MIDDLE = 1,
	LEFT_BOTTOM = 2,
	LEFT_OFFSCREEN = 3,
	RIGHT_TOP = 4,
	RIGHT_MIDDLE = 5,
	RIGHT_BOTTOM = 6,
	RIGHT_OFFSCREEN = 7
}

public enum ECharacterSelection : byte
{
	NONE = 0,
	NORMAL = 1,
	ALLY = 2
}

/// <summary> Also a bit index: the bestiary masks sub types with 1 &lt;&lt; SubType. </summary>
public enum ECharacterSubType : byte
{
	HERO = 0,
	MONSTER = 1,
	BOSS = 2,
	SINLORD = 3,
	/// <summary>
	/// NORMAL is MONSTER (1), so under the 1 &lt;&lt; SubType masks it shares bit 2.
	/// </summary>
	NORMAL = MONSTER
}

public enum ECharacterType : byte
{
	WARRIOR = 0,
	ARCHER = 1,
	MAGE = 2
}

public enum ECharacterWeakness : byte
{
	PHYSICAL = 0,
	BLOOD = 1,
	POISON = 2,
	FLAME = 3,
	HOLY = 4
}

public enum EChurchState : byte
{
	LEFT = 0,
	TABLE = 1,
	RIGHT = 2
}

public enum EConditionType : byte
{
	EQUALS = 0,
	BELOW = 1,
	NOT_BELOW = 2,
	ABOVE = 3,
	NOT_ABOVE = 4
}

public enum EControlType : byte
{
	GAMER = 0,
	AI = 1,
	LOCAL = GAMER
}

/// <summary>
/// Declares no names, so every value cast to it, 0 included, prints as its number.
/// </summary>
public enum ECounterValue : byte
{
}

public enum ECraftType : byte
{
	POTIONS = 0,
	WEAPONS = 1,
	ARMOR = 2,
	ACCESSORIES = 3,
	SUPPLIES = 4
}

public enum ECustomTriggerType : byte
{
	BATTLE_STARTED = 0,
	ROGUE_LIKE_STARTED = 1,
	DIALOGUE_WINDOW_HIDE = 2
}

public enum EDamageEffect : byte
{
	LIFESTEAL = 0,
	RUN_ACTION_SCHEME = 1,
	LIFE_STEAL = LIFESTEAL
}

/// <summary>
/// Values OR into a mask, e.g. BLOCK | CRITICAL = 6, and DamageActTask hands such a mask from
/// DamageInfo on to ChangeHealth.
/// </summary>
[Flags]
public enum EDamageFactor
{
	NONE = 0,
	EVADE = 1,
	BLOCK = 2,
	CRITICAL = 4,
	STRENGTHS = 8,
	WEAKNESS = 16,
	TOTAL_RESIST = 32,
	POISON = 64,
	FLAME = 128,
	IGNORE_VISUAL = 256
}

public enum EDamagerAffiliation : byte
{
	ATTACKER = 0,
	VICTIM = 1
}

public enum EDamagerType : byte
{
	CHARACTER = 0,
	PASSIVE_EFFECT = 1,
	RESURRECTION = 2,
	CHEAT = 3
}

[Flags]
public enum EDefinesEnabledMask : byte
{
	/// <summary>
	/// DEMO | FULL = 3 marks both, NONE (0) marks neither.
	/// </summary>
	NONE = 0,
	DEMO = 1,
	FULL = 2
}

public enum EDialogueSpeakerType : byte
{
	PLAYER = 0,
	NPC = 1,
	SPEAKER = 2,
	RANDON_CHARACTER = 3,
	SPECIFIED_CHARACTER = 4,
	SPECIFIED_NPC = 5
}

public enum EFittingItemSlot : byte
{
	WEAPON = 0,
	ARMOR = 1,
	ACCESSORY = 2
}

public enum EFpsType : byte
{
	NONE = 0,
	FPS_30 = 1,
	FPS_60 = 2
}

public enum EGlobalBuffModifierType : byte
{
	CURRENCY_IN_BATTLE_MULTIPLIER = 0,
	RESOURCES_IN_BATTLE_MULTIPLIER = 1,
	ADDITIONAL_MONSTER_LEVEL = 2,
	ADDITIONAL_BOSS_AND_SINLORD_LEVEL = 3,
	SINMETER_CHANGE_BY_USING_ITEM = 4,
	SINMETER_CHANGE_BY_USING_TILE_TYPE = 5
}

public enum EGlobalButtonColorType : byte
{
}

public enum EGlobalGradientTextColorType : byte
{
}

public enum EGlobalStateActivateType : byte
{
	DEACTIVE = 0,
	ACTIVATING = 1,
	ACTIVE = 2,
	DEACTIVATING = 3
}

/// <summary> The global states, a mask (cheats and tooltips list the states they work in). </summary>
public enum EGlobalStateType : byte
{
	/// <summary>
	/// One bit per state, using all eight bits of the byte (all joined = 255); without [Flags] a
	/// joined value prints as its number, and ROGUELIKE and ROGUE_LIKE_EVENT are both
	/// ROGUE_LIKE_LOCATION (16).
	/// </summary>
	PRELOADER = 1,
	MENU = 2,
	CHURCH = 4,
	WORLD_MAP = 8,
	ROGUE_LIKE_LOCATION = 16,
	BATTLE = 32,
	CINEMATIC = 64,
	GARAGE = 128,
	ROGUELIKE = ROGUE_LIKE_LOCATION,
	ROGUE_LIKE_EVENT = ROGUE_LIKE_LOCATION
}

public enum EGlobalTextButtonWithGlowColorType : byte
{
}

public enum EInputType : byte
{
	KEYBOARD = 0,
	GAMEPAD = 1
}

public enum EInventoryLocation : byte
{
	BACKPACK = 0,
	CARGO = 1
}

public enum EItemSlot : byte
{
}

public enum EItemType : byte
{
	NORMAL = 0,
	QUEST = 1
}

public enum ELanguage : byte
{
	ru_RU = 0,
	en_US = 1
}

/// <summary> Unity's built-in layer indices. </summary>
public enum ELayerMask : byte
{
	/// <summary>
	/// These are indices, not masks: a LayerMask for one of them is 1 &lt;&lt; index, so UI gives
	/// 32.
	/// </summary>
	DEFAULT = 0,
	TRANSPARENT_FX = 1,
	IGNORE_RAYCAST = 2,
	UI = 5
}

/// <summary> Which parts of the gamer's save to write (Gamer.FlushToFile). The other names are unions of these parts;
/// the eight that EnumUtils.ALL_LOAD_INFO_MASK joins cover every part. </summary>
[Flags]
public enum ELoadInfoMask
{
	/// <summary>
	/// Each part is its own bit, up to LOCATION = 512; of the other names only STATS_ACTS_STATE
	/// (STATS | ACTS = 320), SHIELD (BESTIARY | QUESTS = 24) and ARMOR (CRAFTS | ACTS = 96) join
	/// two parts, the rest repeat a single part.
	/// </summary>
	NONE = 0,
	GAMER = 1,
	PARTY = 2,
	INVENTORY = 4,
	BESTIARY = 8,
	QUESTS = 16,
	CRAFTS = 32,
	ACTS = 64,
	TUTORIAL = 128,
	STATS = 256,
	LOCATION = 512,
	USER = GAMER,
	GAMER_INFO = GAMER,
	PLAYER = GAMER,
	HEROES = PARTY,
	HERO_STATS = PARTY,
	COLLECTIONS_INFO = INVENTORY,
	ROGUE_INFO = LOCATION,
	ROGUE_LIKE = LOCATION,
	STATS_ACTS_STATE = STATS | ACTS,
	MODIFICATIONS = PARTY,
	WEAPON = INVENTORY,
	SHIELD = BESTIARY | QUESTS,
	ARMOR = CRAFTS | ACTS,
	WEARABLE = TUTORIAL,
	PET = STATS,
	UPGRADES = LOCATION
}

public enum ELocalizedTextCaseType : byte
{
	NONE = 0,
	UPPERCASE = 1,
	LOWERCASE = 2
}

public enum ELocationEventType : byte
{
	SHOP = 0
}

public enum ELocationQuestType : byte
{
	DIALOGUE = 0,
	QUEST_ITEMS = 1,
	BATTLE_KILLS_BY_MONSTER_ID = 2,
	BATTLE_KILLS_BY_RACE_ID = 3,
	ROGUELIKE_WAITING_TURNS = 4
}

public enum ELocationRoomSchemeType : byte
{
}

/// <summary> The lists of a location's settings (GameDictionaries); plural names are the same lists. </summary>
public enum ELocationSettingsType : byte
{
	ENEMY = 0,
	ALTAR = 1,
	FOUNTAIN = 2,
	TRAP = 3,
	QUEST = 4,
	RANDOM = 5,
	ENEMIES = ENEMY,
	ALTARS = ALTAR,
	FOUNTAINS = FOUNTAIN,
	TRAPS = TRAP,
	QUESTS = QUEST,
	RANDOM_EVENTS = RANDOM
}

public enum ELocationType : byte
{
	FOREST = 0
}

public enum EManagementWindowCraftItemIconItemState : byte
{
	NORMAL = 0,
	SELECTED = 1,
	UNKNOWN = 2
}

public enum EManagementWindowState : byte
{
	PARTY = 0,
	INVENTORY = 1,
	ABILITIES = 2,
	CRAFT = 3,
	QUESTS = 4,
	BESTIARY = 5
}

public enum EModifierType : byte
{
	PLUS = 0,
	MULTIPLIER = 1,
	CHANGE = PLUS
}

public enum EMoveActionTaskValueType : byte
{
	SPEED = 0,
	DURATION = 1
}

public enum ENPCType : byte
{
	NONE = 0,
	BLACKSMITH = 1
}

/// <summary>
/// ALL is its own value 2, not PARTY | RESERVED (0 | 1 = 1), so it cannot be tested as a union of
/// the other two.
/// </summary>
public enum EPartyLocation : byte
{
	PARTY = 0,
	RESERVED = 1,
	ALL = 2
}

[Flags]
public enum EPassiveEffectPermissions : byte
{
	NONE = 0,
	OWNER_THE_LAST = 1,
	OWNER_EXIST_ON_POINT = 2
}

/// <summary> When a passive effect runs: before or after an attack. </summary>
public enum EPassiveEffectSequence : byte
{
	BEFORE_ATTACK = 0,
	AFTER_ATTACK = 1
}

public enum EPassiveEffectTargets : byte
{
	NONE = 0,
	OWNER = 1,
	ALLY_TEAM = 2,
	ALLY_TEAM_EXCEPT_OWNER = 3,
	ENEMY_TEAM = 4,
	/// <summary>
	/// BOTH_TEAM is its own value 5, not ALLY_TEAM | ENEMY_TEAM, which would be 6; this list is a
	/// plain enumeration, not a mask.
	/// </summary>
	BOTH_TEAM = 5
}

public enum EPassiveEffectType : byte
{
	CHANGE_PARAM = 0,
	CHANGE_HP = 1,
	CHANGE_RAGE = 2,
	REPEAT_ABILITY = 3,
	FORBIDDEN_DEATH = 4,
	STUN = 5,
	PROVOCATION = 6,
	FLEE = 7,
	POISON = 8,
	FLAME = 9,
	CURSE_HP = 10,
	CURSE_RAGE = 11,
	TOTAL_PHYSICS_RESIST = 12,
	TOTAL_MAGIC_RESIST = 13,
	SLEEP = 14,
	BLINDNESS = 15,
	RUN_ACTION_SCHEME = 16,
	UNTOUCHABLE = 17,
	TACTIC_IMPROVE_FORWARD_POSITION = 18,
	MARK_OF_HUNTER = 19,
	ALWAYS_CRITICAL_DAMAGE = 20
}

public enum EPopupResult : byte
{
	/// <summary>
	/// YES is 0, so a default EPopupResult reads as YES.
	/// </summary>
	YES = 0,
	NO = 1
}
