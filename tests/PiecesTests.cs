/*
 * Builds levels of pieces through PiecesDemo and steps frames to check three behaviours. The match
 * hint blinks a group of pieces after a delay; the merger slides pieces onto itself with pooled
 * outlines and merge sounds; the render system spawns, places and destroys piece objects. Blinking
 * is read from each sprite's material index and colour, and object lifetimes from Probe's
 * counters.
 */
using System.Collections.Generic;
using ECS;
using UnityEngine;
using Xunit;

/// <summary>
/// The match hint and the merge, and the render rules they rest on.
/// </summary>
public class PiecesTests
{
    /// <summary>
    /// Opaque blue, used for the merger and the blue group.
    /// </summary>
    private static readonly Color Blue = new Color(0, 0, 1, 1);

    /// <summary>
    /// Min and max delay of 1 make the hint's wait fixed, so the frame counts below hold on every
    /// run.
    /// </summary>
    private static Level HintLevel()
    {
        var level = new Level();
        level.MatchHint.delayMin = 1;
        level.MatchHint.delayMax = 1;
        return level;
    }

    private static List<Entity> Reds(Level level)
    {
        // Three red pieces in a row at y 0.
        return PiecesDemo.AddGroup(level, Pieces.Red, PiecesDemo.Red, 1, (0, 0), (1, 0), (2, 0));
    }

    /// <summary>
    /// Blinking sprites have material 3 and a colour other than the piece's; the others show
    /// the piece's own.
    /// </summary>
    private static void AssertBlinking(bool blinking, List<Entity> pieces)
    {
        foreach (var piece in pieces)
        {
            var sprite = PiecesDemo.Sprite(piece);
            Assert.Equal(blinking ? 3 : 0, sprite.materialIndex);
            // The piece's colour comes from its Colorable and the sprite's from the renderer; they
            // differ only while blinking.
            Assert.Equal(blinking, !sprite.Color.Equals(piece.GetComponent<Colorable>().Color));
        }
    }

    private static AudioSource Source(SoundReference sound)
    {
        return sound.Sound.GetComponent<AudioSource>();
    }

    [Fact]
    public void MatchHint_BlinksOneBigEnoughGroupAfterTheDelay_UntilTheSimulationRuns()
    {
        var level = HintLevel();
        var reds = Reds(level);
        // Reds and blues are groups of three; greens has only two.
        var blues = PiecesDemo.AddGroup(level, Pieces.Blue, Blue, 2, (0, 1), (1, 1), (2, 1));
        var greens = PiecesDemo.AddGroup(level, Pieces.Green, PiecesDemo.Green, 3, (0, 2), (1, 2));
        var all = new List<Entity>(reds);
        all.AddRange(blues);
        all.AddRange(greens);

        // Nothing blinks after 9 frames; one group blinks after 13.
        level.Frames(9);
        AssertBlinking(false, all);

        level.Frames(4);
        // Either three-piece group may be picked, but only one blinks; the two greens never do.
        var chosen = PiecesDemo.IsBlinking(reds[0]) ? reds : blues;
        AssertBlinking(true, chosen);
        AssertBlinking(false, chosen == reds ? blues : reds);
        AssertBlinking(false, greens);

        level.Simulation.IsRunning = true;
        // Starting the simulation clears the blink at once, without a frame, and the hint stays
        // off while it runs.
        AssertBlinking(false, all);
        for (int i = 0; i < 30; i++)
        {
            level.Frames(1);
            AssertBlinking(false, all);
        }
    }

    [Fact]
    public void MatchHint_BlinksNothingWithoutAGroupBigEnough()
    {
        var level = HintLevel();
        var pieces = PiecesDemo.AddGroup(level, Pieces.Green, PiecesDemo.Green, 2, (0, 0), (1, 0));
        // A lone blue beside two greens: no group reaches three.
        pieces.Add(level.AddPiece(Pieces.Blue, 2, 0, Blue));
        for (int i = 0; i < 40; i++)
        {
            level.Frames(1);
            AssertBlinking(false, pieces);
        }
    }

