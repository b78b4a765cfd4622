/*
 * Handles quest states that require holding set amounts of items in the backpack or cargo. Process
 * is an extra entry point. After the same integrity check, it reacts to encounters on the tile
 * type the quest names, once enough rounds or tiles have passed, and adds item rewards for what is
 * still missing by counting matching monsters or races among the enemies. Progress and completion
 * read the live inventory rather than the state. Completing removes the required items before the
 * base marks the state complete and saves, with collections data included in the save mask.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestItemsQuestHandler : AbstractRogueLikeQuestHandler
{
    public QuestItemsQuestHandler() : base(ELocationQuestType.QUEST_ITEMS, ELoadInfoMask.GAMER_INFO | ELoadInfoMask.ROGUE_INFO | ELoadInfoMask.COLLECTIONS_INFO)
    {
    }

    protected override void OnNotify(QuestStateInfo stateInfo, QuestElement element)
    {
    }

    protected override void OnGetProgress(QuestStateInfo stateInfo, QuestElement element, ref List<object> result)
    {
        for (int i = 0; i < element.questItems_items.Length; ++i)
        {
            var target = element.questItems_items[i];
            if (stateInfo.isCompleted)
            {
                var str = target.Amount + "/" + target.Amount;
                result.Add(str);
            }
            else
            {
                // Counts only items in the backpack and cargo; a missing item counts as 0, giving
                // for example "0/3".
                var itemInfo = GamerController.gamer.inventoryInfo.GetItemById(target.ItemId, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO);
                uint totalAmount = itemInfo != null ? itemInfo.amount : 0;

                var str = totalAmount + "/" + target.Amount;
                result.Add(str);
            }
        }
    }

    /// <summary>
    /// Rewards are appended to result; nothing is added if the integrity check fails.
    /// </summary>
    public void Process(int locationId, QuestId questId, int questStateIdx, TeamInfo enemies, ERogueLikeTileType tileType, RewardsInfo result)
    {
        QuestStateInfo stateInfo;
        QuestElement element;
        if (!CheckIntegrity(locationId, questId, questStateIdx, out stateInfo, out element)) { return; }
        OnProcess(stateInfo, element, enemies, tileType, result);
    }

    public void OnProcess(QuestStateInfo stateInfo, QuestElement element, TeamInfo enemies, ERogueLikeTileType tileType, RewardsInfo result)
    {
        // Only encounters on the tile type the quest names can yield its items.
        if (element.questItems_from != tileType)
        {
            return;
        }
        // Example: with fromAfterCount 3 on a BATTLE tile, items start to drop once the state's
        // total round counter reaches 3.
        bool passed = CheckPassed(stateInfo, element.questItems_from, element.questItems_fromAfterCount);
        if (!passed)
        {
            return;
        }

        for (int i = 0; i < element.questItems_items.Length; ++i)
        {
            var target = element.questItems_items[i];
            var itemInfo = GamerController.gamer.inventoryInfo.GetItemById(target.ItemId, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO);
            uint totalAmount = itemInfo != null ? itemInfo.amount : 0;
            uint amount = 0;
            // Items already held in full give nothing more.
            if (totalAmount >= target.Amount)
            {
                amount = 0;
            }
            else
            {
                // Cannot go below zero, because this branch runs only when totalAmount is under
                // target.Amount.
                uint amountToCollect = target.Amount - totalAmount;
                SourceElement source = target.Source;
                // Source types other than these three leave amount at 0, so nothing drops.
                switch (source.SourceType)
                {
                    case ESourceType.NONE:
                        // With no source, each qualifying encounter drops one item.
                        amount = 1;
                        break;
                    case ESourceType.MONSTER:
                        // One item per enemy whose base id is listed; two listed monsters among
                        // four enemies give 2.
                        if (enemies != null)
                        {
                            for (int j = 0; j < enemies.memberIds.Count; ++j)
                            {
                                var memberId = enemies.memberIds[j];
                                var baseId = memberId.info.baseId;
                                if (source.SourceIds.Contains(baseId))
                                {
                                    amount++;
                                }
                            }
                        }
                        break;
                    case ESourceType.RACE:
                        if (enemies != null)
                        {
                            for (int j = 0; j < enemies.memberIds.Count; ++j)
                            {
                                var memberId = enemies.memberIds[j];
                                var baseId = memberId.info.baseId;
                                // The race is read from the level-1 dictionary entry for the base
                                // id; enemies without such an entry are skipped.
                                var monster = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(baseId, 1);
                                if (monster == null)
                                {
                                    continue;
                                }
                                if (source.SourceIds.Contains(monster.RaceId))
                                {
                                    amount++;
                                }
                            }
                        }
                        break;
                }
                // Caps the drop at what is still missing: needing 5, holding 4 and earning 2 gives
                // 1.
                amount = Mathx.Min(amount, amountToCollect);
            }

            if (amount > 0)
            {
                var itemToReward = new ItemInfo(target.ItemId, amount);
                result.AddReward(itemToReward);
            }
        }
    }

    protected override bool OnIsComplete(QuestStateInfo stateInfo, QuestElement element)
    {
        for (int i = 0; i < element.questItems_items.Length; ++i)
        {
            var target = element.questItems_items[i];
            // Any target whose query is not ready makes the quest incomplete; an empty item list
            // counts as complete.
            var q = GamerController.gamer.inventoryInfo.QueryFindRequiredInventoryItem(target.ItemId, target.Amount, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO);
            if (!q.isReady)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Items are removed before base.OnComplete, so the save it triggers holds the reduced
    /// inventory.
    /// </summary>
    protected override void OnComplete(QuestStateInfo stateInfo, QuestElement element)
    {
        for (int i = 0; i < element.questItems_items.Length; ++i)
        {
            var target = element.questItems_items[i];
            var q = GamerController.gamer.inventoryInfo.QueryFindRequiredInventoryItem(target.ItemId, target.Amount, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO);

            // Quest items are removed through the query's slot query and other items through the
            // whole query.
            if (GameDictionaries.isQuestItem(target.ItemId))
            {
                GamerController.gamer.inventoryInfo.RemoveItem(q.slotsQuery);
            }
            else
            {
                GamerController.gamer.inventoryInfo.RemoveItem(q);
            }
        }

        base.OnComplete(stateInfo, element);
    }

    /// <summary>
    /// Compares the state counter that fits the tile type with the threshold: total rounds for
    /// battle and boss tiles, total roguelike tiles for altars.
    /// </summary>
    private static bool CheckPassed(QuestStateInfo stateInfo, ERogueLikeTileType from, int target)
    {
        switch (from)
        {
            case ERogueLikeTileType.BATTLE:
            case ERogueLikeTileType.BOSS:
                var roundsTotalCount = stateInfo.GetCounter(ERogueLikeCounterType.ROUNDS_TOTAL_COUNT);
                var passed = roundsTotalCount >= target;
                return passed;

            case ERogueLikeTileType.ALTAR:
                var roguelikeTilesTotalCount = stateInfo.GetCounter(ERogueLikeCounterType.ROGUELIKE_TILES_TOTAL_COUNT);
                var passed1 = roguelikeTilesTotalCount >= target;
                return passed1;
        }

        // Any other tile type is logged and counted as passed, so its items drop with no
        // threshold.
        logger.Error("CheckPassed: unsupported " + TypeOf<ERogueLikeTileType>.Name + " " + from + ", checking always true");
        return true;
    }
}
