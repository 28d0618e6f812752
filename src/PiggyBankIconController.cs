/*
 * Drives the piggy bank icon's Spine skeleton on track 0. A serialized table maps each piggy bank
 * state to an animation, and the State setter and SetState both store the state and then look up
 * its entry. The setter assigns the skeleton's AnimationName, while SetState plays the entry
 * looping on track 0. When no entry matches, the state is still stored but the animation is left
 * unchanged. The remaining methods play collect, emptying, coin popping or offer clips, and
 * WaitUntilAnimationIsFinished lets coroutines wait for track 0 to clear.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using VelviNia.Programming_Teasers.Extensions;
using Spine;
using Spine.Unity;

public class PiggyBankIconController : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation spine;

    [SerializeField]
    private StateAnimation[] stateAnimations;
	
	[SerializeField][SpineAnimation]
	private string collectAnimation;

	[SerializeField][SpineAnimation]
	private string unlockAnimation;
	
	[SerializeField][SpineAnimation]
	private string emptyAnimation;
	
	[SerializeField][SpineAnimation]
	private string coinPoppingAnimation;
	
	[SerializeField][SpineAnimation]
	private string offerAnimation;
	
    private VelviNia.PuzzleGame.PiggyBank.PiggyBankManager.PiggyBankState currentState;

    [Serializable]
    public class StateAnimation
    {
		public VelviNia.PuzzleGame.PiggyBank.PiggyBankManager.PiggyBankState PiggyBankState;

        [SpineAnimation]
        public string Animation;
    }

    /// <summary>
    /// Unlike SetState, this assigns AnimationName rather than calling PlayAnimation.
    /// </summary>
    [Instantiator.SerializeProperty]
    public VelviNia.PuzzleGame.PiggyBank.PiggyBankManager.PiggyBankState State
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value;

            var stateAnimation = GetStateAnimation(currentState);
            if (stateAnimation != null)
            {
                spine.AnimationName = stateAnimation.Animation;
            }
        }
    }

	public void SetState(VelviNia.PuzzleGame.PiggyBank.PiggyBankManager.PiggyBankState state)
    {
        currentState = state;

        var stateAnimation = GetStateAnimation(currentState);
        if (stateAnimation != null)
        {
            spine.PlayAnimation(0, stateAnimation.Animation, true);
        }
    }

    /// <summary>
    /// Linear search that returns null for an empty table or an unmatched state.
    /// </summary>
    private StateAnimation GetStateAnimation(VelviNia.PuzzleGame.PiggyBank.PiggyBankManager.PiggyBankState state)
    {
        for (var i = 0; i < stateAnimations.Length; i++)
        {
            var a = stateAnimations[i];
			if (a.PiggyBankState == state)
            {
                return a;
            }
        }
        return null;
    }

	public void PlayCollectAnimation()
	{
		spine.PlayAnimation(0, collectAnimation, false);
	}

	public void PlayEmptying()
	{
		spine.PlayAnimation(0, unlockAnimation, false);
		// Queued on the same track behind the unlock clip with a zero delay, so emptying follows
		// unlocking.
		spine.AddAnimationInQueue(0, emptyAnimation, false, 0);
	}

	public void PlayCoinPoppingAnimation()
	{
		spine.PlayAnimation(0, coinPoppingAnimation, true);
	}

    public void PlayOfferAnimation()
    {
        spine.PlayAnimation(0, offerAnimation, true);
    }
	
	public IEnumerator WaitUntilAnimationIsFinished()
	{
		// A null AnimationState also ends the wait, so the loop cannot run forever on a skeleton
		// without one.
		while (spine.AnimationState != null && spine.AnimationState.GetCurrent(0) != null)
        {
            yield return null;
        }
	}
}