    [Fact]
    public void MatchHint_StepsNothingWhileDisabled_AndRestoresAfterItsBlinks()
    {
        var level = HintLevel();
        var reds = Reds(level);
        bool enabled = false;
        // While EnabledFunction returns false the hint's timer does not advance, so after enabling
        // the same 9 and 13 frame marks apply.
        level.MatchHint.EnabledFunction = () => enabled;
        for (int i = 0; i < 30; i++)
        {
            level.Frames(1);
            AssertBlinking(false, reds);
        }

        enabled = true;
        level.Frames(9);
        AssertBlinking(false, reds);
        level.Frames(4);
        AssertBlinking(true, reds);

        enabled = false;
        var color = PiecesDemo.Sprite(reds[0]).Color;
        level.Frames(10);
        // Disabled mid-blink, the hint is frozen: the pieces keep blinking with the same colour.
        AssertBlinking(true, reds);
        Assert.Equal(color, PiecesDemo.Sprite(reds[0]).Color);

        enabled = true;
        // Re-enabled, the blink finishes within 12 frames and the pieces get back their own
        // colours and material.
        level.Frames(12);
        AssertBlinking(false, reds);
    }

    [Fact]
    public void Merge_SlidesPiecesOntoTheMergerWithPooledOutlines_PlayingOneSoundAFrame()
    {
        var level = new Level();
        // The merger is a big piece at cell (1, 1), which is position (100, 100).
        var merger = level.AddPiece(Pieces.Big, 1, 1, Blue).AddComponent<PieceMerger>();
        var power = level.AddPiece(Pieces.Red, 0, 0, PiecesDemo.Red);
        // Power makes this merge play the power sound; its Velocity is stripped when it is merged.
        power.AddComponent<Power>();
        power.AddComponent<Velocity>();
        var plain = level.AddPiece(Pieces.Red, 3, 1, PiecesDemo.Red);
        var late = level.AddPiece(Pieces.Green, 1, 3, PiecesDemo.Green);
        level.Frames(1);

        merger.Merge(power);
        merger.Merge(plain);
        level.Frames(1);
        // Each merged piece gets its own outline from the pool, shown in the frame after Merge.
        Assert.Null(power.GetComponent<Velocity>());
        var outlines = new[] { PiecesDemo.Outline(power), PiecesDemo.Outline(plain) };
        Assert.NotSame(outlines[0], outlines[1]);
        Assert.All(outlines, outline => Assert.True(outline.activeSelf));
        // A frame with a Power piece plays only the power sound.
        Assert.True(Source(level.MergePowerSound).isPlaying);
        Assert.False(Source(level.MergeSound).isPlaying);

        level.Frames(8);
        // Eight frames later both pieces sit on the merger, the outlines are back in the pool and
        // both sounds have stopped.
        Assert.Equal(new Vector2(100, 100), power.GetComponent<Transform2d>().Position);
        Assert.Equal(new Vector2(100, 100), plain.GetComponent<Transform2d>().Position);
        Assert.All(outlines, outline => Assert.False(outline.activeSelf));
        Assert.False(Source(level.MergePowerSound).isPlaying);
        Assert.False(Source(level.MergeSound).isPlaying);

        merger.Merge(late);
        level.Frames(1);
        // The late piece reuses one of the two returned outlines and, with no Power piece, plays
        // the plain sound.
        Assert.Contains(PiecesDemo.Outline(late), outlines);
        Assert.True(Source(level.MergeSound).isPlaying);
        Assert.False(Source(level.MergePowerSound).isPlaying);
    }

    [Fact]
    public void Merge_RemovingTheMergerReturnsTheOutlineAndStopsMerging()
    {
        var level = new Level();
        var merger = level.AddPiece(Pieces.Big, 1, 0, Blue).AddComponent<PieceMerger>();
        var piece = level.AddPiece(Pieces.Red, 0, 0, PiecesDemo.Red);
        var other = level.AddPiece(Pieces.Red, 2, 0, PiecesDemo.Red);
        other.AddComponent<Velocity>();
        level.Frames(1);
        merger.Merge(piece);
        level.Frames(2);
        var outline = PiecesDemo.Outline(piece);
        Assert.True(outline.activeSelf);

        // Removing the merger hides the piece's outline at once.
        merger.Entity.Remove();
        Assert.False(outline.activeSelf);
        var position = piece.GetComponent<Transform2d>().Position;
        // Merge on a removed merger does nothing: the first piece stays put, the other keeps its
        // Velocity and gets no outline.
        merger.Merge(other);
        level.Frames(5);
        Assert.Equal(position, piece.GetComponent<Transform2d>().Position);
        Assert.NotNull(other.GetComponent<Velocity>());
        Assert.Null(PiecesDemo.Outline(other));
    }

