// Plain stand-in for the Spine runtime: only the members this project calls.
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The component that plays a skeleton. Its skeleton data is shared by clones; each clone makes its own
/// skeleton and animation state in Awake and advances them once a frame.
/// </summary>
public class SkeletonAnimation : MonoBehaviour, ISkeletonAnimation
{
    public SkeletonData skeletonData;
    [NonSerialized] public Skeleton skeleton;
    [NonSerialized] public Spine.AnimationState state;

    public event UpdateBonesDelegate UpdateComplete;

    public Spine.AnimationState AnimationState
    {
        get { return state; }
    }

    /// <summary>The animation on track 0, or null; setting another name starts it looping.</summary>
    public string AnimationName
    {
        get
        {
            var entry = state.GetCurrent(0);
            return entry == null ? null : entry.Animation.name;
        }
        set
        {
            if (value != AnimationName)
            {
                state.SetAnimation(0, value, true);
            }
        }
    }

    private void Awake()
    {
        skeleton = new Skeleton(skeletonData);
        state = new Spine.AnimationState(new AnimationStateData(skeletonData));
    }

    private void Update()
    {
        state.Update(Time.deltaTime);
        if (UpdateComplete != null)
        {
            UpdateComplete(this);
        }
    }
}
