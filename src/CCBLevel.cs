using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level's data: its collect goals.
/// </summary>
public class CCBLevel : ScriptableObject
{
    public List<CollectGoal> collectGoals = new List<CollectGoal>();

    /// <summary>
    /// A goal's piece type and its amount at each difficulty, indexed by LevelDifficulty.
    /// </summary>
    [Serializable]
    public class CollectGoal
    {
        public EntityType type;
        public int[] amounts;

        public int GetAmount(LevelDifficulty difficulty)
        {
            return amounts[(int)difficulty];
        }
    }
}
