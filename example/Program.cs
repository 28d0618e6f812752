using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part for the level scene, the goal preview and the piggy-bank
/// view, and prints what each part of the game did.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var level = new Level();
        BoardDemo.Run(level);
        PiecesDemo.Run(level);
        GoalsDemo.Run(level);
        End(level);
        PreviewDemo.Run();
        PiggyBankDemo.Run();
    }

    /// <summary>
    /// Ends the level as leaving its scene does, then prints what is left of its meshes and
    /// characters.
    /// </summary>
    private static void End(Level level)
    {
        var characters = new List<CollectGoalCharacter>(level.Creator.Characters);
        var holder = characters[0].transform.parent;
        level.World.Destroy();
        Engine.Frame(Level.FrameTime);
        var filters = new List<MeshFilter>();
        level.GameObject.GetComponentsInChildren(filters);
        var left = characters.FindAll((c) => c.transform.parent == holder);
        Console.WriteLine($"level ended: {filters.Count} mesh objects under the level, {left.Count} of {characters.Count} characters under \"{holder.name}\"");
    }
}
