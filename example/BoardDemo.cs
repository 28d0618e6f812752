/*
 * Builds an L-shaped board of six cells, runs a frame, then prints every mesh under the level
 * object with its vertex count, triangle count and bounds. It then removes one cell and prints the
 * meshes again. After that it builds a SpreadableMesh for four masks, first with onlyDoCorners off
 * and then on, and prints each quad's position bounds and UV bounds. Quads are read as runs of
 * four vertices. Bounds is the shared helper that reduces a run of points to its 2D min and max
 * corners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board's outline and cell background meshes, and spreadable tiles.
/// </summary>
public static class BoardDemo
{
    public static void Run(Level level)
    {
        // An L-shaped board: three cells wide at the bottom, three high on the left.
        var cells = new List<ECS.Entity>();
        foreach (var (x, y) in new[] { (0, 0), (1, 0), (2, 0), (0, 1), (1, 1), (0, 2) })
        {
            cells.Add(level.AddCell(x, y));
        }
        // The meshes are printed only after a frame has run on the new cells.
        level.Frames(1);
        PrintMeshes(level, "board of 6 cells");

        // Index 4 follows the order of the coordinate array, so it is the cell at (1,1).
        cells[4].Remove();
        level.Frames(1);
        PrintMeshes(level, "cell (1,1) removed");

        var tile = new GameObject("tile").AddComponent<SpreadableMesh>();
        foreach (var onlyDoCorners in new[] { false, true })
        {
            tile.onlyDoCorners = onlyDoCorners;
            // Each mask is a four-bit value printed zero-padded, so 0b0101 prints as "0101".
            foreach (var mask in new[] { 0b0000, 0b0101, 0b0011, 0b1111 })
            {
                tile.BuildMesh(mask);
                var mesh = tile.GetComponent<MeshFilter>().sharedMesh;
                Console.WriteLine($"spreadable mask {Convert.ToString(mask, 2).PadLeft(4, '0')} onlyDoCorners {onlyDoCorners}: {mesh.vertices.Length / 4} quads");
                // Steps by four because each quad is taken as four consecutive vertices, which is
                // also how vertices.Length / 4 counts quads above.
                for (int i = 0; i < mesh.vertices.Length; i += 4)
                {
                    // UVs are Vector2, so they are converted to Vector3 to fit Bounds; the same
                    // index i picks out this quad's four UVs.
                    Console.WriteLine($"  quad {Bounds(mesh.vertices, i, 4)} uv {Bounds(Array.ConvertAll(mesh.uv, uv => (Vector3)uv), i, 4)}");
                }
            }
        }
    }

    private static void PrintMeshes(Level level, string title)
    {
        var filters = new List<MeshFilter>();
        // Fills the list with the filters on the level object and all its descendants.
        level.GameObject.GetComponentsInChildren(filters);
        foreach (var filter in filters)
        {
            var mesh = filter.sharedMesh;
            Console.WriteLine($"{title}: {filter.name} has {mesh.vertices.Length} vertices, {mesh.triangles.Length / 3} triangles, bounds {Bounds(mesh.vertices, 0, mesh.vertices.Length)}");
        }
    }

    /// <summary>
    /// The min and max corners of count points from start.
    /// </summary>
    public static string Bounds(Vector3[] points, int start, int count)
    {
        // Both corners start at the first point, so start must be in range. With count 0 the
        // result is that single point.
        var min = points[start];
        var max = points[start];
        for (int i = start; i < start + count; i++)
        {
            // z is set to 0 because only x and y are printed; for example, points (0,0), (2,1) and
            // (1,3) give (0,0)..(2,3).
            min = new Vector3(Math.Min(min.x, points[i].x), Math.Min(min.y, points[i].y), 0);
            max = new Vector3(Math.Max(max.x, points[i].x), Math.Max(max.y, points[i].y), 0);
        }
        return $"{(Vector2)min}..{(Vector2)max}";
    }
}
