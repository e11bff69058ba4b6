/*
 * Contract giving hole parameters as a Vector4 and a raycast-position test.
 */
using UnityEngine;

public interface Hole {
    Vector4 HoleParams();
    bool IsRaycastLocationValid(Vector3 pos);
}
