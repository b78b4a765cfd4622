/*
 * Boss map event; it gives the shared battle base only its title localisation key.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossRogueLikeMapEvent : AbstractBattleRogueLikeMapEvent
{
    protected override string titleLocaleKey
    {
        get
        {
            return "RogueLikeEvents/Boss/Name";
        }
    }
}
