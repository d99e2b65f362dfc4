using UnityEngine;

/// <summary>
/// Geometry helpers for UI points.
/// </summary>
public static class UGUITools
{
    /// <summary>
    /// Angle in degrees at center from refPt to pt, clockwise positive, in (-180, 180]: with refPt
    /// straight above center, a pt to the right gives 90 and one to the left -90.
    /// </summary>
    public static float GetAngleMin(Vector2 refPt, Vector2 center, Vector2 pt)
    {
        Vector2 from = refPt - center;
        Vector2 to = pt - center;
        float cross = from.x * to.y - from.y * to.x;
        float dot = from.x * to.x + from.y * to.y;
        float angle = -(float)(System.Math.Atan2(cross, dot) * 180.0 / System.Math.PI);
        return angle <= -180f ? 180f : angle;
    }
}
