using UnityEngine;

/// <summary>
/// One vertex in the order of MeshUtils' vertex layout: position, normal, then uv.
/// </summary>
public struct MeshVertex
{
    public Vector3 position;
    public Vector3 normal;
    public Vector2 uv;

    public MeshVertex(Vector3 position, Vector3 normal, Vector2 uv)
    {
        this.position = position;
        this.normal = normal;
        this.uv = uv;
    }
}
