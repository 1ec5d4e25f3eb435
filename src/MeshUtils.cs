/*
 * Splits a mesh into one new mesh per connected group of triangles, where triangles connect
 * through shared vertex indices or through vertices at equal positions. It first builds three
 * lookup tables: each triangle's submesh, each vertex's equal-position twins, and each vertex's
 * triangles. A breadth-first search then starts from each unvisited vertex and gathers its group's
 * vertices and per-submesh indices. Each group becomes a mesh with position, normal and uv data,
 * indices remapped to the group's own vertex order, and the source's submesh count.
 */
using UnityEngine;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine.Rendering;

public static class MeshUtils
{
    /// <summary>
    /// Buffer layout for every output mesh: float3 position, float3 normal, float2 uv, in that
    /// order; SetVertexBufferData writes the MeshVertex values under it.
    /// </summary>
    private static VertexAttributeDescriptor[] layout = new[]
    {
        new VertexAttributeDescriptor(VertexAttribute.Position, VertexAttributeFormat.Float32, 3),
        new VertexAttributeDescriptor(VertexAttribute.Normal, VertexAttributeFormat.Float32, 3),
        new VertexAttributeDescriptor(VertexAttribute.TexCoord0, VertexAttributeFormat.Float32, 2)
    };

    public static Mesh[] FindDisconnectedMeshes(Mesh mesh)
    {
        List<Mesh> separatedMeshes = new List<Mesh>();
        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;
        Vector3[] normals = mesh.normals;
        // Normals and uvs are read by vertex index later, so the mesh needs one of each per
        // vertex.
        Vector2[] uvs = mesh.uv;

        // subMeshes contain all triangles for that submesh. for instance, (s0t0, s0t1, s0t2, ...., s1t0, s1t1, s1t2)
        // subMeshTriangles contain the global index of a given triangle (t[0], t[1], t[2], ...)
        // however, submeshes do not necessarily contain all triangles
        int[] subMeshTriangles = new int[triangles.Length / 3];
        int submeshIndex = 0;
        int submeshTriangleCount = mesh.GetTriangles(submeshIndex).Length / 3;
        for (int i = 0; i < triangles.Length / 3; i++)
        {
            // A running total of triangles assigns submeshes by order: with submesh 0 holding 4
            // triangles and submesh 1 holding 2, triangles 0–3 get 0, and at i=4 the total grows
            // to 6, so triangles 4–5 get 1.
            if (i >= submeshTriangleCount)
            {
                submeshIndex++;
                submeshTriangleCount += mesh.GetTriangles(submeshIndex).Length / 3;
            }

            // map from triangle index in mesh to submesh index
            subMeshTriangles[i] = submeshIndex;
        }

        // map from vertex index to vertex indices with the same value
        List<int>[] sameVertsByIndex = new List<int>[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            sameVertsByIndex[i] = new List<int>();
        }
        // Compares every pair, so it costs quadratic time; Unity's Vector3 == also matches
        // positions that are only very close, and each match is recorded in both lists.
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 v = vertices[i];
            for (int j = i + 1; j < vertices.Length; j++)
            {
                Vector3 v2 = vertices[j];
                if (v == v2)
                {
                    sameVertsByIndex[j].Add(i);
                    sameVertsByIndex[i].Add(j);
                }
            }
        }

        // map from vertex index to the triangles it's a part of
        List<int>[] triangleIndicesContainingVertexIndex = new List<int>[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            triangleIndicesContainingVertexIndex[i] = new List<int>();
        }
        for (int i = 0; i < triangles.Length; i += 3)
        {
            int triangleIndex = i / 3;
            int v0 = triangles[i + 0];
            int v1 = triangles[i + 1];
            int v2 = triangles[i + 2];
            triangleIndicesContainingVertexIndex[v0].Add(triangleIndex);
            triangleIndicesContainingVertexIndex[v1].Add(triangleIndex);
            triangleIndicesContainingVertexIndex[v2].Add(triangleIndex);
        }

        // search allocations
        bool[] vertexVisits = new bool[vertices.Length];
        bool[] triangleVisits = new bool[triangles.Length];
        Queue<int> queue = new Queue<int>();
        NativeArray<MeshVertex> meshVerts = new NativeArray<MeshVertex>(vertices.Length, Allocator.Temp);
        int[][] meshTriangles = new int[mesh.subMeshCount][];
        for (int i = 0; i < mesh.subMeshCount; i++)
        {
            meshTriangles[i] = new int[triangles.Length];
        }

