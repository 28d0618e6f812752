/*
 * Asset data mapping goal entity types to goal characters. Each Character lists the types it
 * collects and the animator prefab to use for each type. It also lists other character prefabs it
 * absorbs when acting as a container.
 */
using UnityEngine;
using System.Collections.Generic;
using ECS;

public class CollectGoalCharacterDatabase : ScriptableObject
{
    public List<Character> characters;

    /// <summary>
    /// Returns the first character in list order that lists the type, otherwise the last entry; the
    /// list therefore needs at least one character.
    /// </summary>
    public Character FindCharacter(EntityType type)
    {
        for(int i = 0; i < characters.Count; i++)
		{
			var chara = characters[i];
			for(int j = 0; j < chara.collectGoals.Count; j++)
			{
				if(chara.collectGoals[j].EntityType == type)
				{
					return chara;
				}
			}
		}

        // Default to the last character which is the fallback character
        return characters[characters.Count - 1];
    }

    [System.Serializable]
    public class CharacterCollectGoal
    {
        public EntityType EntityType;
        public CollectGoalAnimator CollectAnimation;
    }

    [System.Serializable]
    public class Character
    {
        public string name;
        public int order;
        public CollectGoalCharacter characterPrefab;
        public List<CharacterCollectGoal> collectGoals;
        public CollectGoalAnimator defaultCollectAnimator;

        public List<CollectGoalCharacter> containedCharacters;

        /// <summary>
        /// The first entry that matches the type and has an animation assigned wins; otherwise the
        /// default animator is returned.
        /// </summary>
        public CollectGoalAnimator GetAnimator(EntityType type)
        {
            for (int i = 0; i < collectGoals.Count; i++)
            {
                if(collectGoals[i].EntityType == type && collectGoals[i].CollectAnimation != null)
                {
                    return collectGoals[i].CollectAnimation;
                }
            }

            return defaultCollectAnimator;
        }

        public bool IsContainer
        {
            get { return containedCharacters.Count > 0; }
        }

        /// <summary>
        /// True when the other character's prefab is listed here or is this character's own prefab,
        /// so a character always contains itself.
        /// </summary>
        public bool DoesContainCharacter(Character character)
        {
            for (int i = 0; i < containedCharacters.Count; i++)
            {
                if (containedCharacters[i] == character.characterPrefab)
                {
                    return true;
                }
            }

            return this.characterPrefab == character.characterPrefab;
        }
    }
}
