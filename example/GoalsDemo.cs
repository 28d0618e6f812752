/*
 * Adds three collect goals and shows the characters built from them. It prints each character's
 * goals, icon labels and animators, then runs phases of collecting pieces. After each collection,
 * Watch steps frames and prints only what changed since the last frame. It compares against the
 * static seen dictionary, keyed by the object being watched. Bubbles under the holder are tracked
 * in a second static dictionary, from their first position to the farthest they have moved.
 * Handlers hooked to GoalCollected and GoalCompleted print events as they happen. Every time is
 * printed relative to start.
 */
using System;
using System.Collections.Generic;
using ECS;
using UnityEngine;

/// <summary>
/// Characters built from the level's goals, their icons, pieces flying to them through
/// the bubbles, hit-character and into-the-bowl animators, and the characters' reactions.
/// </summary>
public static class GoalsDemo
{
    /// <summary>
    /// Set after Show, so printed times count from when the icons have faded in.
    /// </summary>
    private static float start;
    /// <summary>
    /// Keys are characters (animation name), their Spine components (bowl slots), their transforms
    /// (jump) and bubble transforms (burst), so each object tracks one value.
    /// </summary>
    private static readonly Dictionary<object, string> seen = new Dictionary<object, string>();
    /// <summary>
    /// Per bubble: its position when first seen, and the largest distance from that position so
    /// far.
    /// </summary>
    private static readonly Dictionary<Transform, (Vector3, float)> bubbles = new Dictionary<Transform, (Vector3, float)>();

    public static void Run(Level level)
    {
        var big = AddGoal(level, Pieces.Big, 2);
        var red = AddGoal(level, Pieces.Red, 4);
        var blue = AddGoal(level, Pieces.Blue, 3);
        var holder = Show(level);
        start = Time.time;
        foreach (var character in level.Creator.Characters)
        {
            var c = character;
            var text = $"{c.name}: order {c.Order}, at {(Vector2)c.transform.position}{(c.IsAntagonist ? ", antagonist" : "")}, goals";
            foreach (var goal in c.Goals)
            {
                // Takes the first object placed under the icon's piece location, which is child 0
                // of the icon as built in Characters.Icon.
                var piece = Icons(c).GetIcon(goal).transform.GetChild(0).GetChild(0);
                text += $" {goal.GoalType.Id} {Label(c, goal)} (icon piece scale {piece.localScale.x})";
            }
            c.IterateAnimators<CollectGoalAnimator>(a => text += ", " + a.GetType().Name);
            Console.WriteLine(text);
            // Each handler captures its own c, so the output names the character that received the
            // piece.
            c.GoalCollected += (e, goal) => Print($"{c.name}: {goal.GoalType.Id} piece landed at {(Vector2)e.GetComponent<Renderable>().Transform.position}, label now {Label(c, goal)}");
            c.GoalCompleted += _ => Print($"{c.name}: every goal done, icons fading out");
        }
        // Any character's skeleton would do here, since every character shares one SkeletonData.
        var data = level.Creator.Characters[0].Spine.skeletonData;
        Console.WriteLine($"bowl pose: {data.Animations.Count - 1} other animations now hold {data.FindAnimation("idle").timelines.Count} of its {data.FindAnimation("pose").timelines.Count} timelines");

        // Red starts at 4, so three red leave 1. Blue starts at 3, so two blue leave 1. Big starts
        // at 2, so one big leaves 1. The later single phases bring red, blue and then big to 0.
        Phase(level, holder, 20, red, red, red);
        Phase(level, holder, 20, blue, blue);
        Phase(level, holder, 30, big);
        Phase(level, holder, 30, red);
        Phase(level, holder, 30, blue);
        Print("owl reacts");
        // Index 2 in the creator's list, in the order the creator returns the characters.
        level.Creator.Characters[2].PlayReactionAnimation();
        Watch(level, holder, 20);
        Phase(level, holder, 30, big);
    }

    private static void Phase(Level level, GameObject holder, int frames, params CollectGoal[] goals)
    {
        Collect(level, goals);
        // Reads only goals[0], which needs at least one goal. Each call here passes a single goal,
        // possibly repeated, so AmountLeft is the count after all of them.
        Print($"collected {goals.Length} {goals[0].GoalType.Id}, {goals[0].AmountLeft} left");
        Watch(level, holder, frames);
    }

    private static void Print(string text)
    {
        Console.WriteLine($"  {Time.time - start:0.0}s {text}");
    }

