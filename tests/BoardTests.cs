/*
 * Builds small boards through Level, runs frames and checks the meshes the board systems put under
 * the level's object: the edge outline, the per-cell background and the spreadable tile mesh. It
 * also checks that each mesh rebuilds when a cell or tuning field changes and stays as it is
 * otherwise. The last test drives an ECS World directly to pin down when a system hears of an
 * entity joining or leaving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ECS;
using UnityEngine;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// Finds the one mesh filter with this name among the level object's children; Single throws if
    /// there is none or more than one.
    /// </summary>
    private static Mesh BoardMesh(Level level, string name)
    {
        var filters = new List<MeshFilter>();
        level.GameObject.GetComponentsInChildren(filters);
        return filters.Single(f => f.name == name).sharedMesh;
    }

    /// <summary>
    /// Setting maxRandomWidth to 0 fixes the edge width, so strip coordinates can be asserted
    /// exactly; one frame then builds the meshes.
    /// </summary>
    private static Level SmoothBoard(params (int x, int y)[] cells)
    {
        var level = new Level();
        Build.Set(level.BoardEdge, ("maxRandomWidth", 0f));
        foreach (var (x, y) in cells)
        {
            level.AddCell(x, y);
        }
        level.Frames(1);
        return level;
    }

    [Fact]
    public void BoardEdgeOutlinesOneCellWithFourStripsAndCornersAndRebuildsWhenItGoes()
    {
        var level = SmoothBoard((2, 1));
        var mesh = BoardMesh(level, "_BoardMesh");

        // Four sides, each a 22-vertex strip plus a 4-vertex corner, with 20 and 2 triangles; the
        // first 22 vertices are the right strip.
        Assert.Equal(4 * (11 * 2 + 4), mesh.vertices.Length);
        Assert.Equal(4 * (10 * 2 + 2), mesh.triangles.Length / 3);
        var rightStrip = mesh.vertices.Take(22).ToArray();
        // Cell (2, 1) spans x 150 to 250, so the right strip starts at its side and reaches 10
        // units out.
        Assert.Equal(250f, rightStrip.Min(v => v.x), 3);
        Assert.Equal(260f, rightStrip.Max(v => v.x), 3);

        // Removing the board edge entity empties the same mesh object on the next frame rather
        // than replacing it.
        level.World.GetSystem<CCBBoardEdge>().Entities[0].Remove();
        level.Frames(1);
        Assert.Empty(mesh.vertices);
        Assert.Empty(mesh.triangles);
    }

    [Fact]
    public void CellBackgroundTakesEachCellsTextureColumnAndRebuildsWithoutARemovedCell()
    {
        var level = SmoothBoard((0, 0), (1, 0), (0, 1), (1, 1), (2, 2));
        var mesh = BoardMesh(level, "_CellBackground");

        // One 4-vertex quad per cell.
        Assert.Equal(5 * 4, mesh.vertices.Length);
        for (int i = 0; i < mesh.vertices.Length; i += 4)
        {
            var quad = mesh.vertices.Skip(i).Take(4).ToArray();
            // Quads are 100 units wide and centred at cell coordinates times 100, so the rounded
            // centre over 100 gives back the cell.
            int x = (int)Math.Round(quad.Average(v => v.x) / 100);
            int y = (int)Math.Round(quad.Average(v => v.y) / 100);
            Assert.Equal(100f, quad.Max(v => v.x) - quad.Min(v => v.x), 3);
            // The texture column cycles over three: for cell (1, 0) it is (0 + 1 * 2) % 3 = 2, so
            // that quad's u runs from 2/3 to 1.
            var column = (y + (x % 2) * 2) % 3;
            var uvs = mesh.uv.Skip(i).Take(4).ToArray();
            Assert.Equal(column / 3f, uvs.Min(uv => uv.x), 3);
            Assert.Equal((column + 1) / 3f, uvs.Max(uv => uv.x), 3);
        }

        // The fifth entity is cell (2, 2), whose quad reaches y 250; without it the highest point
        // is the top of row 1 at 150.
        level.CellBackground.Entities[4].Remove();
        level.Frames(1);
        Assert.Equal(4 * 4, mesh.vertices.Length);
        Assert.Equal(150f, mesh.vertices.Max(v => v.y), 3);
    }

    [Fact]
    public void SpreadableMeshTakesTexcoordsFromTheMaskAndStretchesTheBottom()
    {
        var tile = new GameObject("tile").AddComponent<SpreadableMesh>();
        var mesh = tile.GetComponent<MeshFilter>().sharedMesh;

        // Mask 0b1001 gives four quads (16 vertices); the first quad's texcoords cover u 0 to 0.25
        // and v 0.5 to 1.
        tile.BuildMesh(0b1001);
        Assert.Equal(16, mesh.vertices.Length);
        Assert.Equal(new Vector2(0, 0.5f), new Vector2(mesh.uv.Take(4).Min(uv => uv.x), mesh.uv.Take(4).Min(uv => uv.y)));
        Assert.Equal(new Vector2(0.25f, 1f), new Vector2(mesh.uv.Take(4).Max(uv => uv.x), mesh.uv.Take(4).Max(uv => uv.y)));
        // Vertices from index 8 on are the bottom quads; here they reach y -1.
        Assert.Equal(-1f, mesh.vertices.Skip(8).Min(v => v.y), 3);

        tile.BuildMesh(0b0100);
        // With mask 0b0100 the bottom quads stretch down to -1.25 and top out at 0.
        Assert.Equal(-1.25f, mesh.vertices.Skip(8).Min(v => v.y), 3);
        Assert.Equal(0f, mesh.vertices.Skip(8).Max(v => v.y), 3);
    }

    [Theory]
    [InlineData(0b0101, 0)]
    [InlineData(0b0011, 4)]
    [InlineData(0b0110, 4)]
    [InlineData(0b1100, 4)]
    public void SpreadableMeshOnlyDoCornersNeedsTwoAdjacentDirections(int mask, int quads)
    {
        var tile = new GameObject("tile").AddComponent<SpreadableMesh>();
        tile.onlyDoCorners = true;
        tile.BuildMesh(mask);
        Assert.Equal(quads * 4, tile.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BoardEdgeShortensTheStripIntoAnInnerCornerWhereADiagonalCellExists(bool diagonal)
    {
        var cells = diagonal ? new[] { (0, 0), (0, 1), (1, 1) } : new[] { (0, 0), (0, 1) };
        var level = new Level();
        // One subdivision and a fixed width make every vertex position exact.
        Build.Set(level.BoardEdge, ("maxRandomWidth", 0f), ("subDivisions", 1));
        foreach (var (x, y) in cells)
        {
            level.AddCell(x, y);
        }
        level.Frames(1);
        var mesh = BoardMesh(level, "_BoardMesh");

        // (50, 40) lies on the right side of cell (0, 0), 10 units below the corner (50, 50) it
        // shares diagonally with cell (1, 1); a vertex is there only when that cell exists.
        var corner = Enumerable.Range(0, mesh.vertices.Length)
            .Where(i => Math.Abs(mesh.vertices[i].x - 50) < 0.01f && Math.Abs(mesh.vertices[i].y - 40) < 0.01f)
            .ToArray();
        Assert.Equal(diagonal, corner.Length > 0);
        if (diagonal)
        {
            // The inner-corner square of the texture, not the outer one at (0.75, 0.75).
            Assert.Contains(corner, i => mesh.uv[i].x >= 0.25f && mesh.uv[i].x <= 0.5f && mesh.uv[i].y >= 0.5f && mesh.uv[i].y <= 0.75f);
        }
    }

    [Fact]
    public void BoardEdgeRebuildsOnlyWhenATuningFieldChanges()
    {
        var level = SmoothBoard((2, 1));
        var mesh = BoardMesh(level, "_BoardMesh");
        var built = mesh.vertices;

        level.Frames(1);
        // Getting back the same array after an idle frame shows nothing was rebuilt.
        Assert.Same(built, mesh.vertices);

        Build.Set(level.BoardEdge, ("edgeSize", 0.2f));
        level.Frames(1);
        // With edgeSize 0.2 the right strip reaches 270, 20 units past the cell side instead of
        // 10.
        Assert.Equal(270f, mesh.vertices.Take(22).Max(v => v.x), 3);
    }

    /// <summary>
    /// Records what a system sees of the entities that have BoardPosition and Cell.
    /// </summary>
    private class CellRecorder : ECS.System
    {
        /// <summary>
        /// Each entry names the entity by its BoardPosition x.
        /// </summary>
        public readonly List<string> Log = new List<string>();

        protected override void SetComponentTypes(ComponentList components)
        {
            components.Add<BoardPosition>().Add<Cell>();
        }

        protected override void EntityAdded(Entity e)
        {
            Log.Add("added " + e.GetComponent<BoardPosition>().Position.x);
        }

        protected override void EntityRemoved(Entity e)
        {
            // Also records whether the entity is still in Entities while EntityRemoved runs.
            Log.Add($"removed {e.GetComponent<BoardPosition>().Position.x} listed {Entities.Contains(e)}");
        }
    }

    [Fact]
    public void EntitiesJoinASystemWithTheirLastComponentAndLeaveStillListedAndReadable()
    {
        // Entity 1 has both components before the system exists; entity 2 gains Cell only after
        // the system is created, then loses it.
        var world = new World();
        var early = world.CreateEntity();
        early.AddComponent<BoardPosition>().Position = new Point(1, 0);
        early.AddComponent<Cell>();
        var partial = world.CreateEntity();
        partial.AddComponent<BoardPosition>().Position = new Point(2, 0);

        var recorder = world.CreateSystem<CellRecorder>();
        partial.AddComponent<Cell>();
        partial.RemoveComponent<Cell>();
        early.Remove();

        // The system picks up the existing entity when it is created and adds the second when its
        // last needed component arrives. Both ways of leaving, losing a component and removing the
        // entity, are reported while the entity is still listed.
        Assert.Equal(new[] { "added 1", "added 2", "removed 2 listed True", "removed 1 listed True" }, recorder.Log);
        Assert.Empty(recorder.Entities);
        // Components stay readable on an entity after Remove.
        Assert.NotNull(early.GetComponent<BoardPosition>());
    }
}
