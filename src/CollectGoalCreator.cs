/*
 * ECS system over CollectGoal entities that builds the on-screen goal characters once, on the
 * first Step that finds goals, and then steps them every frame. Goals are grouped by the character
 * the database assigns, and they fold into a container character when one in the level contains
 * theirs. Each group becomes one instantiated character, which is sorted by Order, given its
 * animators and spread across the create area. When a character completes, a regular one jumps
 * away, while an antagonist makes every character still showing goals play its completed
 * animation.
 */
using UnityEngine;
using ECS;
using System.Collections.Generic;
using System.Collections;
using Fibers;

public class CollectGoalCreator : MonoBehaviourSystem<CollectGoalCreator>
{
    [SerializeField] private UIElement createArea;
    [SerializeField] private UIElement exitArea;
    [SerializeField] private CollectGoalCharacterDatabase characterDatabase;

    private List<CollectGoalCharacter> characters;

    protected override void SetComponentTypes(ECS.System.ComponentList components)
    {
        components.Add<CollectGoal>();
    }

    protected override void Initialize(World world)
    {
        characters = new List<CollectGoalCharacter>();
    }

    protected override void Destroy()
    {
        for (int i = 0; i < characters.Count; i++)
        {
            characters[i].Destroy();
            Destroy(characters[i].gameObject);
        }
        characters.Clear();
    }

    protected override void EntityAdded(Entity e)
    {
    }

    /// <summary>
    /// When Entities.Count is 1 at removal, every character is torn down and the list cleared. The
    /// next Step's TryCreateCharacters then builds characters again from whatever entities remain.
    /// </summary>
    protected override void EntityRemoved(Entity e)
    {
        if (Entities.Count == 1)
        {
            Destroy();
        }
    }

    /// <summary>
    /// Runs on every Step but returns once characters exist; with no goal entities nothing is
    /// created, and the attempt repeats next frame.
    /// </summary>
    private void TryCreateCharacters()
    {
        if (characters.Count > 0)
        {
            return;
        }

        List<CollectGoalCharacterDatabase.Character> containers = new List<CollectGoalCharacterDatabase.Character>();

        // pre-loop to find containers
        foreach (var goalEntity in Entities)
        {
            CollectGoal goal = goalEntity.GetComponent<CollectGoal>();
            var character = characterDatabase.FindCharacter(goal.GoalType);
            if (character.IsContainer)
            {
                containers.Add(character);
            }
        }

        // the same character can contain another character type, don't successfully create the character type again, just add it into the container
        // When we need multiple types, we should make a new data object that contains multiple types

        // Sort Goals
        var goalsMap = new Dictionary<CollectGoalCharacterDatabase.Character, List<CollectGoal>>();
        foreach (var goalEntity in Entities)
        {
            CollectGoal goal = goalEntity.GetComponent<CollectGoal>();
            var character = characterDatabase.FindCharacter(goal.GoalType);

            // respect the containers
            foreach (var container in containers)
            {
                if (container.DoesContainCharacter(character))
                {
                    character = container; //character is container
                    break;
                }
            }

            List<CollectGoal> goalCharacterGoals;
            if (!goalsMap.TryGetValue(character, out goalCharacterGoals))
            {
                goalCharacterGoals = new List<CollectGoal>();
                goalsMap.Add(character, goalCharacterGoals);
            }
            goalCharacterGoals.Add(goal);
        }

        //create the goalCharacters based on these goals
        foreach (var goalMap in goalsMap)
        {
            // Initialize runs before sorting, because it builds the icon area that
            // CreateCharacterAnimators later reads icons from.
            CollectGoalCharacter collectGoalCharacter = Instantiate(goalMap.Key.characterPrefab);
            collectGoalCharacter.Order = goalMap.Key.order;
            collectGoalCharacter.Initialize(goalMap.Value, goalMap.Key);
            collectGoalCharacter.transform.position = createArea.transform.position;
            collectGoalCharacter.gameObject.SetLayerRecursively(this.gameObject.layer);
            collectGoalCharacter.GoalCompleted += CollectGoalCharacterOnGoalCompleted;
            characters.Add(collectGoalCharacter);
        }
        goalsMap.Clear();

        // Sorting comes first so Order decides the slot order. Animators are created before
        // AlignCharacters so RepositionAnimators moves them along with their characters.
        OrderCharacters();
        CreateCharacterAnimators();
        AlignCharacters();
    }