    [Fact]
    public void Merge_ReusesNoOutlineDestroyedWithARemovedMergedPiece()
    {
        var level = new Level();
        var merger = level.AddPiece(Pieces.Big, 1, 0, Blue).AddComponent<PieceMerger>();
        var first = level.AddPiece(Pieces.Red, 0, 0, PiecesDemo.Red);
        var second = level.AddPiece(Pieces.Red, 2, 0, PiecesDemo.Red);
        level.Frames(1);
        merger.Merge(first);
        level.Frames(1);
        // The probe marks the outline that is destroyed with the first piece.
        PiecesDemo.Outline(first).AddComponent<Probe>();
        level.Frames(8);
        first.Remove();

        merger.Merge(second);
        level.Frames(1);
        // Only the outline that was on the removed piece can have gone with it, and it has the probe.
        var outline = PiecesDemo.Outline(second);
        // If the pool handed out the probed outline, its existing probe is used; otherwise a new
        // one is added.
        var probe = outline.GetComponent<Probe>() ?? outline.AddComponent<Probe>();
        int updates = probe.Updates;
        level.Frames(1);
        Assert.True(probe.Updates > updates, "the pool gave out an outline destroyed with its piece");
    }

    /// <summary>
    /// Records the visual calls it gets and its updates, which stop once it is destroyed.
    /// </summary>
    private class Probe : MonoBehaviour, IVisualComponent
    {
        /// <summary>
        /// The entity passed to Create, and counts of Destroy calls and Update calls.
        /// </summary>
        public Entity Created;
        public int Destroyed;
        public int Updates;

        public void Create(Entity entity)
        {
            Created = entity;
        }

        public void Destroy()
        {
            Destroyed++;
        }

        /// <summary>
        /// Unity calls Update only on live, enabled components, so the count stops once the object
        /// is destroyed.
        /// </summary>
        private void Update()
        {
            Updates++;
        }
    }

    [Fact]
    public void Render_SpawnsOnStep_PlacesByTransform2d_AndDestroysOnRemoval()
    {
        var level = new Level();
        // Adding the probe to the prefab puts one on every spawned red piece object.
        level.Render.Database.GetPrefab(Pieces.Red).AddComponent<Probe>();
        var piece = level.AddPiece(Pieces.Red, 1, 2, PiecesDemo.Red);
        var renderable = piece.GetComponent<Renderable>();
        var changes = new List<Renderable>();
        renderable.GameObjectChanged += changes.Add;
        Assert.Null(renderable.GameObject);

        // Two zero-time updates spawn the object; GameObjectChanged fires once, with the
        // renderable.
        level.World.Update(0);
        level.World.Update(0);
        Assert.Equal(new[] { renderable }, changes);
        var go = renderable.GameObject;
        var probe = go.GetComponent<Probe>();
        Assert.Same(piece, probe.Created);
        Assert.Equal(PiecesDemo.Red, PiecesDemo.Sprite(piece).Color);
        // Cell (1, 2) places the object at (100, 200, 0).
        Assert.Equal(new Vector3(100, 200, 0), go.transform.localPosition);

        go.transform.localPosition = new Vector3(0, 0, 5);
        piece.GetComponent<Transform2d>().Position = new Vector2(30, 40);
        level.Frames(1);
        // Transform2d sets x and y each frame; the z set on the transform is kept.
        Assert.Equal(new Vector3(30, 40, 5), go.transform.localPosition);
        Assert.Equal(1, probe.Updates);

        piece.Remove();
        level.Frames(1);
        // After removal the renderable still refers to the object, Destroy has been called once
        // and Update no longer runs.
        Assert.Same(go, renderable.GameObject);
        Assert.Equal(1, probe.Destroyed);
        Assert.Equal(1, probe.Updates);
    }
}
