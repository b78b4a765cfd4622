/*
 * Helpers for UI code. They clear lists and dictionaries of UI items after destroying each item,
 * convert screen points to world or canvas-local points, and split each list in a dictionary into
 * fixed-size pages.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class UIUtils
{
    public static void Clear<T>(List<T> list) where T : AbstractUIItem
    {
        // Null or empty lists are left as they are. Null entries are skipped, and the list is
        // emptied once every item has had DestroySelf called.
        if (list != null && list.Count > 0) {
            for (int i = 0; i < list.Count; i++) {
                if (list[i] != null) {
                    list[i].DestroySelf();
                    list[i] = null;
                }
            }
            list.Clear();
        }
    }

    public static void Clear<T, E>(Dictionary<T, E> dict) where E : AbstractUIItem
    {
        if (dict != null && dict.Count > 0) {
            // Keys are copied first because assigning dict[key] while enumerating dict.Keys can
            // invalidate the enumerator.
            var keys = dict.Keys.ToArray();
            foreach (var key in keys) {
                if (dict[key] != null) {
                    dict[key].DestroySelf();
                    dict[key] = null;
                }
            }
            dict.Clear();
        }
    }

    public static Vector3 GetWorldPositionFromScreenPosition(Vector2 screenPosition, Canvas canvas)
    {
        if (canvas == null) {
            // Returns zero for a null canvas, or when the screen point cannot be projected onto
            // the canvas rectangle's plane.
            return Vector2.zero;
        }
        var worldPoint = Vector3.zero;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.GetComponent<RectTransform>(), screenPosition, canvas.worldCamera, out worldPoint)) {
            return worldPoint;
        } else {
            return Vector3.zero;
        }
    }

    public static Vector2 GetLocalPositionFromScreenPosition(Vector2 screenPosition, Canvas canvas)
    {
        if (canvas == null) {
            return Vector2.zero;
        }
        var localPoint = Vector2.zero;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(), screenPosition, canvas.worldCamera, out localPoint)) {
            return localPoint;
        } else {
            return Vector2.zero;
        }
    }

    public static void GetDictionaryWithPages<KEY, VALUE>(
        Dictionary<KEY, List<VALUE>> origin,
        int itemsPerPage,
        Dictionary<KEY, Dictionary<int, List<VALUE>>> result
        )
    {
        // The result is cleared first, and each origin key maps to a new page dictionary. An empty
        // list maps to an empty dictionary, and an itemsPerPage of zero throws
        // DivideByZeroException as soon as any list has items.
        result.Clear();

        foreach (var originItem in origin) {
            var pagedItem = new Dictionary<int, List<VALUE>>();
            for (int i = 0; i < originItem.Value.Count; i++) {
                var value = originItem.Value[i];
                // Pages are zero-based. With 3 items per page, indices 0 to 2 go to page 0 and
                // index 7 goes to page 2.
                var page = i / itemsPerPage;
                var subofferList = null as List<VALUE>;
                if (!pagedItem.TryGetValue(page, out subofferList)) {
                    subofferList = new List<VALUE>();
                    pagedItem.Add(page, subofferList);
                }
                subofferList.Add(value);
            }

            result.Add(originItem.Key, pagedItem);
        }
    }
}
