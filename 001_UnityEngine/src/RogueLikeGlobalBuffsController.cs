using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary> The global buffs active on the location (from the location itself and the run) and their effect on the sinmeter. </summary>
public class RogueLikeGlobalBuffsController : MonoBehaviour
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<RogueLikeGlobalBuffsController>();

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
		logger.Debug("AddGlobalBuffs: " + GlobalBuff.ToLocalizedDescription(buff).Replace(System.Environment.NewLine, "; "));
		if (onGlobalBuffAdded != null)
		{
			onGlobalBuffAdded(buff);
		}
	}

	public void RemoveGlobalBuff(GlobalBuff buff)
	{
		if (buff == null || !Buffs.Remove(buff))
		{
			return;
		}
		logger.Debug("RemoveGlobalBuff: " + GlobalBuff.ToLocalizedDescription(buff).Replace(System.Environment.NewLine, "; "));
		if (onGlobalBuffRemoved != null)
		{
			onGlobalBuffRemoved(buff);
		}
	}

	#region Sinmeter rate

	private RogueLikeLocationInfo location;
	private GlobalBuff sinmeterRateBuff;

	public SinmeterRateEntity SinmeterRate { get; private set; }

	/// <summary> Keeps the buffs of the rate the location's sinmeter stands in among the global buffs, from now on. </summary>
	public void WatchSinmeter(RogueLikeLocationInfo location)
	{
		this.location = location;
		OnSinmeterChanged(location.sinmeter);
		location.onSinmeterChanged += OnSinmeterChanged;
	}

	private void OnSinmeterChanged(int sinmeter)
	{
		SinmeterRateEntity rate = GameDictionaries.GetSinmeterRateByValue(sinmeter);
		if (rate == SinmeterRate)
		{
			return;
		}
		SinmeterRate = rate;
		logger.Debug("OnSinmeterChanged: sinmeter=" + sinmeter + ", rate " + (rate != null ? rate.GameDesignName : "none"));
		RemoveGlobalBuff(sinmeterRateBuff);
		sinmeterRateBuff = null;
		if (rate != null && rate.Buffs != null && rate.Buffs.Length > 0)
		{
			sinmeterRateBuff = GlobalBuff.Create(rate, true, Resources.Load<Sprite>(rate.IconName), string.Empty, rate.GameDesignName, rate.Buffs);
			AddGlobalBuffs(sinmeterRateBuff);
		}
	}

	private void OnDestroy()
	{
		if (location != null)
		{
			location.onSinmeterChanged -= OnSinmeterChanged;
		}
	}

	#endregion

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
