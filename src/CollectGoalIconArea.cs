/*
 * Holds the icons for one character's goals in a flow layout. It fades the whole group in and out
 * by scaling fadePivot on a manual fiber that the owner steps.
 */
using UnityEngine;
using System.Collections;
using Fibers;
using System.Collections.Generic;

public class CollectGoalIconArea : MonoBehaviour
{
    public CollectGoalIcon iconPrefab;
    public UIFlowLayout flowLayout;
    public UIElement area;
    public Transform fadePivot;

    public AnimationCurve fadeIn;
    public AnimationCurve fadeOut;

    private Fiber fadeFiber;

    private List<CollectGoalIcon> icons;

    private bool visible;

    /// <summary>
    /// The area widens by 120 for each goal after the first, so three goals add 240. The pivot
    /// starts at scale 0.001 and inactive, matching visible being false.
    /// </summary>
    public void Initialize(List<CollectGoal> goals)
    {
        icons = new List<CollectGoalIcon>();
        for (int i = 0; i < goals.Count; i++)
        {
            var icon = Instantiate(iconPrefab);
            icon.transform.SetParent(flowLayout.transform, false);
            icon.Initialize(goals[i]);
            icons.Add(icon);
        }

        //grow the area
        area.SetSizeAndDoLayout(new Vector2(area.Size.x + (goals.Count - 1) * 120, area.Size.y));

        fadePivot.localScale = Vector3.one * 0.001f;
        fadePivot.gameObject.SetActive(false);

        fadeFiber = new Fiber(FiberBucket.Manual);
    }

    public void Destroy()
    {
        for(int i = 0; i < icons.Count; i++)
        {
            icons[i].Destroy();
        }
    }

    /// <summary>
    /// Matches by reference and returns null when no icon holds the goal.
    /// </summary>
    public CollectGoalIcon GetIcon(CollectGoal goal)
    {
        for (int i = 0; i < icons.Count; i++)
        {
            if(icons[i].Goal == goal)
            {
                return icons[i];
            }
        }
        return null;
    }

    public void Step()
    {
        fadeFiber.Step();
    }

    public bool Visible
    {
        get { return visible; }
        // Showing activates the pivot, then scales it up with fadeIn. Hiding scales it to 0.001
        // with fadeOut and deactivates it afterwards. Each tween starts from the current scale, so
        // a change mid-fade continues from where the last one stopped.
        set
        {
            if (visible == value)
            {
                return;
            }

            visible = value;

            if (visible)
            {
                fadePivot.gameObject.SetActive(true);
            }

            fadeFiber.Start(visible ? 

                FiberAnimation.ScaleTransform(fadePivot, fadePivot.localScale, Vector3.one, fadeIn) :
                
                FiberHelper.RunSerial
                (
                    FiberAnimation.ScaleTransform(fadePivot, fadePivot.localScale, Vector3.one * 0.001f, fadeOut),
                    FiberHelper.RunDelayed(0.0f, () => 
                    {
                            fadePivot.gameObject.SetActive(false);
                    })
                )
            );
        }
    }

    public bool IsFullyVisible
    {
        // True only once shown and after the fade fiber has finished.
        get { return Visible && fadeFiber.IsTerminated; }
    }

    public IEnumerable<Transform> GoalPositions()
    {
        for (int i = 0; i < icons.Count; i++)
        {
            yield return icons[i].transform;
        }
    }
}
