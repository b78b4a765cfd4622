/*
 * Marks every registered boss tile as visited, but only once the rogue-like controller is
 * initialized and a run has started. Nothing is drawn or saved here.
 */
using UnityEngine;

public class RogueLikeKillBossCheat: ICheat
{
    public RogueLikeKillBossCheat()
    {
    }

    public string name
    {
        get
        {
            return "Kill Boss";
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
        if (!RogueLikeController.isInitialized)
        {
            return;
        }

        if (!RogueLikeController.isStarted)
        {
            return;
        }

        var bossTileList = RogueLikeController.GetRegisteredTiles(ERogueLikeTileType.BOSS);
        foreach (var tile in bossTileList)
        {
            // The status is tested against a combined mask of unavailable, available and opened,
            // and only matching tiles are switched to visited.
            if (tile.CheckStatus(ERogueLikeTileStatus.UNAVAILABLE | ERogueLikeTileStatus.AVAILABLE | ERogueLikeTileStatus.OPENED))
            {
                tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
            }
        }
    }
}
