using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary> Phrases the party says in a global state: a random one of the state's locale keys ("Banters/RogueLike/..."),
/// shown by the HUD windows between onBanterAdded and onBanterRemoved. </summary>
public class GlobalBanterController : MonoBehaviour
{
	private const float BANTER_DURATION = 4f;

	private static readonly Dictionary<EGlobalStateType, string> PREFIXES = new Dictionary<EGlobalStateType, string>()
	{
		{ EGlobalStateType.ROGUE_LIKE_LOCATION, "Banters/RogueLike/" }
	};

	private static GlobalBanterController instance = null;

	public static Action<BanterInfo> onBanterAdded = null;
	public static Action<BanterInfo> onBanterRemoved = null;

	private readonly Dictionary<EGlobalStateType, List<string>> phrases = new Dictionary<EGlobalStateType, List<string>>();
	private readonly List<BanterInfo> shown = new List<BanterInfo>();
	private readonly List<float> hideTimes = new List<float>();

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static void Load()
	{
		if (instance == null)
		{
			return;
		}
		instance.phrases.Clear();
		foreach (KeyValuePair<EGlobalStateType, string> prefix in PREFIXES)
		{
			List<string> keys = new List<string>();
			LocaleResources.GetKeysByPrefix(prefix.Value, keys);
			instance.phrases[prefix.Key] = keys;
		}
	}

	/// <summary> Says a random phrase of the state at the position, unless a phrase is being said. </summary>
	public static bool ShowBanter(EGlobalStateType state, IBanterPosition position)
	{
		List<string> keys;
		if (instance == null || position == null || instance.shown.Count > 0 || !instance.phrases.TryGetValue(state, out keys) || keys.Count == 0)
		{
			return false;
		}
		BanterInfo info = new BanterInfo(keys.ToArray().Random(), position);
		instance.shown.Add(info);
		instance.hideTimes.Add(Time.time + BANTER_DURATION);
		if (onBanterAdded != null)
		{
			onBanterAdded(info);
		}
		return true;
	}

	private void Update()
	{
		for (int i = shown.Count - 1; i >= 0; i--)
		{
			if (Time.time >= hideTimes[i] || !shown[i].position.valid)
			{
				BanterInfo info = shown[i];
				shown.RemoveAt(i);
				hideTimes.RemoveAt(i);
				if (onBanterRemoved != null)
				{
					onBanterRemoved(info);
				}
			}
		}
	}
}
