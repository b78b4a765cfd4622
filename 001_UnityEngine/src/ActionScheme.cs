/*
 * Keeps an ordered list of action tasks under a lower-cased name and runs them one after another
 * as a coroutine. The static Create overloads turn ActionSchemeEntity or ActionElement data into
 * tasks through a switch on the element type; elements that give no task are logged and dropped.
 * Add, AddOrReplace and CopyTo then edit the list or share it with another scheme, and ChangeOwner
 * hands every task to a new character. Run sets isRunning while the tasks play and calls the
 * callback once the last task has been yielded.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ActionScheme {
	// === Members === //
	static readonly Log4Unity logger = Log4Unity.GetLogger<ActionScheme>();
	/// <summary>
	/// Tasks run in list order. The list can hold several tasks of the same type when it is filled
	/// through Add or CopyTo.
	/// </summary>
	public readonly List<IActionTask> tasks = new List<IActionTask>();

	// Предопределённые константы для названий
	public const string DAMAGED = "damaged";
	public const string DEFEND = "defend";
	public const string DEAD = "dead";
	public const string DESTROY = "destroy";
	public const string LUCK = "luck";
	public const string HP_REGEN = "hp_regeneration";
	public const string SELECTED = "selected";
	public const string DESELECTED = "deselected";

	// === Constructor === //
	public ActionScheme(string name) {
		// Lower-casing with the invariant culture makes names compare the same under any device
		// locale, so "Damaged" becomes "damaged" and matches the lowercase constants above. A null
		// name throws here.
		this.name = name.ToLowerInvariant();
	}

	// === Properties === //
	public string name { get; private set; }
	/// <summary>
	/// Set by Run for the whole task sequence, including the callback.
	/// </summary>
	public bool isRunning { get; protected set; }

	// === Public === //
	public ActionScheme Add(IActionTask newTask) {
		// Null tasks are ignored so that Create results can be passed straight in. The scheme
		// itself is returned so calls can be chained.
		if (newTask == null) {
			return this;
		}
		tasks.Add(newTask);
		return this;
	}

	public ActionScheme AddOrReplace(IActionTask newTask) {
		if (newTask == null) {
			return this;
		}
		// Only the first task with a matching type is replaced, and it keeps its place in the run
		// order. For example, [MOVE_TO, DAMAGE] plus a new DAMAGE task gives [MOVE_TO, new
		// DAMAGE]. Later tasks of that type stay as they are, and with no match the task is
		// appended.
		for (var i = 0; i < tasks.Count; i++) {
			var task = tasks[i];
			if (task.type == newTask.type) {
				tasks[i] = newTask;
				return this;
			}
		}
		return Add(newTask);
	}

	public void CopyTo(ActionScheme otherScheme) {
		if (otherScheme == null) {
			logger.Error("CopyTo: otherScheme is not found");
			return;
		}
		// The same task instances are appended to the other scheme, so state changed on a task
		// through one scheme shows in the other. Nothing checks for duplicates, so copying twice
		// adds every task twice.
		for (var i = 0; i < tasks.Count; i++) {
			var task = tasks[i];
			otherScheme.Add(task);
		}
	}

	public void ChangeOwner(Character owner) {
		for (var i = 0; i < tasks.Count; i++) {
			var task = tasks[i];
			task.ChangeOwner(owner);
		}
	}

	// === Virtual === //
	public virtual IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets, Action callback = null) {
		isRunning = true;
		for (var i = 0; i < tasks.Count; i++) {
			// Each task's Run result is yielded in turn, so a runner that waits on yielded values
			// starts a task only after the one before it completes. initiator, target and
			// availableTargets go unchanged to every task.
			yield return tasks[i].Run(initiator, target, availableTargets);
		}
		// The callback fires after the last task and before isRunning is cleared. With an empty
		// list it fires on the first step.
		if (callback != null) {
			callback();
		}
		isRunning = false;
	}

	// === Static === //
	public static ActionScheme Create(Character character, ActionSchemeEntity entity) {
		// A missing or nameless entity gives no scheme at all. A named entity whose elements give
		// no usable tasks still gives an empty scheme.
		if (entity == null || String.IsNullOrEmpty(entity.Name)) {
			return null;
		}
		return Create(character, entity.Name, entity.Elements);
	}
		
	public static ActionScheme Create(Character character, string name, ActionElement element) {
		return Create(character, name, new[] { element });
	}

	public static ActionScheme Create(Character character, string name, ActionElement[] elements) {
		var result = new ActionScheme(name);
		// Elements that give no task are logged with the owner's debug name and skipped, so the
		// scheme can end up with fewer tasks than there are elements. A null elements array throws
		// on Length.
		for (var i = 0; i < elements.Length; i++) {
			var actionSchemeTask = Create(character, elements[i]);
			if (actionSchemeTask != null) {
				result.Add(actionSchemeTask);
			} else {
				logger.Error("owner=" + character.debugName + " actionSchemeTask is null for id=" + (elements[i] != null ? elements[i].type.ToString() : "null"));
			}
		}			
		return result;
	}

	/// <summary>
	/// Maps each element type to its task class. Move tasks also get a starting position:
	/// MOVE_FROM_TO takes the element's move_fromPosition, and MOVE_TO takes the initiator's
	/// current position.
	/// </summary>
	public static AbstractActionTask Create(Character owner, ActionElement element) {
		if (element == null) {
			return null;
		}
		switch (element.type) {
			case EActionSchemeType._BODY_:
				return new BodyActionTask(element, owner);
			case EActionSchemeType.MOVE_FROM_TO:
				return new MoveActionTask(element, owner, element.move_fromPosition);
			case EActionSchemeType.MOVE_TO:
				return new MoveActionTask(element, owner, EActionTaskTargetPosition.INITIATOR_CURRENT_POSITION);
			case EActionSchemeType.SEEKING:
				return new SeekingActionTask(element, owner);								
			case EActionSchemeType.DAMAGE:
				return new DamageActionTask(element, owner);
			case EActionSchemeType.DAMAGE_TO_1HP:
				return new DamageTo1HpActionTask(element, owner);
			case EActionSchemeType.BLINK:
				return new BlinkActionTask(element, owner);
			case EActionSchemeType.DESTROY:
				return new DestroyActionTask(element, owner);
			case EActionSchemeType.STEP_BACK:
				return new StepBackActionTask(element, owner);
			case EActionSchemeType.HEAL:
				return new HealActionTask(element, owner);
			case EActionSchemeType.RAGE:
				return new RageActionTask(element, owner);
			case EActionSchemeType.RESURRECTION:
				return new ResurrectionActionTask(element, owner);
			case EActionSchemeType.REMOVE_POISON:
				return new RemovePoisonActionTask(element, owner);
			case EActionSchemeType.DISPELL:
				return new DispellActionTask(element, owner);
			case EActionSchemeType.RANGE_PROJECTILE:
				return new RangeProjectileActionTask(element, owner);
			case EActionSchemeType.PENETRATION_PROJECTILE:
				return new PenetrationProjectileActionTask(element, owner);
			case EActionSchemeType.BOOMERANG_PROJECTILE:
				return new BoomerangProjectileActionTask(element, owner);
			case EActionSchemeType.BUFF:
				return new BuffActionTask(element, owner);
			case EActionSchemeType.PLAY_LOOP_ANIMATION:
				return new PlayLoopAnimationActionTask(element, owner);
			case EActionSchemeType.PLAY_LOOP_ANIMATION_AND_WAIT:
				return new PlayLoopAndWaitAnimationActionTask(element, owner);
			case EActionSchemeType.PLAY_ONCE_ANIMATION_AND_WAIT_SYNC:
				return new PlayOnceAndWaitAnimationSyncActionTask(element, owner);
			case EActionSchemeType.PLAY_ONCE_ANIMATION_AND_WAIT_ASYNC:
				return new PlayOnceAndWaitAnimationAsyncActionTask(element, owner);
			case EActionSchemeType.WAIT_ANIMATION:
				return new WaitAnimationActionTask(element, owner);
			case EActionSchemeType.SHAKE_CAMERA:
				return new ShakeCameraAsyncActionTask(element, owner);
			case EActionSchemeType.SHOW_VFX:
				return new ShowVFXActionTask(element, owner);
			case EActionSchemeType.SHOW_VFX_AND_WAIT_SYNC:
				return new ShowVFXAndWaitActionTask(element, owner);
			case EActionSchemeType.SHOW_VFX_AND_WAIT_ASYNC:
				return new ShowVFXAndWaitAsyncActionTask(element, owner);
			case EActionSchemeType.SHOW_BANTER:
				return new ShowBanterActionTask(element, owner);
			case EActionSchemeType.WAIT_SECONDS:
				return new WaitSecondsActionTask(element, owner);				
			case EActionSchemeType.SERIES_ACTION:
				return new SeriesActionActionTask(element, owner);
			case EActionSchemeType.RANDOM_ACTION:
				return new RandomActionActionTask(element, owner);
			case EActionSchemeType.RANDOM_CHANCE:
				return new RandomChanceActionTask(element, owner);
			// Composite types can nest. AbstractForTargetsActionTask, for one, builds its child
			// tasks by calling this method again for each entry of forTargets_actions.
			case EActionSchemeType.FOR_AVAILABLE_TARGETS_SYNC:
				return new ForAvailableTargetsSyncActionTask(element, owner);
			case EActionSchemeType.FOR_AVAILABLE_TARGETS_ASYNC:
				return new ForAvailableTargetsAsyncActionTask(element, owner);
			case EActionSchemeType.FOR_RANDOM_TARGET:
				return new ForRandomTargetActionTask(element, owner);
			case EActionSchemeType.SUMMON_CHARACTER:
				return new SummonCharacterActionTask(element, owner);
			case EActionSchemeType.REPEAT_ABILITY:
				return new RepeatAbilityActionTask(element, owner);
			case EActionSchemeType.SOUND:
				return new SoundActionTask(element, owner);
			case EActionSchemeType.REPLACE_CHARACTER:
				return new ReplaceCharacterActionTask(element, owner);
			case EActionSchemeType.REGROUP_CHARACTER:
				return new RegroupCharacterActionTask(element, owner);
			case EActionSchemeType.CONDITION:
				return new ConditionActionTask(element, owner);						
		}
		// A null element or a type with no case returns null, which the calling overloads log and
		// skip.
		return null;				
	}
}
