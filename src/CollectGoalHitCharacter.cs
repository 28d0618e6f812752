/*
 * Flies collected copies at the character's hit point, scaling them by scaleCurve. The character
 * reacts with Spine animations: a delayed start animation on a streak's first flight and a hit or
 * last animation on each landing. A random exit animation plays once every goal is done. Its own
 * runner, stepped in DoStep, runs the delayed start.
 */
using UnityEngine;
using System;
using TactileModules.Validation;

public class CollectGoalHitCharacter : CollectGoalAnimator
{
	public Transform hitPosition;

	public HitAnimation startAnimation;
    public float delayBeforeStartAnimation = 0.3f;
	public HitAnimation hitAnimation;
    public float hitAnimationTimeScale = 1;
	public HitAnimation lastAnimation;
    public float lastHitAnimationTimeScale = 1;
	public float delayBeforeExitAnimation;
	public HitAnimation[] exitAnimations;

	public AnimationCurve scaleCurve;
    public bool useHorizontalCurve;
    public AnimationCurve horizontalCurve;
    private FiberRunner fiberRunner;

    private float initialScale;

    protected override void Initialized()
    {
        fiberRunner = new FiberRunner();
    }

    protected override void Destroyed()
    {
        fiberRunner.Terminate();
        fiberRunner = null;
    }

    protected override void DoStep()
    {
        fiberRunner.Step();
    }

    protected override Vector3 GetTargetPosition(CollectGoal goal)
	{
		// The hit transform's local position is added to the character's world position without
		// rotation or scale.
		return Character.transform.position + hitPosition.localPosition;
	}

    protected override void CollectStarted(ECS.Entity e, CollectGoal goal, bool isFirst)
    {
        // Only the first flight of a streak queues the start animation, and it plays after
        // delayBeforeStartAnimation.
        if (!String.IsNullOrEmpty(startAnimation.animation) && isFirst)
        {
            fiberRunner.Run(FiberHelper.RunDelayed(delayBeforeStartAnimation, () =>
            {
                Character.PlayClampedAnim(startAnimation.animation);
                startAnimation.PlaySound();
            }));
        }

        var renderable = e.GetComponent<Renderable>();
        // The starting x scale is kept and used for all three axes in ModifyCollectTransform.
        initialScale = renderable.Transform.localScale.x;
    }

    protected override void CollectEnded(ECS.Entity e, CollectGoal goal, bool isLast, bool animatorGoalReached, bool goalReached, int streakIndex)
    {
        if (isLast && !String.IsNullOrEmpty(lastAnimation.animation))
        {
            Character.PlayAnimation(lastAnimation.animation, 1, true);
            lastAnimation.PlaySound();
        }
        else
        {
            // Reached for any flight that is not last, and for the last one when lastAnimation is
            // empty. In that second case it uses lastHitAnimationTimeScale and passes true.
            Character.PlayAnimation(hitAnimation.animation, !isLast ? hitAnimationTimeScale : lastHitAnimationTimeScale, isLast);
            hitAnimation.PlaySound();
        }

        // Needs the last flight of the streak, goals reached at collect time, all goals still
        // complete now and at least one exit animation. Random.Range with ints excludes the upper
        // bound, so any index can be picked.
        if (isLast 
            && goalReached
            && Character.AllCollectGoalsCompleted() 
            && exitAnimations.Length > 0)
        {
            var exitAnimation = exitAnimations[UnityEngine.Random.Range(0, exitAnimations.Length)];
            Character.PlayClampedAnim(exitAnimation.animation, delayBeforeExitAnimation);
            exitAnimation.PlaySound(delayBeforeExitAnimation);
        }
    }

    protected override Vector3 ModifyFlyPosition(Vector3 position, float t)
    {
        if (!useHorizontalCurve)
        {
            return base.ModifyFlyPosition(position, t);
        }

        // The horizontal curve replaces the base downward sag and is added to x.
        position.x += horizontalCurve.Evaluate(t);
        return position;
    }

    protected override void ModifyCollectTransform(Transform collectTransform, float t)
    {
        collectTransform.localScale = Vector3.one * initialScale * scaleCurve.Evaluate(t);
    }

    [Serializable]
    public class HitAnimation
    {
        public string animation;

        [OptionalSerializedField]
        public SoundReference sound;

        public void PlaySound(float delay = 0)
        {
            if (sound != null)
            {
                sound.PlayDelayed(delay);
            }
        }
    }    
}
