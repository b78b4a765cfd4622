/*
 * Base class for passive effects owned by a character, with settings copied from a
 * PassiveEffectElement. Callers check CanRun for a given sequence step and target, then run the
 * Run coroutine. Run marks the effect as run only when the subclass's OnRun sets its result to
 * true. Cancel undoes the effect through OnCancel and clears that mark. Create maps an element's
 * effect type to a concrete subclass, and CreateStackId and CreateStack let the stack collection
 * group effects of the same kind.
 */
using UnityEngine;
using System.Collections;

public abstract class PassiveEffect : IPassiveEffect
{
	/* public interface */
	
	public Character owner { get; private set; }

	public EPassiveEffectType effectType { get; private set; }

	public EPassiveEffectSequence effectSequence { get; private set; }

	public EPassiveEffectPermissions effectPermissionsMask { get; private set; }

	public EPassiveEffectTargets effectTargets { get; private set; }

	public bool effectContinious { get; private set; }

	private bool effectRandom { get; set; }

	private float effectRandomChance { get; set; }

	public bool isRunned { get; private set; }

	public virtual PassiveEffectStackId CreateStackId() {
		return new PassiveEffectStackId(effectType);
	}

	public virtual IPassiveEffectStack CreateStack(IBuff owner) {
		return new PassiveEffectStack(this, owner);
	}

	/// <summary>
	/// isRunned changes only after the yielded OnRun has set result.value to true. A false result
	/// leaves the flag as it was.
	/// </summary>
	public IEnumerator Run(Character target) {
		BoolWrapper result = new BoolWrapper(false);
		yield return OnRun(target, result);
		if (result.value) {
			isRunned = true;
		}
	}
	
	/// <summary>
	/// Cancel clears isRunned whether or not the effect had run, so a non-continuous effect can
	/// pass CanRun again.
	/// </summary>
	public void Cancel(Character target) {
		OnCancel(target);
		isRunned = false;
	}


	public bool CanRun(EPassiveEffectSequence effectSequence, Character target) {
		// A non-continuous effect fires once until it is cancelled. A continuous one may run again
		// on each matching step.
		if(!effectContinious && isRunned) {
			return false;
		}

		if(owner == null || owner.isDead) {
			return false;
		}

		if(this.effectSequence != effectSequence) {
			return false;
		}

		if(!CheckPermissions(effectPermissionsMask)) {
			return false;
		}

		// Target rules work as follows. OWNER needs the very same character. ALLY_TEAM includes
		// the owner, and ALLY_TEAM_EXCEPT_OWNER leaves it out. BOTH_TEAM accepts any target, and
		// any other value rejects.
		bool targetsResult = false;
		switch(effectTargets) {
		case EPassiveEffectTargets.OWNER:
			targetsResult = (owner == target);
			break;
		case EPassiveEffectTargets.ALLY_TEAM:
			targetsResult = owner.team.ContainsCharacter(target);
			break;
		case EPassiveEffectTargets.ALLY_TEAM_EXCEPT_OWNER:
			targetsResult = ((owner != target) && owner.team.ContainsCharacter(target));
			break;
		case EPassiveEffectTargets.ENEMY_TEAM:
			targetsResult = owner.enemyTeam.ContainsCharacter(target);
			break;
		case EPassiveEffectTargets.BOTH_TEAM:
			targetsResult = true;
			break;
		default:
			targetsResult = false;
			break;
		}
		if(!targetsResult) {
			return false;
		}

		// With effectRandom off the check passes outright. Otherwise effectRandomChance goes to
		// Randomx.Random100, and that roll happens only after every other condition has passed.
		return !effectRandom || Randomx.Random100(effectRandomChance);
	}

	/// <summary>
	/// Each flag present in the mask adds one condition, and a mask with neither flag passes.
	/// </summary>
	public bool CheckPermissions(EPassiveEffectPermissions permissionsMask) {

		if(permissionsMask.Has(EPassiveEffectPermissions.OWNER_THE_LAST)) {
			// For OWNER_THE_LAST, the owner must be alive and the only living member of its team,
			// that is, aliveCount must be 1.
			bool ownerOK = (owner.isAlive && (owner.team.aliveCount == 1));
			if(!ownerOK) {
				return false;
			}
		}

		if(permissionsMask.Has(EPassiveEffectPermissions.OWNER_EXIST_ON_POINT)) {

			// Проверка, находится ли персонаж на поле в состоянии "жив".
			if(!owner.isAlive) {
				return false;
			}

			// This flag also needs a free major placeholder in the owner's team. If none is free,
			// the check fails.
			CharacterPlaceholder regroupPoint = owner.team.GetEmptyPlaceholder(CustomExtensions.IsMajor);
			if(regroupPoint == null) {
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Factory keyed on the element's effect type. Several types share EmptyPassiveEffect, and any
	/// type not listed returns null.
	/// </summary>
	public static PassiveEffect Create(Character owner, PassiveEffectElement element) {
		switch(element.effectType) {
		case EPassiveEffectType.CHANGE_PARAM:
			return new ChangeParamPassiveEffect(owner, element);
		case EPassiveEffectType.CHANGE_HP:
			return new ChangeHPPassiveEffect(owner, element);
		case EPassiveEffectType.CHANGE_RAGE:
			return new ChangeRagePassiveEffect(owner, element);
		case EPassiveEffectType.REPEAT_ABILITY:
			return new RepeatAbilityPassiveEffect(owner, element);
		case EPassiveEffectType.FORBIDDEN_DEATH:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.STUN:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.PROVOCATION:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.FLEE:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.POISON:
			return new PoisonPassiveEffect(owner, element);
		case EPassiveEffectType.FLAME:
			return new FlamePassiveEffect(owner, element);
		case EPassiveEffectType.CURSE_HP:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.CURSE_RAGE:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.TOTAL_PHYSICS_RESIST:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.TOTAL_MAGIC_RESIST:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.SLEEP:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.BLINDNESS:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.RUN_ACTION_SCHEME:
			return new RunActionSchemePassiveEffect(owner, element);
		case EPassiveEffectType.UNTOUCHABLE:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.TACTIC_IMPROVE_FORWARD_POSITION:
			return new TacticImproveForwardPositionPassiveEffect(owner, element);
		case EPassiveEffectType.MARK_OF_HUNTER:
			return new EmptyPassiveEffect(owner, element);
		case EPassiveEffectType.ALWAYS_CRITICAL_DAMAGE:
			return new AlwaysCriticalDamagePassiveEffect(owner, element);
		default:
			return null;
		}
	}

	protected abstract IEnumerator OnRun(Character target, BoolWrapper result);
	protected abstract void OnCancel(Character target);

    /// <summary>
    /// isRunned starts false, so a new effect passes the run-once check in CanRun.
    /// </summary>
    public PassiveEffect(Character owner, PassiveEffectElement element) {
        this.owner = owner;
        
        effectType = element.effectType;
        effectSequence = element.effectSequence;
        effectPermissionsMask = element.effectPermissions;
        effectTargets = element.effectTargets;
        effectContinious = element.effectContinious;
        effectRandom = element.effectRandom;
        effectRandomChance = element.effectRandomChance;
        isRunned = false;
    }
}
