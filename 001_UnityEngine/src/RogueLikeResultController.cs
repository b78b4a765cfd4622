/*
 * Decides the outcome of a run once and then acts on it. Update polls every frame until a result
 * is set: a dead party gives DEFEAT, and a fully visited set of boss tiles gives VICTORY. Flee
 * lets outside code end the run instead. ChangeResult resets the location's stored state, restores
 * party health, records the location as completed only on VICTORY, clears the current location,
 * saves and shows the result window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeResultController : MonoBehaviour
{
    /// <summary>
    /// Once this holds anything but NONE, both Update and ChangeResult return at once, so the
    /// outcome is decided and acted on only once.
    /// </summary>
    private ERogueLikeResult current;

    public ERogueLikeResult Current { get { return current; } }

    private void Update()
    {
        if (current != ERogueLikeResult.NONE)
        {
            return;
        }
        // Defeat is tested first, so a frame where the party is dead and every boss is visited
        // ends in DEFEAT.
        if (GamerController.gamer.partyInfo.IsPartyDead())
        {
            ChangeResult(ERogueLikeResult.DEFEAT);
            return;
        }
        // A null list skips the victory check. An empty list gives visited 0 == Count 0, which is
        // VICTORY at once. With two boss tiles and one visited, 1 != 2 and nothing changes.
        List<RogueLikeTile> tiles = RogueLikeController.GetRegisteredTiles(ERogueLikeTileType.BOSS);
        if (tiles != null)
        {
            int visited = 0;
            for (int i = 0; i < tiles.Count; i++)
            {
                RogueLikeTile tile = tiles[i];
                if (tile.status == ERogueLikeTileStatus.VISITED)
                {
                    visited += 1;
                }
            }
            if (visited == tiles.Count)
            {
                ChangeResult(ERogueLikeResult.VICTORY);
                return;
            }
        }
    }

    private void ChangeResult(ERogueLikeResult newResult)
    {
        if (current != ERogueLikeResult.NONE)
        {
            return;
        }
        current = newResult;
        int locationId = RogueLikeController.LocationId;
        int locationLevel = RogueLikeController.LocationLevel;
        RogueLikeLocationInfo locationInfo = GamerController.gamer.GetLocationById(locationId);
        if (locationInfo != null)
        {
            locationInfo.ClearCallbacks();
            locationInfo.Reset();
        }
        // All three outcomes refill health; only VICTORY records the location and its level as
        // completed.
        switch (newResult)
        {
            case ERogueLikeResult.VICTORY:
                GamerController.gamer.actsInfo.AddCompletedLocation(locationId, locationLevel);

                GamerController.gamer.partyInfo.ForEach(x => x.SetHealth(x.maxHealth));
                break;
            case ERogueLikeResult.DEFEAT:
                GamerController.gamer.partyInfo.ForEach(x => x.SetHealth(x.maxHealth));
                break;
            case ERogueLikeResult.FLEE:
                GamerController.gamer.partyInfo.ForEach(x => x.SetHealth(x.maxHealth));
                break;
        }
        // This is set before Save, so the save is taken with the current location already set to
        // INVALID.
        GamerController.gamer.actsInfo.currentLocationId = LocationInfo.INVALID;
        GamerController.gamer.Save(EnumUtils.ALL_LOAD_INFO_MASK, locationId);

        RogueLikeMapResultWindow.ShowWindow(newResult);
    }

    /// <summary>
    /// Has no effect if a result was already reached.
    /// </summary>
    public void Flee()
    {
        ChangeResult(ERogueLikeResult.FLEE);
    }
}
