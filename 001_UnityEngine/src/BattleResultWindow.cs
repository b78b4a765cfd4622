/*
 * Shows the post-battle summary. A single window, loaded lazily, receives a location, counters and
 * rewards through ShowWindow. It then builds one stats row for each counter allowed by statsMask
 * and one row for each reward, and clears the rows again on hide. The continue button hides the
 * window and returns to the rogue-like map with the stored location id and level. DestroyWindow
 * resets the static state, so the next access loads a fresh window.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleResultWindow : BaseWindow
{
	private static bool initialized = false;

	private static BattleResultWindow _instance = null;

	private static BattleResultWindow instance
	{
		get
		{
			// The initialized flag limits loading to one attempt. After DestroyWindow clears it,
			// the next access loads again.
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<BattleResultWindow>();
				initialized = true;
			}
			return _instance;
		}
	}

	public static bool IsInitialized => initialized;

	public static bool IsVisible
	{
		get
		{
			if (!initialized)
			{
				return false;
			}
			return _instance.visible;
		}
	}

	private readonly List<BattleResultWindowStatsItem> statsItemList = new List<BattleResultWindowStatsItem>();

	[SerializeField]
	[EnumFlag]
	private EBattleCounterType statsMask;

	[SerializeField]
	private BattleResultWindowStatsItem statsItemTemplate;

	[SerializeField]
	private RectTransform statsLayout;

	[SerializeField]
	private BattleResultWindowRewardItem rewardsItemTemplate;

	[SerializeField]
	private RectTransform rewardsLayout;

	private Dictionary<EBattleCounterType, int> counters;

	private List<ItemInfo> rewards;

	private readonly List<BattleResultWindowRewardItem> rewardItemList = new List<BattleResultWindowRewardItem>();

	private int locationId = -1;

	private int locationLevel = 1;

	protected override void OnAwake()
	{
		base.OnAwake();
		// Templates are kept inactive so they never show themselves, and OnShow activates each
		// clone explicitly.
		if (statsItemTemplate != null)
		{
			statsItemTemplate.gameObject.SetActive(false);
		}
		if (rewardsItemTemplate != null)
		{
			rewardsItemTemplate.gameObject.SetActive(false);
		}
	}

	public static void ShowWindow(int locationId, int locationLevel, Dictionary<EBattleCounterType, int> counters, List<ItemInfo> rewards)
	{
		instance.locationId = locationId;
		instance.locationLevel = locationLevel;
		// OnShow builds its rows from these fields, so they are set before the window is shown.
		instance.counters = counters;
		instance.rewards = rewards;
		instance.ShowNow();
	}

	public static void HideWindow()
	{
		instance.HideNow();
	}

	public static void DestroyWindow()
	{
		if (initialized)
		{
			initialized = false;
			instance.DestroyNow();
			_instance = null;
		}
	}

	protected override void OnShow()
	{
		UIUtils.Clear(statsItemList);
		UIUtils.Clear(rewardItemList);
		foreach (KeyValuePair<EBattleCounterType, int> counter in counters)
		{
			// This is a flags test. With statsMask holding bits 1 and 4, a counter keyed 4 gets a
			// row and one keyed 2 does not.
			if ((statsMask & counter.Key) != 0 && statsItemTemplate != null)
			{
				BattleResultWindowStatsItem battleResultWindowStatsItem = Object.Instantiate(statsItemTemplate);
				battleResultWindowStatsItem.gameObject.SetActive(true);
				battleResultWindowStatsItem.SetupScript(statsLayout);
				battleResultWindowStatsItem.SetupItem(counter.Key, counter.Value);
				statsItemList.Add(battleResultWindowStatsItem);
			}
		}
		if (rewards == null)
		{
			// Missing rewards skip only the reward rows, and the stats rows already built stay.
			return;
		}
		for (int i = 0; i < rewards.Count; i++)
		{
			if (rewardsItemTemplate != null)
			{
				BattleResultWindowRewardItem battleResultWindowRewardItem = Object.Instantiate(rewardsItemTemplate);
				battleResultWindowRewardItem.gameObject.SetActive(true);
				battleResultWindowRewardItem.SetupScript(rewardsLayout);
				battleResultWindowRewardItem.SetupItem(rewards[i]);
				rewardItemList.Add(battleResultWindowRewardItem);
			}
		}
	}

	protected override void OnHide()
	{
		UIUtils.Clear(statsItemList);
		UIUtils.Clear(rewardItemList);
	}

	public void OnPressContinueButton()
	{
		HideWindow();
		BattleController.ReturnToRogueLikeMap(locationId, locationLevel, null);
	}
}
