using System.Collections.Generic;

/// <summary>
/// The goal characters' database and prefabs.
/// </summary>
public static class Characters
{
    public static CollectGoalCharacterDatabase Database()
    {
        return new CollectGoalCharacterDatabase { characters = new List<CollectGoalCharacterDatabase.Character>() };
    }
}
