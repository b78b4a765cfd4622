/*
 * Builds the reward item list for one battle from a BattleInfo. Setup clears the shared
 * RewardsInfo, adds battle items, then adds quest items. Battle items are either the location's
 * currency and weighted random items, the override items, or both. Quest items go through the
 * QUEST_ITEMS quest handler, and GetRewards exposes the result. The two Fill methods are public
 * and static and take the target RewardsInfo explicitly, so they can be used without an instance.
 */
using System.Collections.Generic;

public class BattleRewardsController : UnityEngine.MonoBehaviour
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<BattleRewardsController>();
	/// <summary>
	/// Reused across battles; Setup clears it first, so GetRewards reflects only the latest Setup
	/// call.
	/// </summary>
	private readonly RewardsInfo rewards = new RewardsInfo();

	public void Setup(BattleInfo battleInfo)
	{
		rewards.Clear();
		CreateBattleItems(rewards, battleInfo);
		CreateQuestItems(rewards, battleInfo);
	}

	private static void CreateBattleItems(RewardsInfo rewards, BattleInfo battleInfo)
	{
		OverrideRewardsInfo overrideRewardInfo = battleInfo.overrideRewardInfo;
		if (overrideRewardInfo != null)
		{
			// With overrideItems set, the override list replaces the location rewards entirely;
			// otherwise the location rewards are added first and the override items are added on
			// top.
			if (overrideRewardInfo.overrideItems)
			{
				FillRewardsByOverrideRewards(rewards, overrideRewardInfo);
				return;
			}
			FillRewardsByLocationId(rewards, battleInfo, battleInfo.locationId);
			FillRewardsByOverrideRewards(rewards, overrideRewardInfo);
		}
		else
		{
			FillRewardsByLocationId(rewards, battleInfo, battleInfo.locationId);
		}
	}

	private static void CreateQuestItems(RewardsInfo rewards, BattleInfo battleInfo)
	{
		if (rewards == null)
		{
			logger.Error("CreateQuestItems: rewards is null");
			return;
		}
		if (battleInfo == null)
		{
			logger.Error("CreateQuestItems: battleInfo is null");
			return;
		}
		if (battleInfo.questInfos == null)
		{
			logger.Info("CreateQuestItems: questInfos is null, skip this operation");
			return;
		}
		IRogueLikeQuestHandler handler = QuestHandlers.GetHandler(ELocationQuestType.QUEST_ITEMS);
		if (handler == null)
		{
			logger.Error("CreateQuestItems: handler is null for type " + ELocationQuestType.QUEST_ITEMS);
			return;
		}
		// Guards the later "as" cast, so questItemsQuestHandler is never null inside the loop.
		if (!(handler is QuestItemsQuestHandler))
		{
			logger.Error("CreateQuestItems: handler not null, but have strage type " + handler.GetType() + " instead " + TypeOf<QuestItemsQuestHandler>.Name);
			return;
		}
		QuestItemsQuestHandler questItemsQuestHandler = handler as QuestItemsQuestHandler;
		for (int i = 0; i < battleInfo.questInfos.Count; i++)
		{
			AbstractQuestInfo abstractQuestInfo = battleInfo.questInfos[i];
			QuestStateInfo currentState = abstractQuestInfo.GetCurrentState();
			QuestId questId = new QuestId(abstractQuestInfo.questType, abstractQuestInfo.questId);
			// A quest with no current state contributes nothing.
			if (currentState == null)
			{
				continue;
			}
			// Only states of type QUEST_ITEMS are processed; every other state type moves on to
			// the next quest.
			switch (currentState.stateType)
			{
			default:
				continue;
			case ELocationQuestType.QUEST_ITEMS:
				// The same rewards object is passed in, along with the right team, the battle's
				// location and the BATTLE tile type.
				questItemsQuestHandler.Process(battleInfo.locationId, questId, abstractQuestInfo.GetCurrentState().stateIdx, battleInfo.teamRight, ERogueLikeTileType.BATTLE, rewards);
				break;
			}
		}
	}

	public static void FillRewardsByLocationId(RewardsInfo rewards, BattleInfo battleInfo, int locationId)
	{
		if (rewards == null)
		{
			logger.Error("FillRewardsByLocationId: rewards is null");
			return;
		}
		if (battleInfo == null)
		{
			logger.Error("FillRewardsByLocationId: battleInfo is null");
			return;
		}
		float currencyMultiplier = battleInfo.GetGlobalBuffMultiplier(EGlobalBuffModifierType.CURRENCY_IN_BATTLE_MULTIPLIER);
		float resourcesMultiplier = battleInfo.GetGlobalBuffMultiplier(EGlobalBuffModifierType.RESOURCES_IN_BATTLE_MULTIPLIER);
		logger.Info("CreateBattleItems: " + EGlobalBuffModifierType.CURRENCY_IN_BATTLE_MULTIPLIER + "=" + currencyMultiplier + ", " + EGlobalBuffModifierType.RESOURCES_IN_BATTLE_MULTIPLIER + "=" + resourcesMultiplier);
		LocationEntity locationEntity = GameDictionaries.GetEntityById<int, LocationEntity>(locationId);
		if (locationEntity == null)
		{
			logger.Error("CreateBattleItems: can't create rewards, " + TypeOf<LocationEntity>.Name + " is null with id=" + locationId);
			return;
		}
		// The roll is scaled by the currency buff and truncated to uint; e.g. a roll of 10 with
		// multiplier 1.5 gives 15, and a roll of 7 gives 10 (10.5 truncated).
		uint currencyAmount = (uint)((float)Randomx.Range(locationEntity.CommonRewardsCurrencyMin, locationEntity.CommonRewardsCurrencyMax + 1u) * currencyMultiplier);
		rewards.AddReward(BuiltinSettingsController.GameplayCurrencySoulItemId, currencyAmount);
		uint minItemsCount;
		RewardWeightElement[] items;
		// A location without reward settings keeps only the currency reward added above.
		if (!GameDictionaries.GetLocationSettingsRewards(locationEntity.Id, out minItemsCount, out items))
		{
			return;
		}
		RandomList<RandomRewardWeightElement> randomList = new RandomList<RandomRewardWeightElement>();
		for (int i = 0; i < items.Length; i++)
		{
			RewardWeightElement rewardWeightElement = items[i];
			randomList.Add(new RandomRewardWeightElement(rewardWeightElement, rewardWeightElement.Weight));
		}
		// The draw count is minItemsCount scaled by the resources buff and floored, e.g. 3 with
		// multiplier 1.5 gives 4 draws, and a multiplier of 0 gives none; each draw picks one
		// element by weight.
		for (int itemsCount = UnityEngine.Mathf.FloorToInt((float)minItemsCount * resourcesMultiplier), j = 0; j < itemsCount; j++)
		{
			RandomRewardWeightElement random = randomList.GetRandom();
			// Draws that return no element are skipped, so fewer than itemsCount rewards may be
			// added.
			if (random.Element != null)
			{
				RewardWeightElement element = random.Element;
				rewards.AddReward(element.ItemId, element.Amount);
			}
		}
	}

	public static void FillRewardsByOverrideRewards(RewardsInfo rewards, OverrideRewardsInfo overrideRewards)
	{
		if (rewards == null)
		{
			logger.Error("FillRewardsByOverrideRewards: rewards is null");
		}
		else if (overrideRewards == null)
		{
			logger.Error("FillRewardsByOverrideRewards: overrideRewards is null");
		}
		else
		{
			rewards.AddReward(overrideRewards.items);
		}
	}

	/// <summary>
	/// Returns the items held by the shared rewards object, as built by the last Setup.
	/// </summary>
	public List<ItemInfo> GetRewards()
	{
		return rewards.items;
	}
}
