/*
 * Bundles one battle's setup data: a location id, x and y values, both teams, reward overrides,
 * buff lists keyed by int, and quests. Outside code can read these but not reassign them. Global
 * buffs stay private and can only be queried by modifier type through the GlobalBuff helpers.
 */
using LevelBased;
using System.Collections.Generic;
using UnityEngine;

public class BattleInfo
{
    #region Properties

    public int locationId { get; private set; }
    public int x { get; private set; }
    public int y { get; private set; }

    public TeamInfo teamLeft { get; private set; }
    public TeamInfo teamRight { get; private set; }

    public OverrideRewardsInfo overrideRewardInfo { get; private set; }
    public List<AbstractQuestInfo> questInfos { get; private set; }
    public Dictionary<int, List<BuffInfo>> buffInfos { get; private set; }

    private List<IGlobalBuffModifier> globalBuffs { get; set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Stores the given references as they are; lists and dictionaries are not copied, so later
    /// changes by the caller show through here.
    /// </summary>
    public BattleInfo(int locationId, int x, int y, TeamInfo teamLeft, TeamInfo teamRight, OverrideRewardsInfo overrideRewardInfo, Dictionary<int, List<BuffInfo>> buffInfos, List<AbstractQuestInfo> questInfos, List<IGlobalBuffModifier> globalBuffs)
    {
        this.locationId = locationId;
        this.x = x;
        this.y = y;

        this.teamLeft = teamLeft;
        this.teamRight = teamRight;

        this.overrideRewardInfo = overrideRewardInfo;
        this.buffInfos = buffInfos;
        this.questInfos = questInfos;
        this.globalBuffs = globalBuffs;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Both queries pass the private global buff list to GlobalBuff along with the requested
    /// modifier type.
    /// </summary>
    public float GetGlobalBuffMultiplier(EGlobalBuffModifierType type)
    {
        return GlobalBuff.GetGlobalBuffMultiplier(globalBuffs, type);
    }

    public int GetGlobalBuffValue(EGlobalBuffModifierType type)
    {
        return GlobalBuff.GetGlobalBuffValue(globalBuffs, type);
    }

    #endregion
}
