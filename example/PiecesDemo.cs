/*
 * Places a red group and a green group, then runs frames until a sprite shows the blink material,
 * or 40 frames pass. It prints the blinking pieces, then sets the simulation running and prints
 * every sprite again. It then merges pieces into a PieceMerger on one red piece. Each frame it
 * prints positions, whether each outline is active and which merge sounds are playing, until all
 * the outlines taken are inactive again.
 */
using System;
using System.Collections.Generic;
using ECS;
using UnityEngine;

/// <summary>
/// The match hint blinking a group while the simulation is idle, and pieces sliding
/// onto a merger with a pooled outline and one sound a frame.
/// </summary>
public static class PiecesDemo
{
    public static readonly Color Red = new Color(1, 0, 0, 1);
    public static readonly Color Green = new Color(0, 1, 0, 1);

    public static void Run(Level level)
    {
        // Indices 0..2 are the red group 1 along y = 0, and indices 3..4 are the green group 2 at
        // x = 0.
        var pieces = AddGroup(level, Pieces.Red, Red, 1, (0, 0), (1, 0), (2, 0));
        pieces.AddRange(AddGroup(level, Pieces.Green, Green, 2, (0, 1), (0, 2)));
        int frames = 0;
        // frames counts the frames run, stopping at 40 or at the first blinking sprite.
        do
        {
            level.Frames(1);
        }
        while (++frames < 40 && !pieces.Exists(IsBlinking));
        level.Frames(2);
        Console.WriteLine($"hint: sprites start blinking {frames} frames after the pieces came; 2 frames on:");
        foreach (var piece in pieces.FindAll(IsBlinking))
        {
            Console.WriteLine($"hint: group {piece.GetComponent<Matchable>().MatchGroup} blinks, {Describe(piece)} sprite {Sprite(piece).Color} material {Sprite(piece).materialIndex}");
        }
        // Starts the simulation and prints every sprite's colour and material afterwards.
        level.Simulation.IsRunning = true;
        foreach (var piece in pieces)
        {
            Console.WriteLine($"simulation running: {Describe(piece)} sprite {Sprite(piece).Color} material {Sprite(piece).materialIndex}");
        }

        // The merger sits on pieces[1], the red piece at (1,0). The first merge brings in both
        // other red pieces, one of them with Power. Three frames later the first green piece comes
        // in alone.
        var merger = pieces[1].AddComponent<PieceMerger>();
        pieces[0].AddComponent<Power>();
        Merge(level, merger, pieces[0], pieces[2]);
        level.Frames(3);
        Merge(level, merger, pieces[3]);
    }

    /// <summary>
    /// Pieces of one match group, as big as the number of cells, at those cells.
    /// </summary>
    public static List<Entity> AddGroup(Level level, EntityType type, Color color, int group, params (int x, int y)[] cells)
    {
        var pieces = new List<Entity>();
        foreach (var (x, y) in cells)
        {
            // Every piece gets the whole group's cell count as its GroupSize, for example 3 for
            // each red piece.
            pieces.Add(level.AddPiece(type, x, y, color, group, cells.Length));
        }
        return pieces;
    }

    public static UISprite Sprite(Entity piece)
    {
        return piece.GetComponent<Renderable>().Transform.GetChild(0).GetComponent<UISprite>();
    }

    public static bool IsBlinking(Entity piece)
    {
        // This demo counts material index 3 as the blink.
        return Sprite(piece).materialIndex == 3;
    }

    /// <summary>
    /// The pool's outline last put on the piece, or null.
    /// </summary>
    public static GameObject Outline(Entity piece)
    {
        var transform = piece.GetComponent<Renderable>().Transform;
        // Scans from the last child, so the most recently added outline is found.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).name == "outline")
            {
                return transform.GetChild(i).gameObject;
            }
        }
        return null;
    }

    private static void Merge(Level level, PieceMerger merger, params Entity[] merged)
    {
        foreach (var piece in merged)
        {
            // Velocity is added before the merge, and each frame prints whether it is still
            // present.
            piece.AddComponent<Velocity>();
            merger.Merge(piece);
            Console.WriteLine($"merge: {Describe(piece)} (Power {piece.GetComponent<Power>() != null}, Velocity {piece.GetComponent<Velocity>() != null}) into {Describe(merger.Entity)}");
        }
        level.Frames(1);
        // Outlines are collected once, after one frame, and the same objects are followed
        // afterwards.
        var outlines = Array.ConvertAll(merged, Outline);
        // The loop continues until no collected outline is active.
        for (int frame = 1; ; frame++)
        {
            var line = $"  frame {frame}:";
            for (int i = 0; i < merged.Length; i++)
            {
                var piece = merged[i];
                var outline = outlines[i];
                line += $" {piece.GetComponent<Identifiable>().Id.Id} at {piece.GetComponent<Transform2d>().Position}, outline {outline.GetInstanceID()} {(outline.activeSelf ? "taken from" : "back in")} the pool, Velocity {piece.GetComponent<Velocity>() != null};";
            }
            line += " playing:";
            foreach (var sound in new[] { level.MergeSound, level.MergePowerSound })
            {
                // Reads the AudioSource on each sound object and prints the clip name only while
                // it plays.
                var source = sound.Sound.GetComponent<AudioSource>();
                line += source.isPlaying ? " " + source.clip.name : "";
            }
            Console.WriteLine(line);
            if (!Array.Exists(outlines, outline => outline.activeSelf))
            {
                return;
            }
            level.Frames(1);
        }
    }

    private static string Describe(Entity piece)
    {
        return $"{piece.GetComponent<Identifiable>().Id.Id} {piece.GetComponent<Transform2d>().Position}";
    }
}
