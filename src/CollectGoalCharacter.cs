/*
 * Drives one goal character on screen. Initialize builds its icon area and two manually stepped
 * fibers, then starts the idle loop. CreateAnimators builds the goal animators that play
 * collection effects. Step must be called every frame to advance the idle fiber, the main fiber,
 * each animator and the icon area. When an animator reports a goal and every goal is complete, the
 * icons fade out and GoalCompleted fires. Spine playback is optional, and without a skeleton the
 * animation methods return early. Initialize must run before CreateAnimators, and CreateAnimators
 * before Step, Destroy or the animator queries, because those read the animators list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fibers;
using ECS;
using JetBrains.Annotations;
using TactileModules.Particles;
using TactileModules.Validation;

public class CollectGoalCharacter : MonoBehaviour
{
    public List<CollectGoal> Goals { get; private set; }

    /// <summary>
    /// Sort key copied from the database entry; the creator sorts characters ascending by it before
    /// laying them out.
    /// </summary>
    public int Order { get; set; }

    public event System.Action<CollectGoalCharacter> GoalCompleted;
    public event System.Action Initialized;
    public event System.Action Destroyed;
    public event System.Action<Entity, CollectGoal> GoalCollected;
    public event System.Action<string> AnimationStarted;

    [SerializeField] private bool isAntagonist;
    [SerializeField] private float walkSpeed;
    [SerializeField] private float walkHeight;
    [SerializeField] private float walkJumpSpeed;
    [SerializeField] private Transform characterPivot;
    [SerializeField] private UIInstantiator iconAreaInstantiator;
    [SerializeField] [OptionalSerializedField] private SkeletonAnimation spine;
    [SerializeField] private string idleAnimation;
    [SerializeField] private string reactionAnimation;
    [SerializeField] private string antagonistCompletedAnimation;
    [SerializeField] private string antagonistExitedAnimation;
    [SerializeField] private string[] idleBreakAnimations;
    [SerializeField] private Animation jumpAnimation;
    [SerializeField] [OptionalSerializedField] private GameObject shadow;
    [SerializeField] [OptionalSerializedField] private SoundReference reactionAnimationSound;
    [SerializeField] [OptionalSerializedField] private SoundReference jumpAwaySound;

    /// <summary>
    /// Main fiber for the jump-away sequence; idleFiber runs IdleLogic separately, so
    /// PlayClampedAnim can stop the idle loop without touching a running jump.
    /// </summary>
    private Fiber fiber;
    private CollectGoalIconArea iconArea;
    private List<CollectGoalAnimator> animators;
    private Fiber idleFiber;
    private CollectGoalCharacterDatabase.Character collectGoalCharacter;

    public void Initialize(List<CollectGoal> goals, CollectGoalCharacterDatabase.Character collectGoalCharacter)
    {
        iconArea = iconAreaInstantiator.GetInstance<CollectGoalIconArea>();
        iconArea.Initialize(goals);

        fiber = new Fiber(FiberBucket.Manual);
        idleFiber = new Fiber(FiberBucket.Manual);

        PlayIdleAnimation();

        Goals = goals;
        this.collectGoalCharacter = collectGoalCharacter;

        if (Initialized != null)
        {
            Initialized();
        }
    }

    /// <summary>
    /// Kept separate from Initialize so the creator can sort characters first; it reuses the goals
    /// and database entry stored by Initialize.
    /// </summary>
    public void CreateAnimators()
    {
        CreateAnimators(Goals, collectGoalCharacter);
    }

    /// <summary>
    /// Assumes CreateAnimators has run, since it walks the animators list. Each animator is
    /// unsubscribed before its GameObject is destroyed so AnimatorGoalCompleted stops firing for
    /// it, and Destroyed is raised last.
    /// </summary>
    public void Destroy()
    {
        fiber.Terminate();
        iconArea.Destroy();
        for (int i = 0; i < animators.Count; i++)
        {
            animators[i].Destroy();
            animators[i].GoalCompleted -= AnimatorGoalCompleted;
            Destroy(animators[i].gameObject);
        }
        animators.Clear();

        if (Destroyed != null)
        {
            Destroyed();
        }
    }

    /// <summary>
    /// Advances the idle fiber, then the jump fiber, then every animator, and finally the icon
    /// fade. Both fibers are in the Manual bucket, so nothing on them moves unless this is called.
    /// </summary>
    public void Step()
    {
        if (idleFiber != null)
        {
            idleFiber.Step();
        }

        fiber.Step();

        for (int i = 0; i < animators.Count; i++)
        {
            animators[i].Step();
        }

        iconArea.Step();
    }

    public void JumpUp(Vector3 target)
    {
        fiber.Start(AnimateJumpUp(target));
    }

    /// <summary>
    /// Waits until no animator is playing a collect effect. It then waits frame by frame until
    /// Spine track 0 is empty, already on idle, or within 0.1 s of its end, so a reaction is not
    /// cut short. Then it plays idle once without scheduling a return and starts the jump clip and
    /// sound when they are set. HasJumpedAway is set only after all of that.
    /// </summary>
    private IEnumerator AnimateJumpUp(Vector3 target)
    {
        while (AnyAnimatorAnimatingCollectGoal())
        {
            yield return null;
        }

        if (spine != null)
        {
            while (true)
            {
                yield return null;
                var anim = spine.state.GetCurrent(0);
                if (anim == null || anim.Animation.name == idleAnimation || anim.time > anim.endTime - 0.1f)
                {
                    break;
                }
            }
        }

        PlayAnimation(idleAnimation, 1.0f, false);

        if (jumpAnimation != null)
        {
            jumpAnimation.Play();
        }

        if (jumpAwaySound != null)
        {
            jumpAwaySound.Play();
        }

        HasJumpedAway = true;
    }

    public bool HasJumpedAway { get; private set; }

    public bool IsAnimatingCollectGoal
    {
        get
        {
            for (int i = 0; i < animators.Count; i++)
            {
                if (animators[i].IsAnimatingCollectGoal)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Goals whose type maps to the same animator prefab share one instance, keyed by the prefab's
    /// instance ID. For example, goals A and B resolving to prefab P and goal C to prefab Q give
    /// two animators, with P's holding A and B. Each new animator starts at the character's
    /// position and layer. Every goal is handed its icon from the icon area, or null when no icon
    /// matches.
    /// </summary>
    private void CreateAnimators(List<CollectGoal> goals, CollectGoalCharacterDatabase.Character collectGoalCharacter)
    {
        // Create visuals for the goal animators
        animators = new List<CollectGoalAnimator>();
        var dic = new Dictionary<int, CollectGoalAnimator>();
        for (int i = 0; i < goals.Count; i++)
        {
            var animatorPrefab = collectGoalCharacter.GetAnimator(goals[i].GoalType);
            CollectGoalAnimator animator;
            if (!dic.TryGetValue(animatorPrefab.GetInstanceID(), out animator))
            {
                animator = Instantiate(animatorPrefab);
                animators.Add(animator);
                animator.transform.position = transform.position;
                animator.gameObject.SetLayerRecursively(this.gameObject.layer);
                animator.Initialize(this);
                animator.GoalCompleted += AnimatorGoalCompleted;
                dic.Add(animatorPrefab.GetInstanceID(), animator);
            }

            animator.AddGoal(goals[i], iconArea.GetIcon(goals[i]));
        }
    }

    /// <summary>
    /// The null check lets this run before CreateAnimators has built the list.
    /// </summary>
    public void RepositionAnimators()
    {
        if (animators != null)
        {
            for (int i = 0; i < animators.Count; i++)
            {
                animators[i].transform.position = transform.position;
            }
        }
    }

    /// <summary>
    /// Returns true for an empty goal list, since no goal is incomplete.
    /// </summary>
    public bool AllCollectGoalsCompleted()
    {
        for (int i = 0; i < Goals.Count; i++)
        {
            if (!Goals[i].IsComplete)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Runs for each animator that reports a goal, but the character counts as done only when every
    /// goal is complete. The icons are hidden before GoalCompleted fires, so handlers already see
    /// GoalsVisible as false.
    /// </summary>
    private void AnimatorGoalCompleted(CollectGoalAnimator collectGoalAnimator)
    {
        if (AllCollectGoalsCompleted())
        {
            iconArea.Visible = false;

            if (GoalCompleted != null)
            {
                GoalCompleted(this);
            }
        }
    }

    public bool AnyAnimatorAnimatingCollectGoal()
    {
        for (int i = 0; i < animators.Count; i++)
        {
            if (animators[i].IsAnimatingCollectGoal)
            {
                return true;
            }
        }
        return false;
    }

    public void PlayAnimation(string anim, float timeScale = 1.0f, bool goBackToIdle = true)
    {
        if (spine == null)
        {
            return;
        }

        var entry = spine.state.SetAnimation(0, anim, false);
        entry.timeScale = timeScale;
        if (goBackToIdle)
        {
            // The time to go back to idle is - the animation end time, the transition time back to idle, and the time scale of this animation
            var timeBackToIdle = (entry.endTime - spine.AnimationState.Data.DefaultMix) / timeScale;
            // For example, endTime 2.0, DefaultMix 0.2 and timeScale 2 give (2.0 - 0.2) / 2 = 0.9
            // s before idle starts blending in.
            PlayIdleAnimation(timeBackToIdle);
        }

        if (AnimationStarted != null)
        {
            AnimationStarted(anim);
        }
    }

    /// <summary>
    /// Either queues anim after the delay or replaces the current clip. It then stops the idle
    /// fiber so no idle loop or idle break overrides it, and the character stays on that clip until
    /// another call sets one.
    /// </summary>
    public void PlayClampedAnim(string anim, float delay = 0.0f)
    {
        if (spine == null)
        {
            return;
        }

        if (delay > 0.0f)
        {
            spine.state.AddAnimation(0, anim, false, delay);
        }
        else
        {
            spine.state.SetAnimation(0, anim, false);
        }

        idleFiber.Terminate();
    }

    /// <summary>
    /// Does nothing when no completed animation is set. With an exit animation, the completed clip
    /// plays and the exit is queued so its mix begins DefaultMix before delayBeforeExit. Idle is
    /// then scheduled to start after the exit clip's own length.
    /// </summary>
    public void PlayAntagonistCompletedAnimation(float delayBeforeExit)
    {
        if (string.IsNullOrEmpty(antagonistCompletedAnimation))
        {
            return;
        }

        if (!string.IsNullOrEmpty(antagonistExitedAnimation))
        {
            // Play the exit animation after delayBeforeExit
            // The time to go back exitedAnim is - the animation end time, the transition time back to exit, and delayBeforeExit
            spine.state.SetAnimation(0, antagonistCompletedAnimation, false);

            var exitedAnim = spine.state.AddAnimation(0, antagonistExitedAnimation, false, delayBeforeExit - spine.AnimationState.Data.DefaultMix);

            // For example, delayBeforeExit 1.5, DefaultMix 0.2 and an exit endTime of 0.8 give 1.3
            // + 0.8 = 2.1 s before idle resumes.
            var timeBackToIdle = delayBeforeExit - spine.AnimationState.Data.DefaultMix + exitedAnim.endTime;
            PlayIdleAnimation(timeBackToIdle);
        }
        else
        {
            PlayAnimation(antagonistCompletedAnimation);
        }
    }

    //  After a delay, move her to her neutral idle state in place
    public void PlayIdleAnimation(float delay = 0.0f)
    {
        idleFiber.Start(IdleLogic(delay));
    }

    public IEnumerable<Transform> GoalPositions()
    {
        return iconArea.GoalPositions();
    }

    public bool IsGoalFullyVisible
    {
        get { return iconArea.IsFullyVisible; }
    }

    public SkeletonAnimation Spine
    {
        get { return spine; }
    }

    public bool IsAntagonist
    {
        get { return isAntagonist; }
    }

    public void PlayReactionAnimation()
    {
        if (string.IsNullOrEmpty(reactionAnimation))
        {
            return;
        }

        PlayAnimation(reactionAnimation);

        if (reactionAnimationSound != null)
        {
            reactionAnimationSound.Play();
        }
    }

    public bool GoalsVisible
    {
        get { return iconArea.Visible; }
        set { iconArea.Visible = value; }
    }

    /// <summary>
    /// Length in seconds of the clip on track 0, or 0 with no skeleton or no current entry. The
    /// creator passes it as the exit delay for antagonist reactions.
    /// </summary>
    public float CurrentAnimationLength
    {
        get
        {
            if (spine == null)
            {
                return 0f;
            }

            var anim = spine.state.GetCurrent(0);
            return anim == null ? 0f : anim.endTime;
        }
    }

    //  After a delay, move her to her neutral idle state in place
    private IEnumerator IdleLogic(float delay)
    {
        if (spine == null)
        {
            yield break;
        }

        if (delay > 0.0f)
        {
            yield return FiberHelper.Wait(delay);
        }

        while (true)
        {
            spine.state.SetAnimation(0, idleAnimation, true);

            if (idleBreakAnimations == null || idleBreakAnimations.Length == 0)
            {
                break;
            }

            // Wait a random amount of time before playing an idle break, then go back to standard idle
            yield return FiberHelper.Wait(Random.Range(1.0f, 10.0f));
            // The integer overload of Random.Range excludes the upper bound, so every index in the
            // array can be picked.
            var track = spine.state.SetAnimation(0, idleBreakAnimations[Random.Range(0, idleBreakAnimations.Length)], false);
            yield return FiberHelper.Wait(track.endTime - spine.AnimationState.Data.DefaultMix);
        }
    }

    public void InvokeCollectGoalCollected(Entity e, CollectGoal goal)
    {
        if (GoalCollected != null)
        {
            GoalCollected(e, goal);
        }
    }

    public void IterateAnimators<T>(System.Action<T> callback) where T : CollectGoalAnimator
    {
        for(int i = 0; i < animators.Count; i++)
        {
            T anim = animators[i] as T;
            if (anim != null)
            {
                callback.Invoke(anim);
            }
        }
    }

    public void DisableJumpAnimation()
    {
        // Can disable the animation before it plays so it just fades away
        jumpAnimation = null;
    }

    public void DisableCharacterShadow()
    {
        if (shadow != null)
        {
            shadow.SetActive(false);
        }
    }
}
