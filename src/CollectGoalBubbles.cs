/*
 * Sends each collected copy toward a random point in bubbleTargetArea, scaling it by scaleCurve,
 * and spawns a bubble where it lands. The bubble grows by bubbleScaleCurve while circling its
 * spawn point, then bursts into particles and is destroyed. The first flight of a streak plays the
 * character's bubble animation and sound once it passes a set point in its flight. An
 * "AffectBubble" Spine event on that animation sets turbulence to 1. The value then decays in
 * DoStep and widens the circles of every bubble alive. Bubbles run on a separate runner, so they
 * outlive the flight that spawned them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Fibers;
using TactileModules.Validation;

public class CollectGoalBubbles : CollectGoalAnimator
{
	public UIElement bubbleTargetArea;
	public GameObject bubblePrefab;
	public AnimationCurve scaleCurve;

    public string BubblePlayAnimation;
    public float normalizedTimeToTriggerBubbleAnim;
    public AnimationCurve bubbleScaleCurve;
    public Vector3 spawnOffset;
    public float turbulenceDiminishFactor = 0.9f;
    public float bubbleTurbulenceRadius = 20;
    public float bubbleRotationSpeed = 20;
    public float bubbleturbulenceDiminishFactor = 0.9f;
    public ParticleSystem bubbleBurstParticleEffect;
    public SoundReference sound;

    private FiberRunner bubbleLogic;
    private List<Transform> zSortedTransforms;
    /// <summary>
    /// Picked in CollectStarted, which the base calls just before GetTargetPosition, so each flight
    /// aims at the point picked for it.
    /// </summary>
    private Vector3 nextBubbleTarget;
    private Vector3 startScale;
    private float turbulence;
    private AudioSource playingSound;
	
    /// <summary>
    /// Local x lies in [-w/2, w/2] and y in [-h/2, h/2]. For a 200x100 element that gives x in
    /// [-100, 100] and y in [-50, 50].
    /// </summary>
    private Vector3 GetRandomPositionInArea(UIElement element)
	{
		// z of 0 keeps the point on the element's plane, and TransformPoint turns it into a world
		// position.
		return element.transform.TransformPoint(new Vector3(-element.Size.x * 0.5f + UnityEngine.Random.value * element.Size.x,
																		-element.Size.y * 0.5f + UnityEngine.Random.value * element.Size.y,
																		 0));
	}

    protected override void CollectStarted(ECS.Entity e, CollectGoal goal, bool isFirst)
    {
        nextBubbleTarget = GetRandomPositionInArea(bubbleTargetArea);
        var renderable = e.GetComponent<Renderable>();
        startScale = renderable.Transform.localScale;
    }

    protected override Vector3 GetTargetPosition(CollectGoal goal)
    {
        return nextBubbleTarget;
    }

    protected override void DoStep() 
	{
        // Lerps by factor times delta time. With 0.9 and a 0.016 second frame, a turbulence of 1
        // drops to about 0.986 in one step.
        turbulence = Mathf.Lerp(turbulence, 0, turbulenceDiminishFactor * Time.deltaTime);
        this.bubbleLogic.Step();
	}

	protected override void Initialized()
	{
        bubbleLogic = new FiberRunner(FiberBucket.Manual);
		zSortedTransforms = new List<Transform>();

		zSortedTransforms.Add(Character.transform);
        // The templates are turned off so only the instances switched on in BubbleLogic appear.
        bubblePrefab.SetActive(false);
        this.bubbleBurstParticleEffect.gameObject.SetActive(false);
	}

    protected override void Destroyed()
    {
        bubbleLogic.Terminate();
    }

    protected override void CollectEnded(ECS.Entity e, CollectGoal goal, bool isLast, bool animatorGoalReached, bool goalReached, int streakIndex)
    {
        var renderable = e.GetComponent<Renderable>();
        // The bubble spawns where the copy landed, plus spawnOffset.
        bubbleLogic.Run(BubbleLogic(renderable.Transform.position + spawnOffset), false);
    }

    protected override bool CollectTrigger(ECS.Entity e, CollectGoal goal, bool isFirst, float t)
    {
        // Returning false keeps the base calling this each frame until t reaches the threshold.
        if (t < normalizedTimeToTriggerBubbleAnim)
            return false;

        if (isFirst)
        {
            if (Character.Spine.state.GetCurrent(0) != null)
            {
                // The handler is removed from the current entry before the animation plays and
                // added to whichever entry is current afterwards, so it is not attached twice when
                // the same entry stays current.
                Character.Spine.state.GetCurrent(0).Event -= OnEvent;
        }

            Character.PlayAnimation(BubblePlayAnimation, 1, true);
			
            if (playingSound == null || !playingSound.isPlaying)
            {
                // A new sound starts only if the last one stopped. The callback stores its
                // AudioSource for that check.
                sound.PlayDelayed(0f, (s) => playingSound = s);
            }

            if (Character.Spine.state.GetCurrent(0) != null)
            {
                Character.Spine.state.GetCurrent(0).Event += OnEvent;
        }
        }

        return true;
    }

    void OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event _event)
    {
        if (_event.Data.name == "AffectBubble")
        {
            this.turbulence = 1;
        }
    }

    protected override void ModifyCollectTransform(Transform collectTransform, float t)
    {
        collectTransform.localScale = startScale * scaleCurve.Evaluate(t);
    }

    IEnumerator BubbleLogic(Vector3 startPosition)
    {
        var bubble = Instantiate(bubblePrefab);
        bubble.SetActive(true);
        var bubbleTransform = bubble.transform;
        bubbleTransform.SetParent(Character.transform.parent, false);

        var particlesObject = Instantiate(this.bubbleBurstParticleEffect.gameObject);
        var particles = particlesObject.GetComponent<ParticleSystem>();
        particlesObject.SetActive(false);

        var subTransform = bubbleTransform.GetChild(0);

        yield return new Fiber.OnExit(() =>
        {
            zSortedTransforms.Remove(bubbleTransform);
            bubbleTransform.SetParent(null, false);
            Destroy(bubble);
            Destroy(particlesObject);
        });

        bubbleTransform.position = startPosition;

        var scaleFiber = new Fiber(FiberAnimation.ScaleTransform(bubbleTransform, Vector3.zero, Vector3.one, bubbleScaleCurve, 0), FiberBucket.Manual);
        var targetTurbulence = 0f;
        var rotation = Mathf.PI * 2 * UnityEngine.Random.value;
        // The loop lasts as long as the scale animation. Each frame the bubble circles its start
        // point at bubbleTurbulenceRadius times targetTurbulence, for example 20 × 0.5 = 10 units.
        while (scaleFiber.Step())
        {
            targetTurbulence = Mathf.Lerp(targetTurbulence, this.turbulence, bubbleturbulenceDiminishFactor * Time.deltaTime);
            rotation += bubbleRotationSpeed * Time.deltaTime;
            bubbleTransform.position = startPosition + new Vector3(Mathf.Sin(rotation), Mathf.Cos(rotation)) * bubbleTurbulenceRadius * targetTurbulence;
            yield return null;
        }
        bubble.SetActive(false);
        particlesObject.SetActive(true);
        particlesObject.transform.position = subTransform.position;
        particles.Play();
        // Waits for the burst's duration plus particle lifetime, so the particles finish before
        // OnExit destroys them.
        yield return FiberHelper.Wait(particles.duration + particles.startLifetime);
    }
}
