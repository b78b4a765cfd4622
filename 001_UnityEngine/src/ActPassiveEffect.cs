/*
 * Common base for passive effects built from a PassiveEffectElement. The constructor copies the
 * element's type, sequence, permissions, targets and random-chance settings. Create picks the
 * concrete subclass by effect type, and Run and Cancel forward to the subclass's OnRun and
 * OnCancel. CanAdd and CanRun hold the conditions for adding and running an effect. CanRun needs
 * the given sequence to match the effect's own, and for random effects it rolls the chance on
 * every call.
 */
using UnityEngine;

public abstract class ActPassiveEffect : IPassiveEffect
{
    #region IPassiveEffect
    public CharacterInfo owner { get; private set; }
    public object initiator { get; private set; }
    public EPassiveEffectType effectType { get; private set; }
    public EPassiveEffectSequence effectSequence { get; private set; }
    public EPassiveEffectPermissions effectPermissionsMask { get; private set; }
    public EPassiveEffectTargets effectTargets { get; private set; }
    public bool effectContinious { get; private set; }

    private bool effectRandom { get; set; }
    private float effectRandomChance { get; set; }

    /// <summary>
    /// The default stack id is the effect type alone, so all effects of one type share a stack id;
    /// ChangeParamActPassiveEffect narrows it by parameter.
    /// </summary>
    public virtual PassiveEffectStackId CreateStackId()
    {
        return new PassiveEffectStackId(effectType);
    }

    public virtual IPassiveEffectStack CreateStack(IBuff owner)
    {
        return new PassiveEffectStack(this, owner);
    }
    #endregion

    public ActPassiveEffect(CharacterInfo owner, object initiator, PassiveEffectElement element)
    {
        this.owner = owner;
        this.initiator = initiator;
        this.effectType = element.effectType;
        this.effectSequence = element.effectSequence;
        this.effectPermissionsMask = element.effectPermissions;
        this.effectTargets = element.effectTargets;
        this.effectRandom = element.effectRandom;
        this.effectRandomChance = element.effectRandomChance;
    }

    /// <summary>
    /// When true, CanAdd and CanRun reject dead targets.
    /// </summary>
    public abstract bool runOnAlive { get; }

    public void Run(CharacterInfo target)
    {
        OnRun(target);
    }

    public void Cancel(CharacterInfo target)
    {
        OnCancel(target);
    }

    public bool CanAdd(CharacterInfo target)
    {
        if (target == null)
        {
            return false;
        }

        // A null target is always refused; death matters only for effects with runOnAlive set.
        if (this.runOnAlive && target.isDead)
        {
            return false;
        }

        return true;
    }

    public bool CanRun(EPassiveEffectSequence effectSequence, CharacterInfo target)
    {
        if (this.owner == null)
        {
            return false;
        }

        // An effect runs only in the sequence phase it was configured for.
        if (this.effectSequence != effectSequence)
        {
            return false;
        }

        if (!CheckPermissions(effectPermissionsMask))
        {
            return false;
        }

        if (this.runOnAlive && target.isDead)
        {
            return false;
        }

        // The roll happens on every call that gets this far, so two calls with the same arguments
        // can give different results.
        if (this.effectRandom)
        {
            if (!Randomx.Random100(this.effectRandomChance))
            {
                return false;
            }
        }

        return true;
    }

    public bool CheckPermissions(EPassiveEffectPermissions permissionsMask)
    {
        return true;
    }

    /// <summary>
    /// Any effect type without a case here returns null, so callers must handle null.
    /// </summary>
    public static ActPassiveEffect Create(CharacterInfo owner, object initiator, PassiveEffectElement element)
    {
        switch (element.effectType)
        {
            case EPassiveEffectType.CHANGE_PARAM: return new ChangeParamActPassiveEffect(owner, initiator, element);
            case EPassiveEffectType.POISON: return new PoisonActPassiveEffect(owner, initiator, element);
            case EPassiveEffectType.FLAME: return new FlameActPassiveEffect(owner, initiator, element);
        }
        return null;
    }

    protected abstract void OnRun(CharacterInfo target);
    protected abstract void OnCancel(CharacterInfo target);
}
