/*
 * Checks mesh splitting, serpentine bin numbering, stable bin sorting and the plane-side test on
 * small hand-built inputs. Make builds a two-submesh mesh from vertices and two triangle lists,
 * with zeroed normals and uvs that a test may replace.
 */
using UnityEngine;
using Xunit;

public class MeshTests
{
    class It : IBinSortable { public int bin { get; set; } }

    static Mesh Make(Vector3[] v, int[] s0, int[] s1)
    {
        var m = new Mesh { vertices = v, normals = new Vector3[v.Length], uv = new Vector2[v.Length], subMeshCount = 2 };
        m.SetTriangles(s0, 0);
        m.SetTriangles(s1, 1);
        return m;
    }

    [Fact]
    public void TwoSeparateQuadsGiveTwoPieces()
    {
        var v = new Vector3[8];
        var n = new Vector3[8];
        var uv = new Vector2[8];
        for (var i = 0; i < 8; i++)
        {
            // Quad i/4 is shifted 5 along x, and its corners cycle (0,0), (1,0), (1,1), (0,1) as i
            // % 4 runs 0 to 3; for example i = 6 gives (6, 1, 0).
            v[i] = new Vector3(i / 4 * 5 + (i % 4 == 1 || i % 4 == 2 ? 1 : 0), i % 4 / 2, 0);
            n[i] = new Vector3(i, 1, 0);
            uv[i] = new Vector2(i, -i);
        }
        // Submesh 0 holds one face from each quad, so the split must follow connectivity rather
        // than submeshes.
        var m = Make(v, new[] { 0, 1, 2, 7, 4, 6 }, new[] { 0, 2, 3, 4, 5, 6 });
        m.normals = n; m.uv = uv;
        var p = MeshUtils.FindDisconnectedMeshes(m);
        Assert.Equal(2, p.Length);
        Assert.Equal(v[..4], p[0].vertices);
        Assert.Equal(n[..4], p[0].normals);
        Assert.Equal(uv[..4], p[0].uv);
        Assert.Equal(new[] { 0, 1, 2 }, p[0].GetTriangles(0));
        Assert.Equal(new[] { 0, 2, 3 }, p[0].GetTriangles(1));
        // Indices in the second piece are remapped 4→0, 7→1, 6→2, 5→3, so face 7, 4, 6 becomes 1,
        // 0, 2, and normals and uvs move with their vertices.
        Assert.Equal(new[] { v[4], v[7], v[6], v[5] }, p[1].vertices);
        Assert.Equal(new[] { uv[4], uv[7], uv[6], uv[5] }, p[1].uv);
        Assert.Equal(new[] { n[4], n[7], n[6], n[5] }, p[1].normals);
        Assert.Equal(new[] { 1, 0, 2 }, p[1].GetTriangles(0));
        Assert.Equal(new[] { 0, 3, 2 }, p[1].GetTriangles(1));
        Assert.Equal(2, p[1].subMeshCount);
    }

    [Fact]
    public void FacesJoinedOnlyByCoincidentVerticesStayOnePiece()
    {
        // Vertices 2 and 3 share a position but not an index, and that must be enough to keep both
        // faces in one piece.
        var v = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.up, Vector3.one, Vector3.forward };
        var p = MeshUtils.FindDisconnectedMeshes(Make(v, new[] { 0, 1, 2 }, new[] { 3, 4, 5 }));
        Assert.Single(p);
        Assert.Equal(6, p[0].vertices.Length);
        Assert.Equal(6, p[0].triangles.Length);
    }

    [Fact]
    public void BinSortOrdersSerpentineBinsStably()
    {
        // The first argument is the row and odd rows run backwards, so with 4 columns (1, 0) is 7
        // and (1, 3) is 4, while (2, 1) is 9.
        Assert.Equal(new[] { 0, 3, 7, 4, 9, 15 },
            new[] { BinSort.GetBinNumber(0, 0, 4), BinSort.GetBinNumber(0, 3, 4), BinSort.GetBinNumber(1, 0, 4),
                BinSort.GetBinNumber(1, 3, 4), BinSort.GetBinNumber(2, 1, 4), BinSort.GetBinNumber(3, 0, 4) });
        var a = System.Array.ConvertAll(new[] { 2, 0, 2, 1, 0, 1, 0 }, b => new It { bin = b });
        // Only the first 5 items are sorted, stably by bin, and the rest keep their places. A
        // count of 99 sorts all 7, and a single bin returns the same array.
        var r = BinSort.Sort(a, 5, 3);
        Assert.Equal(new[] { a[1], a[4], a[3], a[0], a[2], a[5], a[6] }, r);
        Assert.Equal(new[] { a[1], a[4], a[6], a[3], a[5], a[0], a[2] }, BinSort.Sort(a, 99, 3));
        Assert.Same(a, BinSort.Sort(a, 7, 1));
    }

    [Fact]
    public void PointsOnThePlaneCountAsAbove()
    {
        // The normal here is not unit length; points at y ≥ 1 count as above, including (5, 1, 3),
        // which lies on the plane.
        Vector3 n = new Vector3(0, 2, 0), o = Vector3.up;
        Assert.True(new Vector3(5, 1, 3).IsAbovePlane(n, o));
        Assert.True(new Vector3(0, 2, 0).IsAbovePlane(n, o));
        Assert.False(Vector3.zero.IsAbovePlane(n, o));
    }
}