    /// <summary>
    /// The completing character has already hidden its icons, so an antagonist fails the
    /// GoalsVisible test itself and only the other characters react. Each one delays its exit by
    /// the antagonist's current animation length.
    /// </summary>
    private void CollectGoalCharacterOnGoalCompleted(CollectGoalCharacter goalCharacter)
    {
        if(!goalCharacter.IsAntagonist)
        {
            goalCharacter.JumpUp(exitArea.transform.position);
        }
        else
        {
            foreach(var character in characters)
            {
                if (character.GoalsVisible)
                {
                    character.PlayAntagonistCompletedAnimation(goalCharacter.CurrentAnimationLength);
                }
            }
        }
    }

    protected override void Step(float dt)
    {
        TryCreateCharacters();

        foreach (var character in characters)
        {
            character.Step();
        }
    }

    public bool IsAnyCharacterAnimatingCollectGoal
    {
        get
        {
            foreach (var character in characters)
            {
                if (character.IsAnimatingCollectGoal)
                {
                    return true;
                }
            }
            return false;
        }
    }

    private void OrderCharacters()
    {
        characters.Sort((a, b) =>
        {
            return a.Order.CompareTo(b.Order);
        });
    }

    /// <summary>
    /// Every character weighs 1, so AlignCharacters spaces them evenly.
    /// </summary>
    private float GetCharacterWeight(CollectGoalCharacter character)
    {
        return 1.0f;
    }

    /// <summary>
    /// Splits the create area's width into equal slots, centres each character in its slot and
    /// moves its animators along. The width shrinks by 100 for three characters when the last has
    /// more than one goal, and by 180 for two when the last has more than two. It grows by 100 for
    /// four characters. For example, three characters in width W sit at -W/3, 0 and W/3 in the
    /// area's local space.
    /// </summary>
    public void AlignCharacters()
    {
        Vector2 availableSize = createArea.Size;
        if (characters.Count == 3)
        {
            if (characters[characters.Count - 1].Goals.Count > 1)
            {
                availableSize.x -= 100; // The last character has two goals, make room for that
            }
        }
        else if (characters.Count == 2)
        {
            if (characters[characters.Count - 1].Goals.Count > 2)
            {
                availableSize.x -= 180;
            }
        }
        else if (characters.Count == 4)
        {
            availableSize.x += 100;
        }

        float totalWeight = 0.0f;
        for (int i = 0; i < characters.Count; i++)
        {
            totalWeight += GetCharacterWeight(characters[i]);
        }

        Transform createAreaTransform = createArea.transform;
        float lerpValue = 0.0f;
        for (int i = 0; i < characters.Count; i++)
        {
            // Get the weight of this character
            float weight = GetCharacterWeight(characters[i]) / totalWeight;

            // The lerp parameter lerpValue + weight/2 is the centre of the slot; with three
            // characters that gives 1/6, 1/2 and 5/6.
            characters[i].transform.position = createAreaTransform.TransformPoint(new Vector3(Mathf.Lerp(-availableSize.x * 0.5f, availableSize.x * 0.5f, lerpValue + weight * 0.5f), 0.0f, 0.0f));
            characters[i].RepositionAnimators();
            lerpValue += weight;
        }
    }

    private void CreateCharacterAnimators()
    {
        for (int i = 0; i < characters.Count; i++)
        {
            characters[i].CreateAnimators();
        }
    }

    /// <summary>
    /// Yields icon transforms one character at a time in sorted order, and each character's icons
    /// in icon order.
    /// </summary>
    public IEnumerable<Transform> GoalPositions()
    {
        foreach (var character in characters)
        {
            foreach (Transform goalPosition in character.GoalPositions())
            {
                yield return goalPosition;
            }
        }
    }

    public bool AllGoalsFullyVisible()
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (!characters[i].IsGoalFullyVisible)
            {
                return false;
            }
        }

        return true;
    }

    public List<CollectGoalCharacter> Characters
    {
        get { return characters; }
    }

    public bool HasAntagonist
    {
        get
        {
            for(int i = 0; i < characters.Count; i++)
            {
                if(characters[i].IsAntagonist)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
