/*
 * Sets the ability cooldown of every occupied party slot to zero, then saves the party data once;
 * nothing is drawn here.
 */
using UnityEngine;

public class RogueLikeResetAbilityCooldownsCheat: ICheat
{
    public RogueLikeResetAbilityCooldownsCheat()
    {
    }

    public string name
    {
        get
        {
            return "Reset ability cooldowns";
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
        for (int i=0; i<GamerController.gamer.partyInfo.party.Length; i++)
        {
            var characterInfo = GamerController.gamer.partyInfo.party[i];
            // Empty party slots are null and are skipped.
            if (characterInfo == null)
                continue;
            characterInfo.SetAbilityCooldown(0);
        }
        // A single save after the loop covers every slot that was reset.
        GamerController.gamer.Save(ELoadInfoMask.PARTY, -1);
    }
}
