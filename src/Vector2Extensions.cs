/*
 * Angle helpers in degrees, counter-clockwise from the x axis, plus random draws over x to y.
 */
using UnityEngine;

public static class Vector2Extensions
{
    public static Vector2 Mirror(this Vector2 vector, float mirrorAngle)
    {
        float angle = Vector2.SignedAngle(Vector2.right, vector);
        // Reflects the angle as 2 * mirrorAngle - angle and returns a unit vector, so the length
        // is lost: 30 degrees mirrored about 90 gives 150.
        return Quaternion.AngleAxis(mirrorAngle + (mirrorAngle - angle), Vector3.forward) * Vector3.right;
    }

    public static Vector2 Mirror(this Vector2 vector, Vector2 mirrorVector)
    {
        float angle = Vector2.SignedAngle(Vector2.right, vector);
        float mirrorAngle = Vector2.SignedAngle(Vector2.right, mirrorVector);
        return Quaternion.AngleAxis(mirrorAngle + (mirrorAngle - angle), Vector3.forward) * Vector3.right;
    }

    public static float Angle360(this Vector2 vector, Vector2 otherVector)
    {
        float angle = Vector2.SignedAngle(vector, otherVector);
        // Maps SignedAngle's -180 to 180 onto 0 to 360, so -90 becomes 270.
        if (angle < 0)
            angle += 360;
        return angle;
    }

    public static float RandomValue(this Vector2 vector)
    {
        return Random.Range(vector.x, vector.y);
    }

    public static int RandomRoundedInt(this Vector2 vector)
    {
        // The int Range excludes its maximum, hence the +1: (1.4, 3.6) yields 1 to 4 inclusive.
        return Random.Range(Mathf.RoundToInt(vector.x), Mathf.RoundToInt(vector.y) + 1);
    }
}
