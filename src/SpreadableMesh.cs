/*
 * Builds a cell-sized mesh from four half-scale quads, one per corner, whose texture rects depend
 * on a 4-bit mask of connected sides. BuildMesh makes sure the mesh exists and reuses one
 * MeshBuilder shared by every instance. It adds a quad per corner with UVs from GetTexcoords and
 * uploads the result. Each corner tests the two sides it touches, so the bits read as 0b0001 up,
 * 0b0010 right, 0b0100 down and 0b1000 left. CreateCorner adds fan geometry to that same builder.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class SpreadableMesh : MonoBehaviour
{
    private MeshFilter meshFilter;
    /// <summary>
    /// Static, so all instances share the same lists. BuildMesh clears it first and fills and
    /// applies it within one call.
    /// </summary>
    private static MeshBuilder meshBuilder;
    private Mesh mesh;
    public bool onlyDoCorners;

    public int Mask;
    
    public float scaleX = 0.5f;

    private void Awake()
    {
        EnsureMesh();
    }

    private void EnsureMesh()
    {
        if (mesh != null)
        {
            return;
        }

        meshFilter = GetComponent<MeshFilter>();
        mesh = new Mesh();
        meshFilter.sharedMesh = mesh;
    }

    /// <summary>
    /// Returns the rect for corner placement 0..3 (left up, right up, right down, left down). Both
    /// touching sides set gives a half-size patch. One side set gives a rect of zero width or
    /// height, so the quad stretches a single texture line. Neither set gives a quarter-size patch.
    /// Every x value is scaled by scaleX.
    /// </summary>
    private Rect GetTexcoords(int dirMask, int placement)
    {
        if (placement == 0)
        {
            if ((dirMask & 0b0001) == 0b0001 && (dirMask & 0b1000) == 0b1000)
            {
                return new Rect(0, 0.5f, 0.5f * scaleX,  0.5f);
            }
            else if ((dirMask & 0b0001) == 0b0001)
            {
                return new Rect(0.5f * scaleX, 0.5f, 0, 0.5f);
            }
            else if ((dirMask & 0b1000) == 0b1000)
            {
                return new Rect(0, 0.5f, 0.5f * scaleX, 0);
            }
            else
            {
                return new Rect(0.25f * scaleX, 0.5f, 0.25f * scaleX, 0.25f);
            }
        }
        else if (placement == 1)
        {
            if ((dirMask & 0b0010) == 0b0010 && (dirMask & 0b0001) == 0b0001)
            {
                return new Rect(0.5f * scaleX, 0.5f, 0.5f * scaleX, 0.5f);
            }
            else if ((dirMask & 0b0001) == 0b0001)
            {
                return new Rect(0.5f * scaleX, 0.5f, 0, 0.5f);
            }
            else if ((dirMask & 0b0010) == 0b0010)
            {
                return new Rect(0.5f * scaleX, 0.5f, 0.5f * scaleX, 0);
            }
            else
            {
                return new Rect(0.5f * scaleX, 0.5f, 0.25f * scaleX, 0.25f);
            }
        }
        else if (placement == 2)
        {
            if ((dirMask & 0b0100) == 0b0100 && (dirMask & 0b0010) == 0b0010)
            {
                return new Rect(0.5f * scaleX, 0, 0.5f * scaleX, 0.5f);
            }
            else if ((dirMask & 0b0010) == 0b0010)
            {
                return new Rect(0.5f * scaleX, 0.5f, 0.5f * scaleX, 0);
            }
            else if ((dirMask & 0b0100) == 0b0100)
            {
                return new Rect(0.5f * scaleX, 0, 0, 0.5f);
            }
            else
            {
                return new Rect(0.5f * scaleX, 0.25f, 0.25f * scaleX, 0.25f);
            }
        }
        else if (placement == 3)
        {
            if ((dirMask & 0b1000) == 0b1000 && (dirMask & 0b0100) == 0b0100)
            {
                return new Rect(0.0f, 0.0f, 0.5f * scaleX, 0.5f);
            }
            else if ((dirMask & 0b0100) == 0b0100)
            {
                return new Rect(0.5f * scaleX, 0, 0, 0.5f);
            }
            else if ((dirMask & 0b1000) == 0b1000)
            {
                return new Rect(0.0f, 0.5f, 0.5f * scaleX, 0);
            }
            else
            {
                return new Rect(0.25f * scaleX, 0.25f, 0.25f * scaleX, 0.25f);
            }
        }
        // Only reached for placements outside 0..3, which BuildMesh never passes.
        return new Rect(0, 0, 0, 0);
    }

    public void BuildMesh(int enabledMask)
    {
        EnsureMesh();
        if (meshBuilder == null)
        {
            meshBuilder = new MeshBuilder();
        }
        meshBuilder.Clear();
        
        mesh.Clear();

        var scale = 0.5f;
        var corners = new[]
        {
            new Vector3(-scale,  scale), // left up    0 
            new Vector3( scale,  scale), // right up   1
            new Vector3( scale, -scale), // right down 2
            new Vector3(-scale, -scale), // left down  3
        };

        for (int i = 0; i < corners.Length; i++)
        {
            // The test does not depend on i, so with onlyDoCorners either all four quads are built
            // or none. At least one pair of neighbouring sides must be set; 0b0101 alone builds
            // nothing.
            if (onlyDoCorners)
            {
                bool skip = true;

                if ((enabledMask & 0b0001) == 0b0001 && (enabledMask & 0b0010) == 0b0010) skip = false;
                if ((enabledMask & 0b0010) == 0b0010 && (enabledMask & 0b0100) == 0b0100) skip = false;
                if ((enabledMask & 0b0100) == 0b0100 && (enabledMask & 0b1000) == 0b1000) skip = false;
                if ((enabledMask & 0b1000) == 0b1000 && (enabledMask & 0b0001) == 0b0001) skip = false;

                if (skip)
                {
                    continue;
                }
            }
            // Places each quad at its corner point, scaled to half size.
            var matrix = Matrix4x4.TRS(
                corners[i],
                Quaternion.identity,
                Vector3.one * 0.5f
            );
            // When the down bit is set, the two bottom quads are stretched to 1.25 times their
            // height. They are also moved down by InverseLerp(1, 2, 1.25) = 0.25 local units,
            // which is 0.125 after the half scale.
            if (i == 2 || i == 3)
            {
                if ((enabledMask & 0b0100) == 0b0100)
                {
                    matrix *= Matrix4x4.TRS(
                        new Vector3(0, -Mathf.InverseLerp(1,2,1.25f), 0),
                        Quaternion.identity, 
                        new Vector3(1, 1.25f, 1)
                    );
                }
            }
            meshBuilder.AddQuad(ref matrix, Vector2.one, GetTexcoords(enabledMask, i), Color.white);
        }

        meshBuilder.ApplyToMesh(mesh);
    }

    /// <summary>
    /// Appends a triangle fan around center whose rim runs p0, p1, p2, with segments extra points
    /// on each leg. The centre gets red 0 and the rim red 1, and UVs copy positions. It adds 2 *
    /// segments + 4 vertices and two fewer triangles; for example, segments 2 gives 8 vertices and
    /// 6 triangles.
    /// </summary>
    private void CreateCorner(Vector2 center, Vector2 p0, Vector2 p1, Vector2 p2, int segments, bool bend)
    {
        var start = meshBuilder.vertices.Count;

        meshBuilder.vertices.Add(center);
        meshBuilder.colors.Add(new Color(0,0,0,0));
        meshBuilder.vertices.Add(p0);
        meshBuilder.colors.Add(new Color(1, 0, 0, 0));

        var f = 1f / (segments + 1);
        for (int i = 0; i < segments; i++)
        {
            meshBuilder.vertices.Add( Vector2.Lerp(p0, p1, i * f));
            meshBuilder.colors.Add(new Color(1, 0, 0, 0));
        }

        meshBuilder.vertices.Add(p1);
        meshBuilder.colors.Add(new Color(1, 0, 0, 0));
        for (int i = 0; i < segments; i++)
        {
            meshBuilder.vertices.Add( Vector2.Lerp(p1, p2, i * f));
            meshBuilder.colors.Add(new Color(1, 0, 0, 0));
        }

        meshBuilder.vertices.Add(p2);
        meshBuilder.colors.Add(new Color(1, 0, 0, 0));

        var length = meshBuilder.vertices.Count - start;

        for (int i = 0; i < length; i++)
        {
            meshBuilder.uvs.Add(meshBuilder.vertices[start + i]);
        }

        for (int i = 0; i < length - 2; i++)
        {
            meshBuilder.triangles.Add(start);
            meshBuilder.triangles.Add(start + i + 1);
            meshBuilder.triangles.Add(start + i + 2);
        }

        // With bend, every rim vertex becomes the unit vector pointing from center towards it,
        // which is a point one unit from the origin.
        if (bend)
        {
            for (int i = 0; i < length - 1; i++)
            {
                var vi = start + 1 + i;
                var dir = (Vector2)(meshBuilder.vertices[vi] - (Vector3) center);
                meshBuilder.vertices[vi] = dir.normalized;
            }
        }
    }
}
