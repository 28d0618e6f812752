/*
 * Checks that destroying the world and running one engine frame removes both board meshes under
 * the level object and unparents every goal character.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelEndTests
{
    [Fact]
    public void WorldDestroyTakesTheBoardMeshesAndEveryCharacterOutOfTheScene()
    {
        var (level, _) = GoalTests.Start("red blue");
        level.AddCell(0, 0);
        level.Frames(1);
        var characters = new List<CollectGoalCharacter>(level.Creator.Characters);
        var filters = new List<MeshFilter>();
        level.GameObject.GetComponentsInChildren(filters);
        // The one cell gives the edge and background meshes; the two goals give two characters.
        Assert.Equal(2, filters.Count);
        Assert.Equal(2, characters.Count);

        level.World.Destroy();
        Engine.Frame(Level.FrameTime);

        level.GameObject.GetComponentsInChildren(filters);
        Assert.Empty(filters);
        Assert.All(characters, (c) => Assert.Null(c.transform.parent));
    }
}
