/*
 * Sign of dot(n, p − o): true when p is on the plane or on its normal's side.
 */
using UnityEngine;

public static class Vector3Extensions
{
    public static bool IsAbovePlane(this Vector3 p, Vector3 n, Vector3 o)
    {
        return n.x * (p.x - o.x) + n.y * (p.y - o.y) + n.z * (p.z - o.z) >= 0;
    }
}
