using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary> The global buffs active on the location (from the location itself and the run) and their effect on the sinmeter. </summary>
public class RogueLikeGlobalBuffsController : MonoBehaviour
{
	public Action<GlobalBuff> onGlobalBuffAdded;
	public Action<GlobalBuff> onGlobalBuffRemoved;

	public List<GlobalBuff> Buffs { get; private set; } = new List<GlobalBuff>();

	public void AddGlobalBuffs(GlobalBuff buff)
	{
		if (buff == null)
		{
			return;
		}
		Buffs.Add(buff);
		if (onGlobalBuffAdded != null)
		{
			onGlobalBuffAdded(buff);
		}
	}

	public void GetModifiers(List<IGlobalBuffModifier> result)
	{
		for (int i = 0; i < Buffs.Count; i++)
		{
			result.AddRange(Buffs[i].modifiers);
		}
	}

	/// <summary> Sums the sinmeter change the modifiers of type T give (through func) and applies it to the current location. </summary>
	public ELoadInfoMask Process<T>(Func<T, int> func) where T : class, IGlobalBuffModifier
	{
		List<IGlobalBuffModifier> modifiers = new List<IGlobalBuffModifier>();
		GetModifiers(modifiers);
		int delta = 0;
		for (int i = 0; i < modifiers.Count; i++)
		{
			T modifier = modifiers[i] as T;
			if (modifier != null)
			{
				delta += func(modifier);
			}
		}
		ELoadInfoMask saveMask = 0;
		RogueLikeLocationInfo location = GamerController.gamer.GetCurrentLocation();
		if (delta != 0 && location != null)
		{
			location.ChangeSinmeter(delta, out saveMask);
		}
		return saveMask;
	}
}
