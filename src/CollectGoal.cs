using System;
using ECS;

/// <summary>
/// A level goal: collect AmountLeft more pieces of GoalType.
/// </summary>
public class CollectGoal : ECS.Component
{
    public event Action<CollectGoal, Entity> GoalCollected;
    public event Action<CollectGoal> GoalChanged;

    private int amountLeft;

    public EntityType GoalType { get; set; }

    public int AmountLeft
    {
        get { return amountLeft; }
        set
        {
            amountLeft = value;
            if (GoalChanged != null)
            {
                GoalChanged(this);
            }
        }
    }

    public bool IsComplete
    {
        get { return amountLeft == 0; }
    }

    /// <summary>
    /// Called by the game when a piece of GoalType is cleared. Raises GoalCollected but not
    /// GoalChanged: the label drops when the collect animation lands.
    /// </summary>
    public void Collect(Entity piece)
    {
        amountLeft = Math.Max(0, amountLeft - 1);
        if (GoalCollected != null)
        {
            GoalCollected(this, piece);
        }
    }
}
