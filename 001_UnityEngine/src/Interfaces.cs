/*
 * Declares the contracts that the game's systems share: characters and damagers, buffs and passive
 * effects, input, global states, data dictionaries, pooling, quests, tutorials and action tasks.
 * No member here carries an implementation. The generic pairs IBuff<T> with IBuff and
 * IPassiveEffectStack<T> with IPassiveEffectStack, so callers can hold either a typed or an
 * untyped view of the same object. An IPassiveEffect creates a stack for an owning IBuff, and
 * stacks take effects together with that owner, so buffs, effects and stacks reach each other only
 * through these interfaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

public interface IActTask
{
	ELoadInfoMask Run(CharacterInfo[] targets);
}

public interface IActionTask
{
	EActionSchemeType type { get; }
	Character owner { get; }
	/// <summary>
	/// Reassigns the character that is later read back through owner.
	/// </summary>
	void ChangeOwner(Character owner);
	/// <summary>
	/// Returns an IEnumerator, so the task can run as a Unity coroutine spread over several frames
	/// rather than finishing in one call.
	/// </summary>
	IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets);
}

public interface IBanterPosition
{
	Vector3 worldPosition { get; }
	bool valid { get; }
}

public interface IBinarySerializable
{
	void Load(BinaryReader reader);
	void Save(BinaryWriter writer);
}

public interface IBuff
{
	int passiveEffectsCount { get; }
	uint duration { get; }
}

/// <summary>
/// The constraint limits PASSIVE_EFFECT to IPassiveEffect types, so callers get typed effects by
/// index without casting from the base interface.
/// </summary>
public interface IBuff<PASSIVE_EFFECT> : IBuff where PASSIVE_EFFECT : IPassiveEffect
{
	PASSIVE_EFFECT GetPassiveEffect(int idx);
}

public interface IChangeParamPassiveEffect : IPassiveEffect
{
	ECharacterParam param { get; }
	int value { get; }
}

public interface IChangesInfoData
{
	bool valid { get; }
}

public interface IChangesInfoTarget
{
	Transform transformForChangesInfo { get; }
}

public interface ICharacter
{
	int baseId { get; }
	int level { get; }
	int raceId { get; }
	string debugName { get; }
	bool isAlive { get; }
	bool isDead { get; }
	bool isFullHealth { get; }
	bool isFullRage { get; }
	bool HasPassiveEffect(EPassiveEffectType passiveEffect);
	/// <summary>
	/// Fills a list that the caller supplies instead of returning a new one, so one list can be
	/// reused across queries; whether it is cleared first is left to the implementer.
	/// </summary>
	void GetPassiveEffect(EPassiveEffectType passiveEffect, List<IPassiveEffect> result);
	Dictionary<ECharacterParam, ModifierFloat> parameters { get; }
	/// <summary>
	/// Follows the try pattern: the bool tells whether the parameter exists, and value is
	/// meaningful only when it is true.
	/// </summary>
	bool GetParamValue(ECharacterParam param, out float value);
	bool GetStrengthsValue(ECharacterWeakness weakness, out float value);
	bool GetWeaknessValue(ECharacterWeakness weakness, out float value);
	void OnDamageFactor(EDamageFactor damageFactor);
}

public interface ICheat
{
	string name { get; }
	EGlobalStateType typesMask { get; }
	bool isCustomDraw { get; }
	/// <summary>
	/// Besides the bool result, the cheat reports through height how much vertical space its custom
	/// drawing took inside rect.
	/// </summary>
	bool OnDraw(Rect rect, out float height);
	void Run(Character character);
}

/// <summary>
/// The struct constraint limits T to value types; staticValue and dynamicValue are settable, while
/// value is read-only and its derivation from the two is left to implementers.
/// </summary>
public interface IConstantValue<T> where T : struct
{
	T staticValue { get; set; }
	T dynamicValue { get; set; }
	T value { get; }
}

public interface IControl
{
	EControlType controlType { get; }
	Team team { get; }
	void Activate();
	void Deactivate();
	void OnUpdate();
}

public interface IDamager
{
	EDamagerType damagerType { get; }
	int baseId { get; }
	int level { get; }
}

/// <summary>
/// Id has a setter so that a loader can assign the key after creating the entity; Load and Save
/// match IBinarySerializable in shape, but this interface does not derive from it.
/// </summary>
public interface IDictionaryEntity<T>
{
	T Id { get; set; }
	void Load(BinaryReader reader);
	void Save(BinaryWriter writer);
}

/// <summary>
/// A non-generic view of a data dictionary, so holders with different key and entry types can be
/// loaded, saved and queried uniformly; ids and keys pass as object, so value-type keys are boxed,
/// and dictType exposes the runtime type.
/// </summary>
public interface IDictionaryHolder
{
	string fileName { get; }
	int count { get; }
	bool ContainsId(object id);
	/// <summary>
	/// The same generateLevelBased flag is accepted by both the binary and the JSON load paths.
	/// </summary>
	void LoadFromBinary(BinaryReader reader, bool generateLevelBased);
	void SaveToBinary(BinaryWriter writer);
	void LoadFromJSON(string json, bool generateLevelBased);
	string SaveToJSON();
	Type dictType { get; }
	List<object> GetKeys();
	List<object> GetBaseClassObjectList();
}

public interface IGamepadCursor
{
	bool IsPointerOverGameObject();
}

public interface IGlobalBuffModifier
{
	EGlobalBuffModifierType buffType { get; }
	bool isBuff { get; }
	string modifierString { get; }
	float value { get; }
	string ToLocalizedString(string localeKey, string hexcode);
}

public interface IGlobalState
{
	EGlobalStateType id { get; }
	EGlobalStateActivateType activeType { get; }
	void Activate(IGlobalStateData stateData);
	void Deactivate();
	/// <summary>
	/// Takes a callback together with the activation type it concerns.
	/// </summary>
	void RunOnce(EGlobalStateActivateType activeType, Action callback);
	/// <summary>
	/// Because these are settable properties, += on them reads the current delegate, combines it
	/// and writes it back, while = replaces every earlier handler.
	/// </summary>
	Action onActivated { get; set; }
	Action onActivating { get; set; }
	Action onDeactivated { get; set; }
	Action onDeactivating { get; set; }
}

public interface IGlobalStateData
{
	EGlobalStateType stateType { get; }
}

public interface IInputConfig
{
	EInputType type { get; }
}

/// <summary>
/// Every action is looked up by a string name, and mousePosition is settable as well as readable,
/// so a wrapper can move the pointer position itself.
/// </summary>
public interface IInputWrapper
{
	EInputType type { get; }
	void Configure(IInputConfig config);
	void Update();
	void Centerize();
	bool IsPointerOverGameObject();
	float GetAxis(string action);
	float GetAxisRaw(string action);
	KeyCode GetKeyCode(string action);
	bool GetKey(string action);
	bool GetKeyDown(string action);
	bool GetKeyUp(string action);
	bool anyKeyDown { get; }
	Vector2 mousePosition { get; set; }
	PointerEventData pointer { get; }
}

/// <summary>
/// Add has an overload with an out index so the caller learns which slot took the item, and Move
/// receives another collection of the same item type as its destination.
/// </summary>
public interface IItemInfos<T> where T : ItemInfo
{
	T this[int index] { get; set; }
	int Count { get; }
	bool IsFull { get; }
	bool CanExpand { get; }
	void Expand(int index);
	int GetEmptyIndex();
	bool Add(T item);
	bool Add(T item, out int index);
	bool Move(int index, IItemInfos<T> itemInfos);
}

public interface IManagementWindowState
{
	EManagementWindowState stateType { get; }
	bool available { get; }
	bool enabled { get; }
}

public interface IPassiveEffect
{
	EPassiveEffectType effectType { get; }
	EPassiveEffectPermissions effectPermissionsMask { get; }
	bool effectContinious { get; }
	PassiveEffectStackId CreateStackId();
	/// <summary>
	/// The stack is created with the IBuff that owns this effect, tying the stack to its owner from
	/// the start.
	/// </summary>
	IPassiveEffectStack CreateStack(IBuff owner);
}

public interface IPassiveEffectStack
{
	EPassiveEffectType passiveEffectType { get; }
	bool isReady { get; }
	int stackCount { get; }
	Action<int> onStackChanged { get; set; }
	uint stackDuration { get; }
	Action<uint> onStackDuration { get; set; }
	/// <summary>
	/// The non-generic stack takes effects as object, so code that does not know T can still add
	/// and remove them; the generic interface below adds typed overloads, and an implementer must
	/// provide both.
	/// </summary>
	void AddPassiveEffect(object passiveEffect, IBuff owner);
	void RemovePassiveEffect(object passiveEffect);
	void Recalculate();
	Sprite GetIcon();
	string ToLocalizedName();
	string ToLocalizedDescription();
}

public interface IPassiveEffectStack<T> : IPassiveEffectStack where T : IPassiveEffect
{
	void AddPassiveEffect(T passiveEffect, IBuff owner);
	void RemovePassiveEffect(T passiveEffect);
}

/// <summary>
/// Hooks that a pool calls as an object leaves it and goes back, letting it reset its state for
/// reuse.
/// </summary>
public interface IPoolObject
{
	void OnCreateFromPool();
	void OnReleaseToPool();
}

public interface IPopupTooltipData
{
	bool Build(PopupTooltip tooltip);
}

public interface IPreloaderTask
{
	/// <summary>
	/// Appends the objects to preload to the supplied collection and, as an IEnumerator, can spread
	/// the work over several frames.
	/// </summary>
	IEnumerator CollectPreloadObjects(List<UnityEngine.Object> collection);
}

public interface IQuestInfo
{
	EQuestType questType { get; }
	int questId { get; }
	EQuestInfoStatus status { get; }
	List<QuestStateInfo> states { get; }
	bool isCompleted { get; }
}

public interface IRandomItem
{
	int Weight { get; }
}

public interface IRogueLikeDelayedTask
{
	RogueLikeDelayedTaskInfo taskInfo { get; }
	void DecreaseTurn();
	bool CanRun(RogueLikeLocationInfo location, RogueLikeTile tile);
	/// <summary>
	/// Unlike CanRun's plain bool, TryRun reports its outcome through an
	/// ERogueLikeDelayedTaskResult value.
	/// </summary>
	ERogueLikeDelayedTaskResult TryRun(RogueLikeLocationInfo location, RogueLikeTile tile);
}

public interface IRogueLikeQuestHandler
{
	ELocationQuestType type { get; }
	void Notify(int locationId, QuestId questId, int questStateIdx);
	/// <summary>
	/// result is passed by ref, so an implementer may fill the list or replace it with another
	/// list.
	/// </summary>
	void GetProgress(int locationId, QuestId questId, int questStateIdx, ref List<object> result);
	bool IsComplete(int locationId, QuestId questId, int questStateIdx);
	void Complete(int locationId, QuestId questId, int questStateIdx);
}

public interface IRogueLikeSchemeFigure
{
	Vector2i position { get; }
	bool Exist(int x, int y);
}

public interface ITacticTask
{
	ActionScheme CreateScheme(Character character, CharacterPlaceholder target);
}

public interface ITargeting
{
	List<CharacterPlaceholder> PossibleTargets { get; }
}

/// <summary>
/// With System imported and Delaunay.Utils not imported, IDisposable here resolves to
/// System.IDisposable, so handlers can be used in using statements.
/// </summary>
public interface ITutorialHandler : IDisposable
{
	int id { get; }
	/// <summary>
	/// The callback receives the handler itself, so one listener can tell which handler executed by
	/// its id.
	/// </summary>
	Action<ITutorialHandler> onExecute { get; }
}

public interface ITutorialRequirementHandler : IDisposable
{
	bool isCompleted { get; }
	Action onCompleted { get; set; }
	void OnAfterCheck();
}
