/*
 * Declares the game's enumerations for quests, roguelike tiles, events and abilities, battle
 * targeting, teams, tutorials, the world map and gamepad input. Most are byte-backed. Several give
 * a second name to an existing value. Some use single-bit values so that members can be combined
 * into masks.
 */
using System;

public enum EPopupTooltipBehaviourType : byte
{
	INVENTORY = 0,
	BATTLE_ITEMS = 1,
	BATTLE_ABILITIES = 2,
	PAUSE = 3,
	BATTLE_END_TURN = 4,
	BATTLE_FLEE = 5,
	ROGUE_LIKE_CAMP = 6,
	ROGUE_LIKE_FLEE = 7,
	MANAGEMENT_PARTY = 8,
	MANAGEMENT_ABILITIES = 9,
	MANAGEMENT_INVENTORY = 10,
	MANAGEMENT_CRAFT = 11,
	MANAGEMENT_QUESTS = 12,
	MANAGEMENT_BESTIARY = 13,
	BATTLE_REGROUP = 14
}

/// <summary>
/// NONE is 0, so a field that was never assigned reads as NONE.
/// </summary>
public enum EQuestInfoStatus : byte
{
	NONE = 0,
	SPAWNED = 1,
	IN_PROGRESS = 2,
	COMPLETED = 3,
	REWARD_CLAIM = 4
}

public enum EQuestType : byte
{
	NPC = 0,
	ROGUELIKE = 1
}

public enum ERequirementsType : byte
{
	PASSIVE_EFFECT_EXIST = 0,
	TARGET_RACE = 1
}

public enum EResultType : byte
{
	VICTORY = 0,
	DEFEAT = 1,
	FLEE = 2
}

public enum ERogueLikeAbilityEffectType : byte
{
	SHOW_TILES_OF_INTEREST = 0,
	IGNORE_BATTLE = 1,
	INSTANT_ACTIONS = 2,
	DAMAGE_BATTLE = 3
}

public enum ERogueLikeAbilityUseType : byte
{
	INSTANT = 0,
	PASSIVE = 1,
	SELECT_TILE = 2
}

public enum ERogueLikeCounterType : byte
{
	PASSED_TURNS = 0,
	PASSED_BATTLES = 1,
	PASSED_ALTARS = 2,
	/// <summary>
	/// These three names reuse the values 0 to 2, so each one is an alias, and Enum.ToString on 0,
	/// 1 or 2 may return either name.
	/// </summary>
	BATTLE_WAITING_TURNS_COUNT = PASSED_TURNS,
	ROUNDS_TOTAL_COUNT = PASSED_BATTLES,
	ROGUELIKE_TILES_TOTAL_COUNT = PASSED_ALTARS
}

public enum ERogueLikeDelayedTaskResult : byte
{
	OK = 0,
	FAILED = 1,
	BLOCK = 2
}

public enum ERogueLikeDelayedTaskType : byte
{
	SPAWN_QUEST = 0,
	SPAWN_SHOP = 1
}

public enum ERogueLikeEventDescriptionType : byte
{
	CHEST_INSPECT_UNLOCKED = 0,
	CHEST_INSPECT_LOCKED = 1,
	CHEST_LOOT_AVAILABLE = 2,
	CHEST_LOOT_UNAVAILABLE = 3,
	BATTLE_INSPECT = 4,
	BOSS_INSPECT = 5
}

public enum ERogueLikeEventStatePosition : byte
{
	BOTTOM = 0,
	LEFT = 1,
	RIGHT = 2,
	/// <summary>
	/// EXIT is another name for BOTTOM (0), and the two compare equal.
	/// </summary>
	EXIT = BOTTOM
}

public enum ERogueLikeLocationStatsType : byte
{
	TILES_LEFT = 0,
	ENEMIES_LEFT = 1,
	CHESTS_LEFT = 2,
	TRAPS_LEFT = 3,
	BATTLES = 4
}

public enum ERogueLikePositionType : byte
{
	START = 0,
	PREV_POSITION = 1,
	LAST_POSITION = 2,
	LAST_USED = 3,
	LOGICAL_POSITION = 4,
	/// <summary>
	/// USED equals LAST_USED (3); it has no value of its own.
	/// </summary>
	USED = LAST_USED
}

public enum ERogueLikeRandomEventAnswerType : byte
{
	NOTHING = 0,
	BATTLE = 1,
	TRAP = 2,
	CHEST = 3,
	ITEMS = 4,
	ALTAR = 5
}

public enum ERogueLikeResult : byte
{
	NONE = 0,
	VICTORY = 1,
	DEFEAT = 2,
	FLEE = 3
}

public enum ERogueLikeSchemeRoomInfoType : byte
{
	NONE = 0,
	START = 1,
	BOSS = 2
}

/// <summary>
/// Each non-zero member is a single bit from 2 to 64, so marks can be OR-ed together, and NONE = 0
/// is the empty mask.
/// </summary>
public enum ERogueLikeTileMark : byte
{
	NONE = 0,
	KNOWN = 2,
	BLOCKED = 4,
	NEIGHBOUR = 8,
	BORDER = 16,
	KEEPED = 32,
	LOCKED = 64
}

/// <summary>
/// Each member is one bit from 1 to 128, so together they fill all eight bits of the byte; for
/// example, TILE | PROPS = 3.
/// </summary>
public enum ERogueLikeTilePart : byte
{
	TILE = 1,
	PROPS = 2,
	EVENT = 4,
	MARK = 8,
	CLOUD_NEAR = 16,
	CLOUD_FAR = 32,
	CLOUD_LEFT = 64,
	CLOUD_RIGHT = 128
}

