/*
 * Owns the active buffs of one character and keeps passiveEffectStacks and the onBuffChanged
 * listeners in step with them, where true means added and false means removed. Each removal path
 * updates the stacks, notifies, and then deactivates the buff. Buffs are collected in a scratch
 * list while the loop runs and are taken out of the list afterwards, so the indexed loop never
 * sees the list shrink. OnNewTurn ticks every buff and drops the ones that expire.
 */
using System;
using System.Collections.Generic;

public class ActBuffManager
{
	/// <summary>
	/// The scratch list is static, so every manager shares it, and each pass clears it before use.
	/// </summary>
	private static readonly List<ActBuff> toRemoveList = new List<ActBuff>();

	private CharacterInfo character;
	private readonly List<ActBuff> buffs = new List<ActBuff>();

	public PassiveEffectStacks passiveEffectStacks = new PassiveEffectStacks();

	public Action<ActBuff, bool> onBuffChanged;

	public ActBuffManager(CharacterInfo character)
	{
		this.character = character;
	}

	public int BuffsCount => buffs.Count;
	
	public ActBuff GetBuff(int index)
	{
		if (index > -1 && index < buffs.Count)
		{
			return buffs[index];
		}
		return null; 
	}

	public bool Activate(ActBuff buff)
	{
		// A null buff or one that is already active is rejected with false. Otherwise the buff is
		// activated before it joins the list and the stacks.
		if (buff == null || buff.isActivated)
		{
			return false;
		}

		buff.Activate();
        
        buffs.Add(buff);

        if (onBuffChanged != null)
        {
	        onBuffChanged(buff, true);
        }
        
        passiveEffectStacks.Add(buff);

        return true;
	}

    public void RemoveWithEffect(EPassiveEffectType passiveEffectType, bool removeFromSave)
    {
	    toRemoveList.Clear();
	    for (int i = 0; i < buffs.Count; i++)
	    {
            var buff = buffs[i];
            if (!buff.HasPassiveEffect(passiveEffectType))
            {
	            continue;
            }

            passiveEffectStacks.Remove(buff);

            if (onBuffChanged != null)
            {
	            onBuffChanged(buff, false);
            }

            buff.Deactivate(removeFromSave);
            toRemoveList.Add(buff);
		}
	    buffs.RemoveList(toRemoveList);
    }
    
    public void RemoveAll(bool removeFromSave)
    {
    	toRemoveList.Clear();
        for (int i = 0; i < buffs.Count; i++)
        {
	        var buff = buffs[i];

	        passiveEffectStacks.Remove(buff);

	        if (onBuffChanged != null)
	        {
		        onBuffChanged(buff, false);
	        }

	        buff.Deactivate(removeFromSave);
        }
        buffs.Clear();
        
        // The stacks are rebuilt once after all the individual removals.
        passiveEffectStacks.Recalculate();
    }

	public void OnNewTurn()
	{
		toRemoveList.Clear();
		for (int i = 0; i < buffs.Count; i++)
		{
			var buff = buffs[i];
			buff.OnEndTurn();
			
			if (!buff.isExpired)
			{
				continue;
			}
			
			passiveEffectStacks.Remove(buff);

			if (onBuffChanged != null)
			{
				onBuffChanged(buff, false);
			}

			// Expired buffs are always removed from the saved location data as well.
			buff.Deactivate(true);
			toRemoveList.Add(buff);
		}
		buffs.RemoveList(toRemoveList);
		
		passiveEffectStacks.Recalculate();
	}

	public void OnCharacterDead()
	{
		// Death removes every buff together with its saved record.
		RemoveAll(true);
	}
}
