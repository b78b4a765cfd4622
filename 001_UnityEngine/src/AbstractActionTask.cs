/*
 * Base for battle action tasks: holds the task's scheme type and owning character, and turns an
 * EActionTaskTargetPosition into a placeholder type, a character, a world position or a socket
 * world position, given the action's initiator and target. Character and placeholder lookups by
 * type go through BattleController, while position lookups read the ActionTaskTarget's own
 * placeholder or character. Subclasses supply Run as a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractActionTask : IActionTask {
	// === Members === //
	private Log4Unity _logger;
	private readonly Vector3 MELEE_ATTACK_OFFSET = new Vector3(0, -0.0001f, 0); // cause Z order of Body and Head

	/// <summary>
	/// Created on first use and named after the concrete subclass type.
	/// </summary>
	protected Log4Unity logger {
		get {
			if (_logger == null) {
				_logger = Log4Unity.GetLogger(GetType());
			}
			return _logger;
		}
	}

	// === Constructor === //
	public AbstractActionTask(EActionSchemeType type, Character owner) {
		this.type = type;
		this.owner = owner;
	}

	// === Abstract === //
	public abstract IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets);

	// === Properties === //
	public EActionSchemeType type { get; private set; }
	public Character owner { get; private set;}

	// === Public === //
	public void ChangeOwner(Character owner) {
		this.owner = owner;
	}

	// === Protected === //
	protected ECharacterPlaceholderType GetPlaceholderTypeByTargetPosition(EActionTaskTargetPosition position, ECharacterPlaceholderType initiator, ECharacterPlaceholderType target) {
		// Building ActionTaskTarget from a type looks up the character and placeholder through
		// BattleController at call time.
		return GetPlaceholderTypeByTargetPosition(position, new ActionTaskTarget(initiator), new ActionTaskTarget(target));
	}

	protected ECharacterPlaceholderType GetPlaceholderTypeByTargetPosition(EActionTaskTargetPosition position, ActionTaskTarget initiator, ActionTaskTarget target) {
		switch (position) {
			case EActionTaskTargetPosition.INITIATOR:
			case EActionTaskTargetPosition.INITIATOR_FOR_MELEE_ATTACK:
				// The melee variants resolve to the same slot as plain INITIATOR and TARGET; they
				// differ only in GetPositionByTargetPosition.
				return initiator.position;
			case EActionTaskTargetPosition.TARGET:
			case EActionTaskTargetPosition.TARGET_FOR_MELEE_ATTACK:
				return target.position;
			case EActionTaskTargetPosition.INITIATOR_CURRENT_POSITION:
				// The CURRENT_POSITION cases use the slot of the stored placeholder rather than
				// the target's position field.
				return initiator.placeholder.placeholderType;
			case EActionTaskTargetPosition.TARGET_CURRENT_POSITION:
				return target.placeholder.placeholderType;
		}
		// Reached only for enum values the switch does not handle.
		throw new Exception("unknown position type " + position);
	}

	protected Character GetCharacterByTargetPosition(EActionTaskTargetPosition position, ActionTaskTarget initiator, ActionTaskTarget target) {
		// Reduces both targets to their position field, so the character comes from a fresh
		// BattleController lookup, not from the target's character field.
		return GetCharacterByTargetPosition(position, initiator.position, target.position);
	}
		
	protected Character GetCharacterByTargetPosition(EActionTaskTargetPosition position, ECharacterPlaceholderType initiator, ECharacterPlaceholderType target) {
		var placeholderType = GetPlaceholderTypeByTargetPosition(position, initiator, target);
		return BattleController.GetCharacterByType(placeholderType);
	}

	// используется преимущественно, когда мы делаем attack или move action: доступ к полям position и placeholder
	protected Vector3 GetPositionByTargetPosition(EActionTaskTargetPosition position, ActionTaskTarget initiator, ActionTaskTarget target) {
		switch (position) {
		case EActionTaskTargetPosition.INITIATOR:
			return initiator.placeholder.characterPosition;
		case EActionTaskTargetPosition.INITIATOR_FOR_MELEE_ATTACK:
			return GetMeleeAttackPosition(initiator);
		case EActionTaskTargetPosition.TARGET:
			return target.placeholder.characterPosition;
		case EActionTaskTargetPosition.TARGET_FOR_MELEE_ATTACK:
			return GetMeleeAttackPosition(target);
		case EActionTaskTargetPosition.INITIATOR_CURRENT_POSITION:
			return GetCurrentPosition(initiator);
		case EActionTaskTargetPosition.TARGET_CURRENT_POSITION:
			return GetCurrentPosition(target);
		}
		throw new Exception("unknown position type " + position);
	}

	protected Vector3 GetPositionByPlaceholderType(ECharacterPlaceholderType placeholderType) {
		var placeholder = BattleController.GetCharacterPlaceholderByType(placeholderType);
		if (placeholder == null) {
			throw new Exception("unknown placeholder type " + placeholderType);	
		}
		return placeholder.characterPosition;
	}
		
	private Vector3 GetMeleeAttackPosition(ActionTaskTarget target) {
		// Stands one unit to the side of the target, right of a left-side slot and left otherwise.
		// Example: a target at (2,0,0) on the left side gives (3,-0.0001,0).
		return target.placeholder.characterPosition + ((CustomExtensions.IsLeft(target.placeholder.placeholderType)) ? Vector3.right : Vector3.left) + MELEE_ATTACK_OFFSET;
	}

	/// <summary>
	/// Falls back in this order: the character's live transform, then the stored placeholder, then
	/// the BattleController placeholder for target.position, then Vector3.zero.
	/// </summary>
	private Vector3 GetCurrentPosition(ActionTaskTarget target) {
		var character = target.character;
		if (character != null) {
			return character.transform.position;
		}
		var placeholder = target.placeholder;
		if (placeholder != null) {
			return placeholder.characterPosition;
		}
		placeholder = BattleController.GetCharacterPlaceholderByType(target.position);
		if (placeholder != null) {
			return placeholder.characterPosition;
		}
		return Vector3.zero;
	}		

	/// <summary>
	/// Gives false and a zero result when the slot has no character or the character has no socket
	/// with that name. Otherwise it returns the character's own socket lookup result.
	/// </summary>
	protected bool GetSocketPositionByPlaceholderType(ECharacterPlaceholderType placeholderType, string socketName, out Vector3 result) {
		var character = BattleController.GetCharacterByType(placeholderType);
		if (character == null) {
			result = Vector3.zero;
			return false;
		}
		if (!character.ContainsSocket(socketName)) {
			result = Vector3.zero;
			return false;
		}
		return character.GetSocketWorldPosition(socketName, out result);
	}

	/// <summary>
	/// Same checks as the placeholder-type version, but the character is chosen from the position
	/// enum via GetCharacterByTargetPosition.
	/// </summary>
	protected bool GetSocketPositionByTargetPosition(EActionTaskTargetPosition position, ActionTaskTarget initiator, ActionTaskTarget target, string socketName, out Vector3 result) {
		var character = GetCharacterByTargetPosition(position, initiator, target);
		if (character == null) {
			result = Vector3.zero;
			return false;
		}
		if (!character.ContainsSocket(socketName)) {
			result = Vector3.zero;
			return false;
		}
		return character.GetSocketWorldPosition(socketName, out result);
	}
}
