/*
 * Flies a copy of each collected board entity from where it sits to a target, by default the icon
 * paired with its goal, and updates that icon's count when the flight lands. Goals and icons are
 * added in pairs, so the goal at a list index maps to the icon at the same index. Each
 * GoalCollected event starts one fiber on a manually stepped runner, so Initialize must run before
 * AddGoal, and Step must be called every frame for flights to advance. Collects that come close
 * together in time are grouped into streaks, and virtual hooks let subclasses react as a flight
 * starts, triggers, moves and ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Fibers;
using TactileModules.Validation;

public class CollectGoalAnimator : MonoBehaviour
{
    /// <summary>
    /// Raised when a flight lands with zero left, provided every goal of this animator was already
    /// complete at collect time.
    /// </summary>
    public event Action<CollectGoalAnimator> GoalCompleted;
	public AnimationCurve flyCurve;
    public float downwardAmount = 200;
    public bool useCollectGoalIcon;

	protected List<CollectGoal> goals;
	protected List<CollectGoalIcon> icons;

    private FiberRunner fiberRunner;
    private float lastCollectTimeStamp;
    private int streakCounter;
    /// <summary>
    /// Maps each open streak id to the number of its flights still in the air. An entry is removed
    /// when its count falls back to zero.
    /// </summary>
    private Dictionary<int, int> numberOfCollectsInStreak;

    public CollectGoalCharacter Character { get; set; }

    protected virtual Vector3 GetTargetPosition(CollectGoal goal)
	{
		var index = goals.IndexOf(goal);

		return icons[index].transform.position;
	}

    protected virtual void Initialized()
    {
    }

    protected virtual void Destroyed()
    {
    }    

    protected virtual void DoStep()
    {
    }

    protected virtual void CollectStarted(ECS.Entity e, CollectGoal goal, bool isFirst)
    {
    }

    /// <summary>
    /// Called on each frame of a flight until it returns true, and not again for that flight after
    /// that. The default returns true, so it runs only on the first frame.
    /// </summary>
    protected virtual bool CollectTrigger(ECS.Entity e, CollectGoal goal, bool isFirst, float t)
    {
        return true;
    }

    protected virtual void CollectEnded(ECS.Entity e, CollectGoal goal, bool isLast, bool animtorGoalReached, bool goalReached, int streakIndex)
    {
    }    

    protected virtual void CollectMoved(ECS.Entity e, float t)
    {
    }

    public void Initialize(CollectGoalCharacter character)
    {
		goals = new List<CollectGoal>();
		icons = new List<CollectGoalIcon>();

        // With the manual bucket, these fibers advance only when Step calls this runner's Step.
        this.fiberRunner = new FiberRunner(FiberBucket.Manual);
        Character = character;
        this.numberOfCollectsInStreak = new Dictionary<int, int>();

        Initialized();
    }

	public void AddGoal(CollectGoal goal, CollectGoalIcon icon)
	{
		goals.Add(goal);
		icons.Add(icon);

		// Destroy removes this handler from every goal that was added.
		goal.GoalCollected += GoalCollected;

		// Shows the current amount at once, before any flight has landed.
		UpdateLabel(goal, goal.AmountLeft);
	}

	public void Destroy()
	{
		for (int i = 0; i < goals.Count; i++)
		{
			goals[i].GoalCollected -= GoalCollected;
		}

        Destroyed();
	}

    public void Step()
    {
        fiberRunner.Step();

        DoStep();
    }

    void GoalCollected(CollectGoal goal, ECS.Entity entity)
    {  
        // A gap of more than 0.3 seconds since the previous collect opens a new streak with a
        // fresh id. For collects at 5.0, 5.1 and 5.2 seconds, the first opens a streak and the
        // next two join it. Their counts are 1, 2 and 3, and each flight receives its count as its
        // index in the streak.
        var now = Time.time;
        var delta = now - lastCollectTimeStamp;
        lastCollectTimeStamp = Time.time;

        var isStreak = delta > 0.3f;
        if (isStreak)
        {
            streakCounter++;
            this.numberOfCollectsInStreak.Add(streakCounter, 0);
        }

        this.numberOfCollectsInStreak[streakCounter]++;

        // The amount left and both goal-reached flags are read now, at collect time. The flight
        // applies these captured values when it lands, not the state at landing.
        fiberRunner.Run(AnimateEntity(entity, goal, goal.AmountLeft, isStreak, streakCounter, numberOfCollectsInStreak[streakCounter], AnimatorGoalReached(), Character.AllCollectGoalsCompleted()), true);
	}
    
    private IEnumerator AnimateEntity(ECS.Entity e, CollectGoal goal, int amountLeft, bool isFirst, int streakId, int indexInStreak, bool animtorGoalReached, bool goalReached)
    {
        GameObject customIcon = null;

        // The flight is drawn by a separate entity created for it, so it does not move the source
        // entity.
        var collectedEntity = e.World.CreateEntity();

        // Runs when the fiber ends and does all the landing work. The flight whose decrement
        // brings its streak count to zero is reported as the last one, and that streak's entry is
        // removed.
        yield return new Fiber.OnExit(() =>
        {
            var isLast = false;
            this.numberOfCollectsInStreak[streakId]--;
            if (this.numberOfCollectsInStreak[streakId] == 0)
            {
                this.numberOfCollectsInStreak.Remove(streakId);
                isLast = true;
            }

            CollectEnded(collectedEntity, goal, isLast, animtorGoalReached, goalReached, indexInStreak);

            // The label changes only on landing, so the icon count lags behind the goal while
            // pieces are in flight.
            UpdateLabel(goal, amountLeft);
            Character.InvokeCollectGoalCollected(collectedEntity, goal);

            collectedEntity.Remove();

            if (animtorGoalReached
                && amountLeft == 0
                && GoalCompleted != null)
            {
                GoalCompleted(this);
            }

            if (customIcon != null)
            {
                RemoveCustomIcon(customIcon, collectedEntity);
            }
        });

        var rederable = collectedEntity.AddComponent<Renderable>();

        //create a copy of the entity to fly around in bubbles mode
        collectedEntity.AddComponent<Transform2d>();

        var identifiable = collectedEntity.AddComponent<Identifiable>();
        identifiable.Id = e.GetComponent<Identifiable>().Id;

        // The copy uses the source's identifier as its prefab id, so it renders with the same
        // prefab.
        rederable.PrefabId = e.GetComponent<Identifiable>().Id;

        var colorable = e.GetComponent<Colorable>();
        if (colorable != null)
        {
            var collectedColorable = collectedEntity.AddComponent<Colorable>();
            collectedColorable.Color = colorable.Color;
        }

        var health = e.GetComponent<Health>();
        if (health != null)
        {
            var collectedHealth = collectedEntity.AddComponent<Health>();
            // Health and Matchable are added with fixed values of 1 rather than copied from the
            // source.
            collectedHealth.Hitpoints = 1;
        }
        
        var matchable = e.GetComponent<Matchable>();
        if (matchable != null)
        {
            var collectedMatched = collectedEntity.AddComponent<Matchable>();
            collectedMatched.GroupSize = 1;
        }

        var worldPosition = e.GetComponent<Renderable>().GameObject.transform.position;
        
        // When the GameObject appears, it is moved under this animator at local z -120, and every
        // SpreadableMesh beneath it is rebuilt.
        rederable.GameObjectChanged += (r) =>
        {
            if (rederable.GameObject != null)
            {
                rederable.GameObject.transform.parent = transform;
                rederable.GameObject.transform.localPosition = new Vector3(0, 0, -120);

                spreadableMeshes.Clear();
                rederable.GameObject.GetComponentsInChildren(spreadableMeshes);
                for (int i=0; i<spreadableMeshes.Count; i++)
                {
                    spreadableMeshes[i].BuildMesh(15);
                }
            }
        };

        // The start position is read from the source before waiting. The loop then yields one
        // frame at a time until the copy's Renderable has a GameObject.
        var start = e.GetComponent<Renderable>().Transform.position;
        while (rederable.GameObject == null)
        {
            yield return null;
        }

        if (useCollectGoalIcon)
        {
            customIcon = CreateCustomIcon(rederable);
        }

        rederable.InFront = true;

		this.CollectStarted(collectedEntity, goal, isFirst);
		var end = this.GetTargetPosition(goal);

        var hasTriggered = false;

        // Each place in the streak adds 0.15 seconds: index 1 flies for 1.15 seconds and index 3
        // for 1.45 seconds.
        yield return FiberAnimation.Animate(1f + (indexInStreak* 0.15f), flyCurve, (t) =>
        {
            // LerpUnclamped lets flyCurve values outside 0 to 1 overshoot the start or the end.
            var position = Vector3.LerpUnclamped(start, end, t);

            // Only x and y follow the path. The z value stays where the GameObjectChanged handler
            // put it.
            var newPosition = rederable.Transform.position;
            newPosition.x = position.x;
            newPosition.y = position.y;

            newPosition = ModifyFlyPosition(newPosition, t);

            ModifyCollectTransform(rederable.Transform, t);

            if (!hasTriggered)
            {
                hasTriggered = CollectTrigger(collectedEntity, goal, isFirst, t);
            }

            rederable.Transform.position = newPosition;
            CollectMoved(collectedEntity, t);
        });
    }
    
    /// <summary>
    /// One buffer shared by every instance, so meshes are gathered without a new list each time.
    /// </summary>
    private static readonly List<SpreadableMesh> spreadableMeshes = new List<SpreadableMesh>();

    protected virtual Vector3 ModifyFlyPosition(Vector3 position, float t)
    {
        // sin(πt) is 0 at both ends and 1 at t = 0.5. With the default of 200, the path sags 200
        // units at its midpoint and meets both endpoints.
        position.y -= Mathf.Sin(Mathf.PI * t) * downwardAmount;
        return position;
    }

    protected virtual void ModifyCollectTransform(Transform collectTransform, float t)
    {
    }

	private void UpdateLabel(CollectGoal goal, int amountLeft)
	{
		var index = goals.IndexOf(goal);
		icons[index].UpdateLabel(amountLeft);
	}

    public bool IsAnimatingCollectGoal
    {
        get
        {
            // Checks only this base runner. Fibers on runners a subclass creates are not counted.
            return !this.fiberRunner.IsDone();
        }
    }

    /// <summary>
    /// True when every goal added to this animator is complete. An empty list also gives true.
    /// </summary>
    protected bool AnimatorGoalReached()
    {
        for (int i = 0; i < goals.Count; i++)
        {
            if (!goals[i].IsComplete)
            {
                return false;
            }
        }
        return true;
    }    
    
    private GameObject CreateCustomIcon(Renderable renderable)
    {
        var customCollectGoalIcon = renderable.GameObject.GetComponent<CollectGoalCustomIcon>();
        if (customCollectGoalIcon != null)
        {
            // Hides the existing children so only the custom icon shows.
            for (int i = 0; i < renderable.Transform.childCount; i++)
            {
                var child = renderable.Transform.GetChild(i);
                child.gameObject.SetActive(false);
            }

            var customCollectIcon = UnityEngine.Object.Instantiate(customCollectGoalIcon.customIconPrefab);
            var visualComponents = customCollectIcon.GetComponents<IVisualComponent>();
            for (int j=0; j<visualComponents.Length; j++)
            {
                // Each visual component on the new icon is set up with the copy's entity.
                visualComponents[j].Create(renderable.Entity);
            }

            customCollectIcon.transform.SetParent(renderable.Transform, false);
            customCollectIcon.transform.localPosition = Vector3.zero;
            customCollectIcon.transform.localScale = Vector3.one;

            // The icon is moved to the renderable's layer so it draws on the same layer.
            customCollectIcon.SetLayerRecursively(renderable.GameObject.layer);

            return customCollectIcon;
        }

        return null;
    }

    /// <summary>
    /// Undoes CreateCustomIcon: it hides the renderable's GameObject, turns its children back on
    /// and destroys the icon. If the entity has no Renderable, only the icon is destroyed.
    /// </summary>
    private void RemoveCustomIcon(GameObject customIcon, ECS.Entity collectedEntity)
    {
        var renderable = collectedEntity.GetComponent<Renderable>();

        if (renderable != null)
        {
            renderable.GameObject.SetActive(false);
            for (int i = 0; i < renderable.Transform.childCount; i++)
            {
                var child = renderable.Transform.GetChild(i);
                child.gameObject.SetActive(true);
            }
        }

        UnityEngine.Object.Destroy(customIcon);
    }
}
