/*
 * Lowers the health of every occupied party slot by int.MaxValue, using a randomly picked weakness
 * type and no damage factor; nothing is drawn here.
 */
using System;
using UnityEngine;

public class RogueLikeKillTeamCheat: ICheat
{
    public RogueLikeKillTeamCheat()
    {
    }

    public string name
    {
        get
        {
            return "Kill team";
        }
    }

    public EGlobalStateType typesMask
    {
        get
        {
            return EGlobalStateType.ROGUE_LIKE_LOCATION;
        }
    }

    public bool isCustomDraw
    {
        get
        {
            return false;
        }
    }

    public bool OnDraw(Rect rect, out float height)
    {
        height = 0f;
        return false;
    }

    public void Run(Character character)
    {
        var party = GamerController.gamer.partyInfo.party;
        foreach (var characterInfo in party)
        {
            if (characterInfo == null)
                continue;
            // Negating int.MaxValue gives int.MinValue plus one, the largest representable loss;
            // empty slots are skipped above.
            characterInfo.ChangeHealth(-int.MaxValue, CustomExtensions.Random<ECharacterWeakness>(Constants.Characters.WEAKNESS_ARRAY), EDamageFactor.NONE );
        }
    }
}
