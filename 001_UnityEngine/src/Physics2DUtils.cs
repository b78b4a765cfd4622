/*
 * Comparison for sorting 2D raycast hits nearest first. Equal distances return 1, never 0.
 */
using UnityEngine;

public static class Physics2DUtils
{
    public static int SortByDistance(RaycastHit2D x, RaycastHit2D y)
    {
        if (x.distance < y.distance) {
            return -1;
        } else {
            return 1;
        }
    }
}
