// Stand-in for the Unity engine: a mesh that keeps its vertex buffer by the layout given to
// SetVertexBufferParams and its index buffer by submesh, and reads vertices, normals, uv and
// triangles back from them. NativeArray<T> is a plain array.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Unity.Collections;
using UnityEngine.Rendering;

namespace Unity.Collections
{
    public enum Allocator { Temp }

    public struct NativeArray<T> where T : struct
    {
        internal T[] items;

        /// <summary>
        /// The allocator is ignored and nothing needs disposing here; in Unity a NativeArray must
        /// be disposed.
        /// </summary>
        public NativeArray(int length, Allocator allocator) { items = new T[length]; }

        public int Length { get { return items.Length; } }
        public T this[int index] { get { return items[index]; } set { items[index] = value; } }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum IndexFormat { UInt16, UInt32 }
    public enum VertexAttribute { Position, Normal, Tangent, Color, TexCoord0 }
    public enum VertexAttributeFormat { Float32 }
    public enum MeshTopology { Triangles }

    public struct VertexAttributeDescriptor
    {
        public VertexAttribute attribute;
        public VertexAttributeFormat format;
        public int dimension;

        /// <summary>
        /// The stream argument is dropped, so every attribute goes into one interleaved buffer;
        /// Unity can split attributes across several vertex streams.
        /// </summary>
        public VertexAttributeDescriptor(VertexAttribute attribute = VertexAttribute.Position, VertexAttributeFormat format = VertexAttributeFormat.Float32, int dimension = 3, int stream = 0)
        {
            this.attribute = attribute;
            this.format = format;
            this.dimension = dimension;
        }
    }

    public struct SubMeshDescriptor
    {
        public int indexStart;
        public int indexCount;

        public SubMeshDescriptor(int indexStart, int indexCount, MeshTopology topology = MeshTopology.Triangles)
        {
            this.indexStart = indexStart;
            this.indexCount = indexCount;
        }
    }
}

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private VertexAttributeDescriptor[] _layout = new VertexAttributeDescriptor[0];
        private int[] _indices = new int[0];
        private SubMeshDescriptor[] _subMeshes = { new SubMeshDescriptor(0, 0) };

        public Vector3[] vertices { get { return _vertices.ToArray(); } set { _vertices = value.ToArray(); } }
        public Vector3[] normals { get { return _normals.ToArray(); } set { _normals = value.ToArray(); } }
        public Vector2[] uv { get { return _uv.ToArray(); } set { _uv = value.ToArray(); } }

        /// <summary>The indices of every submesh, one after another.</summary>
        public int[] triangles
        {
            get { return Enumerable.Range(0, subMeshCount).SelectMany(GetTriangles).ToArray(); }
            set { subMeshCount = 1; SetTriangles(value, 0); }
        }

        public int subMeshCount
        {
            get { return _subMeshes.Length; }
            set
            {
                var old = _subMeshes;
                _subMeshes = new SubMeshDescriptor[value];
                Array.Copy(old, _subMeshes, Math.Min(old.Length, value));
            }
        }

        public int[] GetTriangles(int submesh)
        {
            var d = _subMeshes[submesh];
            return _indices.Skip(d.indexStart).Take(d.indexCount).ToArray();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            var all = Enumerable.Range(0, subMeshCount).Select(i => i == submesh ? triangles : GetTriangles(i)).ToList();
            _indices = all.SelectMany(t => t).ToArray();
            for (int i = 0, start = 0; i < all.Count; start += all[i].Length, i++) _subMeshes[i] = new SubMeshDescriptor(start, all[i].Length);
        }

        public void SetVertexBufferParams(int vertexCount, params VertexAttributeDescriptor[] attributes)
        {
            _layout = attributes.ToArray();
            _vertices = new Vector3[vertexCount];
            _normals = attributes.Any(a => a.attribute == VertexAttribute.Normal) ? new Vector3[vertexCount] : new Vector3[0];
            _uv = attributes.Any(a => a.attribute == VertexAttribute.TexCoord0) ? new Vector2[vertexCount] : new Vector2[0];
        }

        /// <summary>Reads each vertex's floats in the order of the layout.</summary>
        public void SetVertexBufferData<T>(NativeArray<T> data, int dataStart, int meshBufferStart, int count) where T : struct
        {
            var floats = MemoryMarshal.Cast<byte, float>(MemoryMarshal.AsBytes(data.items.AsSpan(dataStart, count)));
            var stride = _layout.Sum(a => a.dimension);
            for (var v = 0; v < count; v++)
            {
                var offset = v * stride;
                foreach (var a in _layout)
                {
                    var f = floats.Slice(offset, a.dimension);
                    if (a.attribute == VertexAttribute.Position) _vertices[meshBufferStart + v] = new Vector3(f[0], f[1], f[2]);
                    if (a.attribute == VertexAttribute.Normal) _normals[meshBufferStart + v] = new Vector3(f[0], f[1], f[2]);
                    if (a.attribute == VertexAttribute.TexCoord0) _uv[meshBufferStart + v] = new Vector2(f[0], f[1]);
                    offset += a.dimension;
                }
            }
        }

        /// <summary>
        /// The format is ignored and indices are kept as ints; in Unity UInt16 limits indices to
        /// 65535.
        /// </summary>
        public void SetIndexBufferParams(int indexCount, IndexFormat format) { _indices = new int[indexCount]; }

        public void SetIndexBufferData(int[] data, int dataStart, int meshBufferStart, int count)
        {
            Array.Copy(data, dataStart, _indices, meshBufferStart, count);
        }

        public void SetSubMesh(int index, SubMeshDescriptor desc) { _subMeshes[index] = desc; }

        /// <summary>
        /// Does nothing, as this stub keeps no bounds; Unity computes the bounds from the vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }
}
