/*
 * Tries to show a roguelike banter line every 15 seconds of game time, starting 15 seconds after
 * Awake, but only when interaction is allowed and the party is on the map.
 */
using UnityEngine;

public class RogueLikeBanterController : MonoBehaviour
{
    private float nextTime;
    private readonly float delay = 15.0f;

    private void Awake()
    {
        this.nextTime = Time.time + delay;
    }

    private void Update()
    {
        if (Time.time < nextTime)
        {
            return;
        }
        // The timer restarts before the checks, so a skipped attempt waits a full delay before the
        // next try.
        nextTime = Time.time + delay;

        var condition = RogueLikeController.CanInteract(false);
        if (!condition)
        {
            return;
        }

        var partyInMap = RogueLikeController.PartyInMap;
        if (partyInMap == null)
        {
            return;
        }
        GlobalBanterController.ShowBanter(EGlobalStateType.ROGUELIKE, new CharacterInBanterPosition(partyInMap));
    }
}
