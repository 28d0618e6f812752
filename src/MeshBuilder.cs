using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects vertices, uvs, colours and triangles, then writes them into a Mesh.
/// </summary>
public class MeshBuilder
{
    public readonly List<Vector3> vertices = new List<Vector3>();
    public readonly List<Vector2> uvs = new List<Vector2>();
    public readonly List<Color> colors = new List<Color>();
    public readonly List<int> triangles = new List<int>();

    public void Clear()
    {
        vertices.Clear();
        uvs.Clear();
        colors.Clear();
        triangles.Clear();
    }

    /// <summary>
    /// Adds a quad at m × (±size.x, ±size.y, 0): size is a half extent. The uvs take the rect's
    /// corners, in the same order as the vertices.
    /// </summary>
    public void AddQuad(ref Matrix4x4 m, Vector2 size, Rect uv, Color c)
    {
        var start = vertices.Count;
        vertices.Add(m.MultiplyPoint3x4(new Vector3(-size.x, -size.y, 0)));
        vertices.Add(m.MultiplyPoint3x4(new Vector3(-size.x, size.y, 0)));
        vertices.Add(m.MultiplyPoint3x4(new Vector3(size.x, size.y, 0)));
        vertices.Add(m.MultiplyPoint3x4(new Vector3(size.x, -size.y, 0)));

        uvs.Add(new Vector2(uv.x, uv.y));
        uvs.Add(new Vector2(uv.x, uv.y + uv.height));
        uvs.Add(new Vector2(uv.x + uv.width, uv.y + uv.height));
        uvs.Add(new Vector2(uv.x + uv.width, uv.y));

        for (int i = 0; i < 4; i++)
        {
            colors.Add(c);
        }

        triangles.Add(start);
        triangles.Add(start + 1);
        triangles.Add(start + 2);
        triangles.Add(start);
        triangles.Add(start + 2);
        triangles.Add(start + 3);
    }

    public void TransformVertices(ref Matrix4x4 m)
    {
        for (int i = 0; i < vertices.Count; i++)
        {
            vertices[i] = m.MultiplyPoint3x4(vertices[i]);
        }
    }

    public void ApplyToMesh(Mesh mesh)
    {
        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.colors = colors.ToArray();
        mesh.triangles = triangles.ToArray();
    }
}
