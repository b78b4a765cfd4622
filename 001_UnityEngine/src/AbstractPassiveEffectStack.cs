/*
 * Groups passive effects of one effect type into a stack, mapping each effect to the buff that
 * brought it. An add or remove that changes the set runs Recalculate, then reports the new count
 * through onStackChanged. Recalculate sets stackDuration to the longest duration among the owning
 * buffs and reports it through onStackDuration. Subclasses supply the icon, the texts and the
 * readiness rule.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class AbstractPassiveEffectStack<T> : IPassiveEffectStack<T>, IPassiveEffectStack where T : IPassiveEffect {
	private Log4Unity _logger;

	private EPassiveEffectType _passiveEffectType;

	private Action<int> _onStackChanged;
	private Action<uint> _onStackDuration;

    /// <summary>
    /// Keys are the effects themselves, so one effect instance is counted once. The value is the
    /// owning buff, which may be null and is then left out of the duration.
    /// </summary>
    protected readonly Dictionary<T, IBuff> passiveEffects = new Dictionary<T, IBuff>();

	/// <summary>
	/// passiveEffectType is taken from this first effect and never changes afterwards.
	/// </summary>
	public AbstractPassiveEffectStack(T mainEffect, IBuff owner) {
		_passiveEffectType = mainEffect.effectType;
		AddPassiveEffect(mainEffect, owner);
	}

	public abstract bool          isReady       { get;                     }
	public abstract Sprite        GetIcon       ();
	public abstract string        ToLocalizedName();
	public abstract string        ToLocalizedDescription();

	public          Log4Unity     logger        { get { return (_logger == null) ? (_logger = Log4Unity.GetLogger(GetType())) : _logger; } }
	public          EPassiveEffectType passiveEffectType { get { return _passiveEffectType; } }
    public          int           stackCount    { get { return passiveEffects.Count; } }
    public          uint          stackDuration { get; private set; }

	public          Action<int>   onStackChanged { get { return _onStackChanged;  } set { _onStackChanged  = value; } }
	public          Action<uint>  onStackDuration { get { return _onStackDuration; } set { _onStackDuration = value; } }

	/// <summary>
	/// These object overloads let callers that hold only the non-generic interface add or remove
	/// effects. An object of another type is logged and dropped.
	/// </summary>
	public void AddPassiveEffect(object passiveEffect, IBuff owner) {
		if(passiveEffect is T) {
			AddPassiveEffect((T)passiveEffect, owner);
		} else {
			logger.Error("AddPassiveEffect: unsupported type " + passiveEffect.GetType() + " of passiveEffect object");
		}
	}

	public void RemovePassiveEffect(object passiveEffect) {
		if(passiveEffect is T) {
			RemovePassiveEffect((T)passiveEffect);
		} else {
			logger.Error("RemovePassiveEffect: unsupported type " + passiveEffect.GetType() + " of passiveEffect object");
		}
	}

    public void AddPassiveEffect(T passiveEffect, IBuff owner) {
        // A duplicate add is ignored with no recalculation or callback, so stackCount and
        // listeners only see real changes.
        if (!passiveEffects.ContainsKey(passiveEffect)) {
            passiveEffects.Add(passiveEffect, owner);
            OnStackChanged();
        }
    }

    public void RemovePassiveEffect(T passiveEffect) {
        if (passiveEffects.ContainsKey(passiveEffect)) {
            passiveEffects.Remove(passiveEffect);
            OnStackChanged();
        }
    }

    private void OnStackChanged() {
        Recalculate();

		if(onStackChanged != null) {
			onStackChanged(passiveEffects.Count);
		}
    }

	/// <summary>
	/// For example, owner buffs with durations 3 and 5 give stackDuration 5, while an empty stack
	/// or one with only null owners gives 0. onStackDuration fires on every call, even when the
	/// value is unchanged.
	/// </summary>
	public virtual void Recalculate() {
		stackDuration = 0;
		foreach(KeyValuePair<T, IBuff> pair in passiveEffects) {
			if(pair.Value != null) {
				uint duration = pair.Value.duration;
				if(duration > stackDuration) {
					stackDuration = duration;
				}
			}
		}
		if(onStackDuration != null) {
			onStackDuration(stackDuration);
		}
	}
}
