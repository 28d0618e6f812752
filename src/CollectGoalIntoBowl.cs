/*
 * Flies collected pieces into a bowl drawn by bones and slots of the character's Spine skeleton.
 * It records each landed piece's image id in a list shared by all bowl animators of the same
 * character. After each Spine update, the bowl slots show those images and the bowl bones are
 * pinned to a pose taken from bonePoseAnimation. That pose's timelines are also copied into every
 * other animation. When the last flight of a streak completes this animator's goals, the eat
 * animation plays and every bowl animator of the character stops updating the bowl.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
public class CollectGoalIntoBowl : CollectGoalAnimator
{
	public string[] bowlBoneNames;
	public string[] bowlSlotNames;
	public PieceIdToSlotName[] pieceIdToSlotNames;

	public string[] bowlImageSlots;
	public string[] bowlImageAttachments;

	public string bonePoseAnimation;
	public AnimationCurve scaleCurve;
	public string eatAnimation;
	public SoundReference eatSound;
	public float eatSoundDelay;
	public SoundReference pieceIntoBowlSound;

	[Serializable]
	public class PieceIdToSlotName
	{
		public string id;
		public string spineImageId;
	}

	private Bone[] bowlBones;
	private Slot[] bowlSlots;
	private Slot[] bowlImages;
	private BoneSetupData[] bowlBoneSetupDatas;
	private Attachment[] bowlAttachments;
	private List<string> currentItemsInBowl;
	private float initialScale;
	/// <summary>
	/// Once true, SpineOnUpdateComplete stops clearing slots and pinning bones.
	/// </summary>
	private bool isGoalComplete;

	struct BoneSetupData
	{
		public float x;
		public float y;
		public float rotation;
	}
    

    protected override void Initialized()
    {
        // The first bowl animator of a character creates the list, and later ones reuse it, so
        // pieces from all of them fill one bowl.
        if (!sharedItemsInBowl.TryGetValue(Character, out currentItemsInBowl))
        {
            currentItemsInBowl = new List<string>();
            sharedItemsInBowl.Add(Character, currentItemsInBowl);
        }

        Character.Spine.UpdateComplete += SpineOnUpdateComplete;
        FindBowlBones();
    }

    protected override void Destroyed()
    {
        Character.Spine.UpdateComplete -= SpineOnUpdateComplete;
        Character.Spine.UpdateComplete -= ShowBowlOnly;

        // Removal drops the list for every animator of this character, not only this one.
        if (sharedItemsInBowl.ContainsKey(Character))
        {
            sharedItemsInBowl.Remove(Character);
        }
    }

    private static Dictionary<CollectGoalCharacter, List<string>> sharedItemsInBowl = new Dictionary<CollectGoalCharacter, List<string>>();

	private void FindBowlBones()
	{
		bowlBones = new Bone[bowlBoneNames.Length];
		// Slots share indexes with bones. SpineOnUpdateComplete uses the same index i for a bone
		// and its slot.
		bowlSlots = new Slot[bowlBoneNames.Length];
		for (int i = 0; i < bowlBoneNames.Length; i++)
		{
			bowlBones[i] = Character.Spine.skeleton.FindBone(bowlBoneNames[i]);
		}
		for (int i = 0; i < bowlSlotNames.Length; i++)
		{
			bowlSlots[i] = Character.Spine.skeleton.FindSlot(bowlSlotNames[i]);
		}
		bowlImages = new Slot[bowlImageSlots.Length];
		for (int i = 0; i < bowlImageSlots.Length; i++)
		{
			bowlImages[i] = Character.Spine.skeleton.FindSlot(bowlImageSlots[i]);
		}
		bowlAttachments = new Attachment[bowlImageAttachments.Length];
		for (int i = 0; i < bowlImageAttachments.Length; i++)
		{
			// Each attachment is looked up under the image slot at the same index, so the two
			// image arrays are parallel.
			bowlAttachments[i] = Character.Spine.skeleton.GetAttachment(bowlImageSlots[i], bowlImageAttachments[i]);
		}
		bowlBoneSetupDatas = new BoneSetupData[bowlBones.Length];
		FindAndHookupBoneSetupAnimation();
	}

	void FindAndHookupBoneSetupAnimation()
	{
		if (String.IsNullOrEmpty(bonePoseAnimation))
			return;
		var boneSetupAnimation = Character.Spine.state.Data.skeletonData.FindAnimation(bonePoseAnimation);
		var bonesTimeLines = new List<Timeline>();
		for (int i = 0; i < boneSetupAnimation.timelines.Count; i++)
		{
			TranslateTimeline tLine = boneSetupAnimation.timelines[i] as TranslateTimeline;
			if (tLine != null)
			{
				// Scale is a subclass of TranslateTimeline, we dont wan't to take data from
				// that since it will add a crazy amount of setup. :)
				if (tLine is ScaleTimeline)
					continue;
				// Shear is a subclas of TranslateTimeline, we dont care apparently
				if (tLine is ShearTimeline)
					continue;
				for (int j = 0; j < bowlBones.Length; j++)
				{
					if (bowlBones[j].data.index == tLine.boneIndex)
					{
						// Store the position as specified in the setup pose animation :)
						bowlBoneSetupDatas[j].x = tLine.frames[1];
						// Spine translate frames hold time, x and y for each key, so entries 1 and
						// 2 are the first key's x and y.
						bowlBoneSetupDatas[j].y = tLine.frames[2];
						// Create a timeline which only has 1 frame... which last forever..
						var timeLine = new TranslateTimeline(1);
						timeLine.BoneIndex = bowlBones[j].data.index;
						for (int k = 0; k < timeLine.frames.Length; k++)
						{
							timeLine.frames[k] = tLine.frames[k];
						}
						bonesTimeLines.Add(timeLine);
					}
				}

			}
			RotateTimeline rLine = boneSetupAnimation.timelines[i] as RotateTimeline;
			if (rLine != null)
			{
				for (int j = 0; j < bowlBones.Length; j++)
				{
					if (bowlBones[j].data.index == rLine.boneIndex)
					{
						// Spine rotate frames hold time and angle for each key, so entry 1 is the
						// first key's angle.
						bowlBoneSetupDatas[j].rotation = rLine.frames[1];
						// Create a timeline which only has 1 frame... which last forever..
						var timeLine = new RotateTimeline(1);
						timeLine.BoneIndex = bowlBones[j].data.index;
						for (int k = 0; k < timeLine.frames.Length; k++)
						{
							timeLine.frames[k] = rLine.frames[k];
						}
						bonesTimeLines.Add(timeLine);
					}
				}
			}
		}
		// Now add all modified timelines to all animations exept the setup pose animation :)
		var animations = Character.Spine.state.Data.skeletonData.Animations;
		for (int i = 0; i < animations.Count; i++)
		{
			if (animations[i] == boneSetupAnimation)
				continue;
			// Every other animation gets these single-key timelines, so the bowl bones hold the
			// pose whichever animation plays.
			animations[i].Timelines.AddRange(bonesTimeLines);
		}
	}

	protected override Vector3 GetTargetPosition(CollectGoal goal)
	{
		if (bowlBones == null)
		{
			return base.GetTargetPosition(goal);
		}
		// The number of pieces so far picks the bone, clamped to the last one: with 3 bones and 5
		// pieces it uses index 2.
		var bone = bowlBones[Mathf.Min(bowlBones.Length - 1, currentItemsInBowl.Count)];
		// Bone world coordinates are in skeleton space, so they go through the Spine object's
		// transform to reach scene space.
		return Character.Spine.transform.TransformPoint(new Vector3(bone.worldX, bone.worldY ,0));
	}

	protected override void CollectEnded(ECS.Entity e, CollectGoal goal, bool isLast, bool animatorGoalReached, bool goalReached, int streakIndex)
	{
		// Every mapping whose id matches appends its image, so duplicate ids add several entries
		// and no match adds none.
		for (int i = 0; i < pieceIdToSlotNames.Length; i++)
		{
			if (goal.GoalType.Id == pieceIdToSlotNames[i].id)
			{
				currentItemsInBowl.Add(pieceIdToSlotNames[i].spineImageId);
			}
		}
		if (isLast)
		{
			if (animatorGoalReached)
			{
				if (!String.IsNullOrEmpty(eatAnimation))
				{
					Character.PlayAnimation(eatAnimation, 1, true);
					eatSound.PlayDelayed(eatSoundDelay);
					isGoalComplete = true;
					// Marks every bowl animator of this character as complete, freezing each one's
					// bowl display.
					Character.IterateAnimators<CollectGoalIntoBowl>((a) =>
					{
						a.isGoalComplete = true;
					});
				}
			}
		}

		// Here streakIndex is the flight's place in its streak, so sounds step through the
		// sequence during a streak.
		pieceIntoBowlSound.Sound.PlaySequential(streakIndex);
	}

	void SpineOnUpdateComplete(ISkeletonAnimation animatedSkeletonComponent)
	{
		// This runs after Spine applies the current animation on each update, so these settings
		// override it.
		for (int i = 0; i < bowlSlots.Length; i++)
		{
			// Slot i shows the i-th piece in the list, and slots beyond the piece count are
			// cleared.
			bool shouldShow = i < currentItemsInBowl.Count;
			if (!isGoalComplete)
			{
				// Show the pieces that have been added to the bowl
				bowlSlots[i].attachment = shouldShow ? Character.Spine.skeleton.GetAttachment(bowlSlotNames[i], currentItemsInBowl[i]) : null;
			}
			else
			{
				// Once the goal is complete, keep the collected pieces in the
				// bowl until the character has finished grabbing them.
				if (shouldShow && bowlSlots[i].attachment != null)
				{
					bowlSlots[i].attachment = Character.Spine.skeleton.GetAttachment(bowlSlotNames[i], currentItemsInBowl[i]);
				}
			}
			// Pins each bowl bone back to the values read from the pose animation.
			if(!isGoalComplete && !String.IsNullOrEmpty(bonePoseAnimation))
			{
				// fix rotation of bone
                bowlBones[i].worldX = bowlBoneSetupDatas[i].x;
                bowlBones[i].worldY = bowlBoneSetupDatas[i].y;
                bowlBones[i].rotation = bowlBoneSetupDatas[i].rotation;
			}
		}
		if (!isGoalComplete)
		{
			for (int i = 0; i < bowlImages.Length; i++)
			{
				// Puts the stored image attachments back on each update until the goal is
				// complete.
				bowlImages[i].Attachment = bowlAttachments[i];
			}
		}

	}

    protected override void CollectStarted(ECS.Entity e, CollectGoal goal, bool isFirst)
    {
        var renderable = e.GetComponent<Renderable>();
        initialScale = renderable.Transform.localScale.x;
    }

    protected override void ModifyCollectTransform(Transform collectTransform, float t)
    {
        collectTransform.localScale = Vector3.one * initialScale * scaleCurve.Evaluate(t);
    }

    public void ActivateShowBowlOnly()
    {
        // Only Destroyed removes this handler.
        Character.Spine.UpdateComplete += ShowBowlOnly;
    }

    void ShowBowlOnly(ISkeletonAnimation animatedSkeletonComponent)
    {
        var skeleton = this.Character.Spine.skeleton;

        var slots = skeleton.slots;
        for (int i = 0; i<slots.Count; i++)
        {
            if (!IsSlotABowlSlot(slots[i]))
            {
                // Setting alpha to 0 on each update hides every slot that is not a bowl image or
                // bowl piece slot.
                slots[i].A = 0;
            }
        }
    }

    bool IsSlotABowlSlot(Slot slot)
    {
        for (int i=0; i<bowlImages.Length; i++)
        {
            if (slot == bowlImages[i])
            {
                return true;
            }
        }

        for (int i=0; i<bowlSlots.Length; i++)
        {
            if (slot == bowlSlots[i])
            {
                return true;
            }
        }

        return false;
    }
}