    /// <summary>
    /// Runs frames, printing what changed after each: animations, jumps, bowl slots and bubbles.
    /// </summary>
    private static void Watch(Level level, GameObject holder, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            level.Frames(1);
            foreach (var c in level.Creator.Characters)
            {
                var slots = "";
                foreach (var slot in c.Spine.skeleton.slots)
                {
                    // Only slots whose names start with "slot" are included, with "-" for an empty
                    // slot; for example " cherry - -".
                    slots += slot.data.name.StartsWith("slot") ? " " + (slot.attachment == null ? "-" : slot.attachment.name) : "";
                }
                Changed(c, c.Spine.AnimationName, $"{c.name} plays {c.Spine.AnimationName ?? "nothing"}");
                // Keyed by c.Spine rather than c, so the slot string doesn't overwrite the
                // animation name stored under c.
                c.IterateAnimators<CollectGoalIntoBowl>(a => Changed(c.Spine, slots, $"{c.name} bowl slots:{slots}"));
                // A new key starts from "", so false prints nothing and the message appears once,
                // when the character turns "away".
                Changed(c.transform, c.HasJumpedAway ? "away" : "", $"{c.name} jumps away");
            }
            var live = new List<Transform>();
            for (int j = 0; j < holder.transform.childCount; j++)
            {
                var b = holder.transform.GetChild(j);
                // Only children named "bubble" are tracked.
                if (b.name != "bubble")
                {
                    continue;
                }
                live.Add(b);
                if (!bubbles.ContainsKey(b))
                {
                    bubbles[b] = (b.position, 0);
                    Print($"bubble made at {(Vector2)b.position}");
                }
                var (from, max) = bubbles[b];
                var offset = b.position - from;
                // The distance is measured in the x-y plane.
                bubbles[b] = (from, Math.Max(max, (float)Math.Sqrt(offset.x * offset.x + offset.y * offset.y)));
                // max is the value read before this frame's update, so the printed figure leaves
                // out this frame's movement.
                Changed(b, b.gameObject.activeSelf ? "" : "burst", $"bubble bursts after wobbling up to {max:0.0}");
            }
            // Iterates over a copy of the keys because entries are removed inside the loop.
            foreach (var b in new List<Transform>(bubbles.Keys))
            {
                if (!live.Contains(b))
                {
                    Print($"bubble destroyed, having wobbled up to {bubbles[b].Item2:0.0}");
                    bubbles.Remove(b);
                }
            }
        }
    }

    /// <summary>
    /// Prints text when key's value changes from the last one (from "" for a new key).
    /// </summary>
    private static void Changed(object key, string value, string text)
    {
        string old;
        // Without an earlier value, any non-empty value counts as a change; for example, a new key
        // printing "away" is reported, and a new key with "" is not.
        if (seen.TryGetValue(key, out old) ? old != value : value != "")
        {
            Print(text);
        }
        seen[key] = value;
    }

    public static CollectGoal AddGoal(Level level, EntityType type, int amount)
    {
        var entity = level.World.CreateEntity();
        // The entity's Identifiable id and the goal type are both set to the piece type.
        entity.AddComponent<Identifiable>().Id = type;
        var goal = entity.AddComponent<CollectGoal>();
        goal.GoalType = type;
        goal.AmountLeft = amount;
        return goal;
    }

    /// <summary>
    /// Runs the frame that builds the characters, shows their icons as the level flow would, puts
    /// them under one scene object (returned) and runs frames until the icons have faded in.
    /// </summary>
    public static GameObject Show(Level level)
    {
        // The first frame builds the characters, so the creator's list is filled before the loop
        // reads it.
        level.Frames(1);
        var holder = new GameObject("characters");
        foreach (var character in level.Creator.Characters)
        {
            character.transform.parent = holder.transform;
            character.GoalsVisible = true;
        }
        // Twelve frames at Level.FrameTime 0.1 take 1.2 s.
        level.Frames(12);
        return holder;
    }

    /// <summary>
    /// A board piece for each goal, rendered, then collected and removed as the game does.
    /// </summary>
    public static void Collect(Level level, params CollectGoal[] goals)
    {
        var pieces = new List<Entity>();
        for (int i = 0; i < goals.Length; i++)
        {
            // Pieces are laid in a row at y = 5, with x set to the goal's index.
            pieces.Add(level.AddPiece(goals[i].GoalType, i, 5, Color.white));
        }
        // A frame runs first so each piece is rendered; the GoalCollected handler reads its
        // Renderable transform.
        level.Frames(1);
        for (int i = 0; i < goals.Length; i++)
        {
            goals[i].Collect(pieces[i]);
            pieces[i].Remove();
        }
    }

    public static CollectGoalIconArea Icons(CollectGoalCharacter character)
    {
        var areas = new List<CollectGoalIconArea>();
        character.GetComponentsInChildren(areas);
        // Assumes the character holds at least one icon area and returns the first.
        return areas[0];
    }

    public static string Label(CollectGoalCharacter character, CollectGoal goal)
    {
        // Child 1 of the icon is the label, as laid out in Characters.Icon.
        return Icons(character).GetIcon(goal).transform.GetChild(1).GetComponent<UILabel>().text;
    }
}
