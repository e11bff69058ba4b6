/*
 * A circular cutout for the guide mask, packed as (x, y, radius, 0), that counts points on its
 * edge as outside.
 */
using UnityEngine;

public class CircleHole : Hole
{
    public Vector2 centerPos = Vector2.zero;
    public float radius = 0;
    
    public Vector4 HoleParams()
    {
        return new Vector4(centerPos.x, centerPos.y, radius, 0);
    }

    public bool IsRaycastLocationValid(Vector3 pos)
    {
        return Vector2.Distance(pos, centerPos) >= radius;
    }
}