public enum ERogueLikeTilePosition : byte
{
	DONT_EXIST = 0,
	NORMAL = 1,
	EDGE = 2,
	OUTER_CORNER = 3,
	INNER_CORNER = 4,
	BLOCKER = 5,
	/// <summary>
	/// NONE is another name for DONT_EXIST, the zero value, so a default-initialised field matches
	/// both names.
	/// </summary>
	NONE = DONT_EXIST
}

/// <summary>
/// Values are bits from 1 to 32 with no zero member, so default(ERogueLikeTileStatus) matches no
/// name.
/// </summary>
public enum ERogueLikeTileStatus : byte
{
	UNAVAILABLE = 1,
	AVAILABLE = 2,
	OPENED = 4,
	VISITED = 8,
	RESTRICTED = 16,
	VISITED_FOREVER = 32
}

/// <summary>
/// Backed by int, not byte, because the values run up to 8192, beyond a byte's 255; each value is
/// one bit.
/// </summary>
public enum ERogueLikeTileType
{
	NONE = 1,
	BATTLE = 2,
	CHEST = 4,
	TRAP = 8,
	TELEPORT = 16,
	ALTAR = 32,
	CAMP = 64,
	PORTAL = 128,
	DOOR = 256,
	QUEST = 512,
	BOSS = 1024,
	RANDOM_EVENT = 2048,
	SHOP = 4096,
	FOUNTAIN = 8192
}

public enum ERogueLikeVfxPosition : byte
{
	TILE_CENTER = 0,
	CHARACTER_CENTER_POSITION = 1,
	CHARACTER_FOOT_POSITION = 2
}

public enum ESettingsScroll
{
	LEFT = 0,
	RIGHT = 1
}

public enum ESourceType : byte
{
	NONE = 0,
	MONSTER = 1,
	RACE = 2,
	ALTAR = 3
}

public enum ESpriteAnimatorThread : byte
{
	RelatedOnTimeScale = 0,
	UnscaledTime = 1
}

public enum ESummonCharacterIdType : byte
{
	CHARACTER_ID = 0,
	LAST_DAMAGER_ID = 1,
	FIRST_DAMAGER_ID = 2
}

public enum ESummonCharacterType : byte
{
	INSTANT = 0,
	OFFSCREEN = 1,
	/// <summary>
	/// INPLACE is another name for INSTANT (0).
	/// </summary>
	INPLACE = INSTANT
}

/// <summary>
/// [Flags] makes ToString list combined names; for example, TARGET_DAMAGED | TARGET_DEAD = 3 prints
/// both names.
/// </summary>
[Flags]
public enum ETargetPermissions
{
	TARGET_DAMAGED = 1,
	TARGET_DEAD = 2,
	TARGET_RAGE_NOT_FULL = 4,
	TARGET_WITH_POISON = 8,
	TARGET_WITHOUT_CURSE_HP = 16,
	TARGET_WITHOUT_CURSE_RAGE = 32,
	TARGET_WITH_MARK_OF_HUNTER = 64,
	TARGET_EMPTY = 128,
	TARGET_WITHOUT_STUN = 256,
	TARGET_WITH_FLAME = 512
}

/// <summary>
/// Single-bit values from 1 to 64 with OK = 1, so zero matches no member; the enum has no [Flags].
/// </summary>
public enum ETargetingError : byte
{
	OK = 1,
	NO_AVAILABLE_TARGETS = 2,
	NOT_ENOUGH_RAGE = 4,
	NOT_USABLE_ITEM = 8,
	NOT_ENOUGH_ITEM_AMOUNT = 16,
	NOT_POSSIBLE_TACTIC_THIS_TURN = 32,
	INTERNAL_ERROR = 64
}

/// <summary>
/// FIRST and GAMER are other names for TEAM_LEFT (0), and ENEMY is another name for TEAM_RIGHT (1).
/// </summary>
public enum ETeamType : byte
{
	TEAM_LEFT = 0,
	TEAM_RIGHT = 1,
	FIRST = TEAM_LEFT,
	GAMER = TEAM_LEFT,
	ENEMY = TEAM_RIGHT
}

public enum ETutorialRequirementType : byte
{
	STATE_ACTIVATIONS = 0,
	ROGUE_LIKE_TYPES_OPENED = 1,
	ROGUE_LIKE_TYPES_VISITS = 2,
	ROGUE_LIKE_ABILITIES_USED = 3,
	GLOBAL_QUEST_ACCEPTED = 4,
	CUSTOM_TRIGGER_CHANGED = 5,
	ROGUE_LIKE_SINMETER_CHANGES = 6,
	BATTLE_ITEM_USED = 7,
	CHARACTER_DEATHS = 8
}

public enum EUsableItemType : byte
{
	POTION = 0,
	SCROLL = 1,
	FOOD = 2
}

/// <summary>
/// InvertFlip is a second name for bit 1.
/// </summary>
[Flags]
public enum EVFXConfigurationMask : byte
{
	INVERTED_IN_SOURCE_FILE = 1,
	InvertFlip = INVERTED_IN_SOURCE_FILE
}

public enum EValueType : byte
{
	ABSOLUTE = 0,
	PERCENT = 1
}

public enum EWorldMapCameraState : byte
{
	OBSERVE = 0,
	DETAILED = 1,
	FLYING = 2
}

public enum EWorldMapLocationDifficultySelection : byte
{
	OK = 0,
	CLOSED = 1,
	INVALID = 2
}

/// <summary>
/// Buttons are numbered 0 to 9 in sequence, starting with A.
/// </summary>
public enum EXbox360Button
{
	A = 0,
	B = 1,
	X = 2,
	Y = 3,
	LEFT_BUMPER = 4,
	RIGHT_BUMPER = 5,
	BACK = 6,
	START = 7,
	LEFT_STICK_CLICK = 8,
	RIGHT_STICK_CLICK = 9
}
