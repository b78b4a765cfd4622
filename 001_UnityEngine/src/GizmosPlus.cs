/*
 * Draws arrows with Unity Gizmos. DrawArrow draws the shaft as a ray, then DrawArrowEnd adds four
 * short barbs from a point along it. The calls have effect only during Gizmos drawing, such as in
 * OnDrawGizmos.
 */
using UnityEngine;

public static class GizmosPlus
{
    public static void DrawArrow(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25F, float arrowHeadAngle = 20.0F, float arrowPosition = 1F)
    {
        Gizmos.DrawRay(pos, direction);
        DrawArrowEnd(pos, direction, arrowHeadLength, arrowHeadAngle, arrowPosition);
    }

    private static void DrawArrowEnd(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25F, float arrowHeadAngle = 20.0F, float arrowPosition = 0.5F)
    {
        // Each barb is Vector3.back turned by plus or minus arrowHeadAngle about the local x or y
        // axis, then rotated into the direction's frame. The result is a cross of four barbs
        // pointing back along the shaft.
        Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(arrowHeadAngle, 0, 0) * Vector3.back * arrowHeadLength;
        Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(-arrowHeadAngle, 0, 0) * Vector3.back * arrowHeadLength;
        Vector3 top = Quaternion.LookRotation(direction) * Quaternion.Euler(0, arrowHeadAngle, 0) * Vector3.back * arrowHeadLength;
        Vector3 down = Quaternion.LookRotation(direction) * Quaternion.Euler(0, -arrowHeadAngle, 0) * Vector3.back * arrowHeadLength;
        // arrowPosition is a fraction of direction. DrawArrow passes 1, which puts the head at the
        // tip; a direct call uses the default 0.5, which puts it at the midpoint.
        Vector3 end = pos + (direction * arrowPosition);

        Gizmos.DrawRay(end, right);
        Gizmos.DrawRay(end, left);
        Gizmos.DrawRay(end, top);
        Gizmos.DrawRay(end, down);
    }
}