        int meshVertexCount = 0;
        int meshIndexCount = 0;
        int[] submeshTriCounts = new int[mesh.subMeshCount];
        for (int v = 0; v < vertices.Length; v++)
        {
            // Vertices taken by an earlier group are skipped, so each vertex ends up in at most
            // one output mesh.
            if (vertexVisits[v]) continue;

            meshVertexCount = 0;
            meshIndexCount = 0;
            for (int i = 0; i < mesh.subMeshCount; i++)
            {
                submeshTriCounts[i] = 0;
            }

            queue.Enqueue(v);
            // Maps an original vertex index to its slot in this group's vertex buffer; -1 marks
            // vertices outside the group.
            int[] outputIndex = new int[vertices.Length];
            for (int i = 0; i < vertices.Length; i++) outputIndex[i] = -1;
            
            while (queue.Count > 0)
            {
                int vIdx = queue.Dequeue();
                // A vertex can be queued many times, once per triangle corner and once per twin,
                // so repeats are dropped here.
                if (vertexVisits[vIdx]) continue;

                vertexVisits[vIdx] = true;
                outputIndex[vIdx] = meshVertexCount;
                // meshVerts is reused across groups; only its first meshVertexCount entries are
                // uploaded.
                meshVerts[meshVertexCount++] = new MeshVertex(vertices[vIdx], normals[vIdx], uvs[vIdx]);

                // all verts with same position are also visited. add their triangles
                foreach (int triangleIndex in triangleIndicesContainingVertexIndex[vIdx])
                {
                    // Shared across all groups, so each triangle is emitted into exactly one
                    // output mesh.
                    if (triangleVisits[triangleIndex]) continue;
                    triangleVisits[triangleIndex] = true;

                    // find all triangle indices
                    for (int i = triangleIndex * 3; i < triangleIndex * 3 + 3; i++)
                    {
                        int otherVertIdx = triangles[i];
                        submeshIndex = subMeshTriangles[triangleIndex];
                        // Indices are still the original vertex indices here and are remapped once
                        // the group is complete.
                        meshTriangles[submeshIndex][submeshTriCounts[submeshIndex]++] = otherVertIdx;
                        meshIndexCount++;
                        // Queuing every corner and its equal-position twins is what spreads the
                        // search across the whole connected region.
                        queue.Enqueue(otherVertIdx);

                        foreach (int neighbor in sameVertsByIndex[otherVertIdx])
                        {
                            queue.Enqueue(neighbor);
                        }
                    }
                }
            }
            if (meshVertexCount == 0) continue;

            Mesh result = new Mesh();
            // 32-bit indices; the buffer is sized for the indices of all submeshes together.
            result.SetIndexBufferParams(meshIndexCount, IndexFormat.UInt32);
            result.SetVertexBufferParams(meshVertexCount, layout);
            result.SetVertexBufferData(meshVerts, 0, 0, meshVertexCount);

            // Keeps the source's submesh count even when this group has no triangles in some
            // submeshes, which then get a count of zero.
            result.subMeshCount = mesh.subMeshCount;

            // Submeshes are packed back to back: with 6 indices in submesh 0 and 3 in submesh 1,
            // they start at 0 and 6.
            int globalIndex = 0;
            for (submeshIndex = 0; submeshIndex < mesh.subMeshCount; submeshIndex++)
            {
                var tris = meshTriangles[submeshIndex];
                var count = submeshTriCounts[submeshIndex];
                for (int i = 0; i < count; i++)
                {
                    int globalIdx = tris[i];
                    // Remaps in place, which is fine because each group rewrites these arrays from
                    // the start.
                    tris[i] = outputIndex[globalIdx];
                }
                result.SetIndexBufferData(tris, 0, globalIndex, count);
                result.SetSubMesh(submeshIndex, new SubMeshDescriptor(globalIndex, count));
                globalIndex += count;
            }
            // Bounds are recalculated because the vertices were written straight into the buffer.
            result.RecalculateBounds();
            separatedMeshes.Add(result);
        }
        return separatedMeshes.ToArray();
    }

}
