/*
 * Applies one BuffInfo to one character. Activate builds a passive effect for each element and
 * hands it to the target, keeping only the effects the target accepts, and records the buff info
 * in the current location. Deactivate takes them back off the target, and with removeFromSave it
 * also drops that record. OnEndTurn counts the stored duration down, and the buff reads as expired
 * at zero. HasPassiveEffect only answers true after Activate.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActBuff : IBuff<ActPassiveEffect>, IBuff
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<ActBuff>();
    
    private readonly List<ActPassiveEffect> passiveEffects = new List<ActPassiveEffect>();

    public BuffInfo buffInfo { get; private set; }
    public CharacterInfo target { get; private set; }

    public bool isActivated { get; private set; }

    /// <summary>
    /// Duration is read live from buffInfo, so a null buffInfo gives 0 and the buff counts as
    /// expired.
    /// </summary>
    public uint duration => buffInfo != null ? buffInfo.duration : 0;
    public bool isExpired => duration == 0;
    public int passiveEffectsCount => passiveEffects.Count;

    public ActBuff(CharacterInfo target, BuffInfo buffInfo)
    {
        this.target = target;
        this.buffInfo = buffInfo;
    }

    public ActPassiveEffect GetPassiveEffect(int index)
    {
        if (index > -1 && index < passiveEffects.Count)
        {
            return passiveEffects[index];
        }
        return null;
    }
    
    /// <summary>
    /// The effect list is filled only by Activate, so this returns false beforehand even when
    /// buffInfo holds a matching element.
    /// </summary>
    public bool HasPassiveEffect(EPassiveEffectType type)
    {
        if (isActivated)
        {
            for (int i = 0; i < passiveEffects.Count; i++)
            {
                if (passiveEffects[i].effectType == type)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void Activate()
    {
        // A second Activate call returns at once, so the effects are not created or added twice.
        if (isActivated)
        {
            return;
        }
        
        for (int i = 0; i < buffInfo.elements.Count; i++)
        {
            var element = buffInfo.elements[i];
            var passiveEffect = ActPassiveEffect.Create(target, this, element);
            // An element that yields no effect is logged and skipped, and the remaining elements
            // are still applied.
            if (passiveEffect == null)
            {
                logger.Error(target.debugName + " passiveEffect is null for id=" + element.effectType);
                continue;
            }
            
            var added = target.AddPassiveEffect(passiveEffect);
            // An effect the target refuses is not kept, so Deactivate later loops only over the
            // effects that were accepted.
            if (!added)
            {
                continue;
            }

            passiveEffects.Add(passiveEffect);
            GamerController.gamer.GetCurrentLocation().AddBuffInfo(target.baseId, buffInfo);
        }
        isActivated = true;
    }

    public void Deactivate(bool removeFromSave)
    {
        if (!isActivated)
        {
            return;
        }
        
        for (int i = 0; i < passiveEffects.Count; i++)
        {
            // Removal is keyed by this buff and not by the effect, and it is called once for each
            // stored effect.
            target.RemovePassiveEffect(this);
        }
        passiveEffects.Clear();

        if (removeFromSave)
        {
            GamerController.gamer.GetCurrentLocation().RemoveBuffInfo(target.baseId, buffInfo);
        }
    }
    
    public void OnEndTurn()
    {
        // Called once per turn: a duration of 2 makes isExpired true after the second call.
        buffInfo.duration--;
    }
}
