/*
 * A rectangular cutout packed as (x, y, width, height); points on or beyond any edge count as
 * outside.
 */
using UnityEngine;

public class RectHole : Hole
{
    public Vector2 centerPos = Vector2.zero;
    public float width = 0;
    public float height = 0;

    public Vector4 HoleParams()
    {
        return new Vector4(centerPos.x, centerPos.y, width, height);
    }

    public bool IsRaycastLocationValid(Vector3 pos)
    {
        return Mathf.Abs(centerPos.x - pos.x) >= width / 2 || Mathf.Abs(centerPos.y - pos.y) >= height / 2;
    }
}
