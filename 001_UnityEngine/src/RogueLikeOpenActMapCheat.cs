/*
 * Reveals the whole act map by walking every grid cell. Each tile is marked as a neighbour, tiles
 * not yet reached are opened or visited and their fog is cleared, and the fog of war is then
 * applied and the game saved. The change masks returned by the tile calls are OR-ed into one
 * ELoadInfoMask, so a single save keyed by the current location id covers everything that changed.
 */
using UnityEngine;

public class RogueLikeOpenActMapCheat: ICheat
{
    public RogueLikeOpenActMapCheat()
    {
    }

    public string name
    {
        get
        {
            return "Open act map";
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
        ELoadInfoMask result = (ELoadInfoMask)0;
        var size = RogueLikeController.Size;
        for (int x=0; x<size.x; x++)
        {
            for (int y=0; y<size.y; y++)
            {
                var tile = RogueLikeController.GetTile(x, y);
                if (tile != null)
                {
                    result |= tile.AddMark(ERogueLikeTileMark.NEIGHBOUR);
                    if (tile.status == ERogueLikeTileStatus.UNAVAILABLE
                        || tile.status == ERogueLikeTileStatus.AVAILABLE)
                    {
                        // Tiles with no type go straight to visited, while typed tiles are only
                        // opened.
                        if (tile.type == ERogueLikeTileType.NONE)
                        {
                            result |= tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
                        }
                        else
                        {
                            result |= tile.ChangeStatus(ERogueLikeTileStatus.OPENED);
                        }
                        RogueLikeFogOfWar.OpenView(tile.transform, false);
                    }
                }
            }
        }
        RogueLikeFogOfWar.Apply();
        GamerController.gamer.Save(result, RogueLikeController.LocationId);
    }
}
