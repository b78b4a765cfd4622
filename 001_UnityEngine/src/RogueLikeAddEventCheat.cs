/*
 * A debug cheat for rogue-like locations that turns a tile with no type into an opened camp and
 * saves the change.
 */
using System;
using UnityEngine;

public class RogueLikeAddEventCheat : ICheat
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<RogueLikeAddEventCheat>();

    public RogueLikeAddEventCheat()
    {
    }

    public string name
    {
        get
        {
            return "Add event";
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

    /// <summary>
    /// Custom drawing is off, so nothing is drawn and the height is 0.
    /// </summary>
    public bool OnDraw(Rect rect, out float height)
    {
        height = 0f;
        return false;
    }

    public void Run(Character character)
    {
        if (!RogueLikeController.isStarted)
        {
            return;
        }

        RogueLikeTile tile = RogueLikeController.hoveredTile;
        // The hovered tile is used only when it has no type. Otherwise a random typeless tile that
        // is available, opened or visited is picked, and null means none exists.
        if (tile == null || tile.type != ERogueLikeTileType.NONE)
        {
            tile = RogueLikeController.GetRandomTile(new ERogueLikeTileType[] { ERogueLikeTileType.NONE },
                new ERogueLikeTileStatus[] { ERogueLikeTileStatus.AVAILABLE, ERogueLikeTileStatus.OPENED, ERogueLikeTileStatus.VISITED });
        }
        if (tile == null)
        {
            logger.Error("Run: no empty tile");
            return;
        }

        // The tile keeps its mark. The mask from ChangeState tells which parts of the gamer to
        // save for the current location.
        ELoadInfoMask mask = tile.ChangeState(ERogueLikeTileType.CAMP, ERogueLikeTileStatus.OPENED, tile.mark);
        GamerController.gamer.Save(mask, RogueLikeController.LocationId);
    }
}
