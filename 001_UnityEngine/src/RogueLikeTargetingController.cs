/*
 * Manages markers shown over map tiles: one selection marker per tile, plus a path arrow and a
 * path dot per destination tile. All are made from prefabs fetched in Awake. Dictionaries keyed by
 * tile track them, so repeated calls on the same tile create nothing new. Select and Deselect add
 * and remove selection markers, Pathfinding lays arrow and dot markers along a chain of tiles, and
 * Depathfinding destroys all path markers. OnDestroy clears both kinds before dropping the
 * dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class RogueLikeTargetingController : MonoBehaviour
{
    private RogueLikeTileSelection selectionPrefab;
    private RogueLikeTilePathfinding pathfindingPrefab;

    /// <summary>
    /// A tile holds at most one marker in each dictionary, since every add is guarded by a key
    /// check.
    /// </summary>
    private Dictionary<RogueLikeTile, RogueLikeTileSelection> spawnedSelectionsDict = new Dictionary<RogueLikeTile, RogueLikeTileSelection>();
    private Dictionary<RogueLikeTile, RogueLikeTilePathfinding> spawnedDotsDict = new Dictionary<RogueLikeTile, RogueLikeTilePathfinding>();
    private Dictionary<RogueLikeTile, RogueLikeTilePathfinding> spawnedArrowsDict = new Dictionary<RogueLikeTile, RogueLikeTilePathfinding>();

    private void Awake()
    {
        selectionPrefab = GlobalAssetsController.RogueLikeSelectionPrefab;   
        pathfindingPrefab = GlobalAssetsController.RogueLikePathfindingPrefab;   
    }

    private void OnDestroy()
    {
        selectionPrefab = null;
        pathfindingPrefab = null;
        // Must run before the dictionary is set to null, because Deselect() iterates
        // spawnedSelectionsDict without a null check.
        Deselect();
        spawnedSelectionsDict = null;
        Depathfinding();
        spawnedDotsDict = null;
        spawnedArrowsDict = null;
    }

    public List<RogueLikeTile> GetSelection()
    {
        // Returns a copy of the keys, so the caller can change the list without touching the
        // tracked markers.
        return new List<RogueLikeTile>(spawnedSelectionsDict.Keys);
    }

    public void Select(List<RogueLikeTile> list, bool available)
    {
        for (int i = 0; i < list.Count; i++)
        {
            Select(list[i], available);
        }
    }

    public void Select(RogueLikeTile tile, bool available)
    {
        if (tile != null)
        {
            // A tile that is already selected keeps its existing marker, and its available flag is
            // not updated.
            if (!spawnedSelectionsDict.ContainsKey(tile))
            {
                if (selectionPrefab != null)
                {
                    RogueLikeTileSelection selection = Instantiate(selectionPrefab);
                    if (selection != null)
                    {
                        selection.SetAvailable(available);
                        selection.transform.position = tile.transform.position;
                        selection.transform.localScale = Vector3.one;
                        spawnedSelectionsDict.Add(tile, selection);
                    }
                }
            }
        }
    }

    public void Deselect(List<RogueLikeTile> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            Deselect(list[i]);
        }
    }

    public void Deselect(RogueLikeTile tile)
    {
        if (tile != null)
        {
            if (spawnedSelectionsDict.ContainsKey(tile))
            {
                RogueLikeTileSelection selection = spawnedSelectionsDict[tile];
                spawnedSelectionsDict.Remove(tile);
                Destroy(selection.gameObject);
            }
        }
    }

    public void Deselect()
    {
        foreach (var kv in spawnedSelectionsDict)
        {
            if (kv.Value != null)
            {
                Destroy(kv.Value.gameObject);
            }
        }
        spawnedSelectionsDict.Clear();
    }

    /// <summary>
    /// Maps a signed angle in degrees to a grid step. Narrow 20-degree bands around 0, ±90 and ±180
    /// give straight steps, and the wide bands between give diagonals. Example: a destination up
    /// and to the right gives about 45, which returns (1, 1). A destination straight right gives
    /// 90, which returns right.
    /// </summary>
    private Vector2i Angle2Offset(float angle)
    {
        if (Mathx.Inside(angle, -190f, -170f))
        {
            return Vector2i.down;
        }
        if (Mathx.Between(angle, -170f, -100f))
        {
            return new Vector2i(-1, -1);
        }
        if (Mathx.Inside(angle, -100f, -80f))
        {
            return Vector2i.left;
        }
        if (Mathx.Between(angle, -80f, -10f))
        {
            return new Vector2i(-1, 1);
        }
        if (Mathx.Inside(angle, -10f, 10f))
        {
            return Vector2i.up;
        }
        if (Mathx.Between(angle, 10f, 80f))
        {
            return new Vector2i(1, 1);
        }
        if (Mathx.Inside(angle, 80f, 100f))
        {
            return Vector2i.right;
        }
        if (Mathx.Between(angle, 100f, 170f))
        {
            return new Vector2i(1, -1);
        }
        if (Mathx.Inside(angle, 170f, 190f))
        {
            return Vector2i.down;
        }
        return Vector2i.zero;
    }

    public void Pathfinding(RogueLikeTile src, List<RogueLikeTile> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // The first segment starts at src and each later one at the previous list entry, so
            // the list must be in path order.
            if (i == 0)
            {
                Pathfinding(src, list[i]);
            }
            else
            {
                Pathfinding(list[i - 1], list[i]);
            }
        }
    }

    public bool Pathfinding(RogueLikeTile src, RogueLikeTile dest)
    {
        if (src == null || dest == null)
        {
            return false;
        }
        if (pathfindingPrefab == null)
        {
            return false;
        }

        Vector3 srcPos = src.transform.position;
        Vector3 destPos = dest.transform.position;
        Vector3 diff = (destPos - srcPos).normalized;
        // SignedAngle measures from diff to up, so a counterclockwise turn counts as positive. A
        // direction pointing right therefore gives +90, which matches the right band of
        // Angle2Offset.
        float signedAgnle = Vector2.SignedAngle(diff, Vector3.up);
        
        Vector2i offset = Angle2Offset(signedAgnle);

        RogueLikeTilePathfinding arrow = null;
        // The arrow sits halfway between the two tiles and is keyed by the destination. A later
        // path into the same tile keeps the old arrow and its direction.
        if (!spawnedArrowsDict.TryGetValue(dest, out arrow))
        {
            arrow = Instantiate(pathfindingPrefab);
            arrow.transform.position = srcPos + (destPos - srcPos) * 0.5f;
            arrow.transform.localScale = Vector3.one;
            spawnedArrowsDict.Add(dest, arrow);

            Sprite s = RogueLikeController.GetArrowSpriteByOffset(offset);
            arrow.sprite = s;
        }

        RogueLikeTilePathfinding dot = null;
        if (!spawnedDotsDict.TryGetValue(dest, out dot))
        {
            dot = Instantiate(pathfindingPrefab);
            dot.transform.position = destPos;
            dot.transform.localScale = Vector3.one;
            spawnedDotsDict.Add(dest, dot);
            // The dot uses the sprite for a zero offset and sits on the destination tile itself.
            Sprite s = RogueLikeController.GetArrowSpriteByOffset(Vector2i.zero);
            dot.sprite = s;
        }

        // Returns true even when both markers already existed and nothing was created.
        return true;
    }

    public void Depathfinding()
    {
        Depathfinding(spawnedDotsDict);
        Depathfinding(spawnedArrowsDict);
    }

    public void Depathfinding(Dictionary<RogueLikeTile, RogueLikeTilePathfinding> dict)
    {
        // Guards calls made after OnDestroy has set the dictionaries to null.
        if (dict == null)
        {
            return;
        }

        foreach (var kv in dict)
        {
            if (kv.Value != null)
            {
                Destroy(kv.Value.gameObject);
            }
        }
        dict.Clear();
    }
}
