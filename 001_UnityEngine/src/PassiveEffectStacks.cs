/*
 * Keeps passive effect stacks, one per stack id, and notifies listeners as buffs come and go. Add
 * walks a buff's effects and either creates a stack for each new id or adds to the existing one.
 * Remove takes effects back out and drops a stack once it is empty. A dictionary gives lookup by
 * id while a list keeps the stacks in the order they were added for index access, and both must
 * change together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PassiveEffectStacks {
    private Dictionary<PassiveEffectStackId, IPassiveEffectStack> passiveEffectStacksDict = new Dictionary<PassiveEffectStackId, IPassiveEffectStack>();
    /// <summary>
    /// Holds the same stacks as the dictionary in the order they were added. Count and
    /// GetPassiveEffectStack read from it.
    /// </summary>
    private List<IPassiveEffectStack> passiveEffectStacksList = new List<IPassiveEffectStack>();

    public Action<IPassiveEffectStack> onAdded;
    public Action<IPassiveEffectStack> onChanged;
    public Action<IPassiveEffectStack> onRemoved;
    
    public int Count                                               { get { return passiveEffectStacksList.Count; } }

    /// <summary>
    /// An index out of range returns null instead of throwing.
    /// </summary>
    public IPassiveEffectStack GetPassiveEffectStack(int index) {
        if(index > -1 && index < passiveEffectStacksList.Count) {
            return passiveEffectStacksList[index];
        }
        return null;
    }

    public void Add<T>(IBuff<T> buff) where T : IPassiveEffect {
        for(int index = 0; index < buff.passiveEffectsCount; ++index) {
            T passiveEffect = buff.GetPassiveEffect(index);
            PassiveEffectStackId stackId = passiveEffect.CreateStackId();
            if(!passiveEffectStacksDict.ContainsKey(stackId)) {
                // The new stack is built from this effect, and the buff becomes its first owner.
                IPassiveEffectStack passiveEffectStack = passiveEffect.CreateStack(buff);
                // A stack that is not ready, for example one with no icon, is dropped and never
                // listed. The next effect with the same id then tries to create a stack again.
                if(passiveEffectStack.isReady) {
                    passiveEffectStacksDict.Add(stackId, passiveEffectStack);
                    passiveEffectStacksList.Add(passiveEffectStack);

                    if(onAdded != null) {
                        onAdded(passiveEffectStack);
                    }
                }
            } else {
                IPassiveEffectStack passiveEffectStack = passiveEffectStacksDict[stackId];
                // onChanged fires here even when the stack ignored the effect as a duplicate.
                passiveEffectStack.AddPassiveEffect(passiveEffect, buff);

                if(onChanged != null) {
                    onChanged(passiveEffectStack);
                }
            }
        }
    }

    public void Remove<T>(IBuff<T> buff) where T : IPassiveEffect {
        for(int index = 0; index < buff.passiveEffectsCount; ++index) {
            T passiveEffect = buff.GetPassiveEffect(index);
            PassiveEffectStackId stackId = passiveEffect.CreateStackId();
            if(passiveEffectStacksDict.ContainsKey(stackId)) {
                IPassiveEffectStack passiveEffectStack = passiveEffectStacksDict[stackId];
                passiveEffectStack.RemovePassiveEffect(passiveEffect);
                // A stack that still holds effects from other buffs stays and fires onChanged. At
                // zero it leaves both collections and onRemoved fires. An effect whose id has no
                // stack, such as one that was skipped as not ready, is ignored.
                if(passiveEffectStack.stackCount != 0) {
                    if(onChanged != null) {
                        onChanged(passiveEffectStack);
                    }
                } else {
                    passiveEffectStacksDict.Remove(stackId);
                    passiveEffectStacksList.Remove(passiveEffectStack);

                    if(onRemoved != null) {
                        onRemoved(passiveEffectStack);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recomputes each stack's duration and subclass totals from its current effects, and each
    /// stack fires its own callbacks.
    /// </summary>
    public void Recalculate() {
        for(int index = 0; index < passiveEffectStacksList.Count; ++index) {
            passiveEffectStacksList[index].Recalculate();
        }
    }
}
