/*
 * Holds a battle's quest list, taken by reference from BattleInfo in Setup. GetQuestInfos returns
 * null before Setup runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleQuestsController : MonoBehaviour
{
    private List<AbstractQuestInfo> questInfos;

    public void Setup(BattleInfo battleInfo)
    {
        this.questInfos = battleInfo.questInfos;
    }

    public List<AbstractQuestInfo> GetQuestInfos()
    {
        return this.questInfos;
    }
}
