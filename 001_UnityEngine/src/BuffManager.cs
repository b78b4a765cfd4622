/*
 * Keeps the activated buffs of one character, reports each addition and removal through
 * onBuffChanged, and mirrors them in passiveEffectStacks. Buffs enter only through Activate. They
 * leave in one of three ways: when a condition matches, when OnNextMember counts their duration
 * down to zero, or all at once on death. Every removal path takes the buff out of the stacks,
 * notifies, and then deactivates it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class BuffManager
{
    /// <summary>
    /// This list is shared by every instance and cleared at the start of each removal pass. Matches
    /// are collected here and removed after the loop, so the list being iterated is not changed
    /// mid-loop.
    /// </summary>
    private static readonly List<Buff> toRemoveList = new List<Buff>();

    private Character character;


    /// <summary>
    /// Called with true after a buff is activated and listed, and with false before a buff is
    /// deactivated.
    /// </summary>
    public Action<Buff, bool> onBuffChanged;


    private readonly List<Buff> buffs = new List<Buff>();

    public PassiveEffectStacks passiveEffectStacks = new PassiveEffectStacks();


    public BuffManager(Character character)
    {
        this.character = character;
    }

    
    public int BuffsCount
    {
        get { return buffs.Count; }
    }


    public Buff GetBuff(int index)
    {
        if (index > -1 && index < buffs.Count)
        {
            return buffs[index];
        }
        return null;
    }

    public IEnumerator Activate(Buff buff)
    {
        // Null and already activated buffs are ignored.
        if (buff != null &&
            !buff.isActivated)
        {
            // The buff is listed only after its activation coroutine has added all of its effects.
            yield return buff.Activate();
            buffs.Add(buff);
            if (onBuffChanged != null)
            {
                onBuffChanged(buff, true);
            }
            passiveEffectStacks.Add(buff);
        }
    }

    public void RemoveWithEffect(EPassiveEffectType passiveEffectType)
    {
        RemoveWith(buff => { return buff.HasPassiveEffect(passiveEffectType); });
    }

    public void RemoveWithBuffInfo(BuffInfo buffInfo)
    {
        if (buffInfo == null)
        {
            return;
        }
        RemoveWith(buff =>
        {
            // Matches by reference, so only buffs sharing this exact BuffInfo instance are
            // removed.
            return buff.buffInfo == buffInfo;
        });
    }

    private void RemoveWith(Func<Buff, bool> condition)
    {
        if (condition == null)
        {
            return;
        }
        toRemoveList.Clear();
        for (int i = 0; i < buffs.Count; i++)
        {
            Buff buff = buffs[i];
            if (condition(buff))
            {
                passiveEffectStacks.Remove(buff);
                if (onBuffChanged != null)
                {
                    onBuffChanged(buff, false);
                }
                buff.Deactivate();
                toRemoveList.Add(buff);
            }
        }
        buffs.RemoveList(toRemoveList);
    }
    
    public void OnNextMember()
    {
        toRemoveList.Clear();
        for (int i = 0; i < buffs.Count; i++)
        {
            Buff buff = buffs[i];
            // OnEndTurn decrements the duration: a buff at 1 reaches 0 and is removed on this
            // call, while one at uint.MaxValue never expires.
            buff.OnEndTurn();
            if (buff.isExpired)
            {
                passiveEffectStacks.Remove(buff);
                if (onBuffChanged != null)
                {
                    onBuffChanged(buff, false);
                }
                buff.Deactivate();
                toRemoveList.Add(buff);
            }
        }
        buffs.RemoveList(toRemoveList);
        passiveEffectStacks.Recalculate();
    }

    public void OnCharacterDead()
    {
        toRemoveList.Clear();
        for (int i = 0; i < buffs.Count; i++)
        {
            Buff buff = buffs[i];
            passiveEffectStacks.Remove(buff);
            if (onBuffChanged != null)
            {
                onBuffChanged(buff, false);
            }
            buff.Deactivate();
        }
        buffs.Clear();
        passiveEffectStacks.Recalculate();
    }
}
