/*
 * Starts a level with GoalTests.Start, collects goal pieces with GoalsDemo.Collect and advances it
 * with level.Frames, then checks what the first character's collect animators did. The first and
 * third tests hook GoalCollected, GoalCompleted or AnimationStarted before collecting, so their
 * lists fill while frames run. The others read the Spine track, skeleton bones, slots and
 * timelines directly.
 */
using System;
using System.Collections.Generic;
using Spine;
using UnityEngine;
using Xunit;

public class AnimatorTests
{
    /// <summary>
    /// With the event named AffectBubble a bubble must drift 1 to 20 units from its spawn point;
    /// with any other name it must stay within 0.001 of it.
    /// </summary>
    [Theory]
    [InlineData("AffectBubble", true)]
    [InlineData("Other", false)]
    public void OneStreakBlowsOnceAndItsBubblesLandInTheTargetAreaThenWobbleOnAffectBubbleAndAreDestroyedAfterTheirBurst(string eventName, bool wobbles)
    {
        var (level, goals) = GoalTests.Start("big");
        var owl = level.Creator.Characters[0];
        var holder = owl.transform.parent;
        CollectGoalBubbles bubbles = null;
        owl.IterateAnimators<CollectGoalBubbles>(a => bubbles = a);
        // Renames the first event of the blow animation in the skeleton data, so the wobble can
        // only come from that event's name.
        owl.Spine.skeletonData.FindAnimation("blow").events[0].Data.name = eventName;
        var landings = new List<Vector3>();
        // A landing is the collected piece's Renderable position at the moment GoalCollected
        // fires.
        owl.GoalCollected += (e, goal) => landings.Add(e.GetComponent<Renderable>().Transform.position);
        var started = new List<string>();
        owl.AnimationStarted += started.Add;
        Transform bubble = null;
        float wobble = 0;
        int burstFrames = 0;

        // Three pieces at once form one streak, so blow must start exactly once.
        GoalsDemo.Collect(level, goals[0], goals[0], goals[0]);
        for (int i = 0; i < 40; i++)
        {
            level.Frames(1);
            if (landings.Count > 0 && bubble == null)
            {
                // When the first landing is reported, the holder's second child is taken as that
                // bubble, and its name confirms it.
                bubble = holder.GetChild(1);
                Assert.Equal("bubble", bubble.name);
            }
            // While the bubble is attached and active, the largest xy distance from the first
            // landing plus spawnOffset is kept. Frames where it is attached but inactive count as
            // burst frames, and 7 to 9 are expected.
            if (bubble != null && bubble.parent != null && bubble.gameObject.activeSelf)
            {
                var offset = bubble.position - (landings[0] + bubbles.spawnOffset);
                wobble = Math.Max(wobble, (float)Math.Sqrt(offset.x * offset.x + offset.y * offset.y));
            }
            else if (bubble != null && bubble.parent != null)
            {
                burstFrames++;
            }
        }

        foreach (var landing in landings)
        {
            var local = landing - bubbles.bubbleTargetArea.transform.position;
            Assert.InRange(local.x, -100, 100);
            // The 0.01 above 50 lets a landing sit on the top edge of the target area.
            Assert.InRange(local.y, -50, 50.01f);
        }
        Assert.Equal(3, landings.Count);
        Assert.Single(started, "blow");
        Assert.InRange(wobble, wobbles ? 1 : 0, wobbles ? 20 : 0.001f);
        Assert.InRange(burstFrames, 7, 9);
        // Destroy detaches a GameObject from its parent, so a null parent is taken as the bubble
        // having been destroyed.
        Assert.Null(bubble.parent);
    }

    [Fact]
    public void HitCharacterStartsOncePerStreakAfterTheDelayEndsOnTheLastPieceAndExitsWhenAllIsDone()
    {
        var (level, goals) = GoalTests.Start("blue");
        var crow = level.Creator.Characters[0];

        // The first piece alone must not show duck within one frame. The second and third pieces
        // each get 25 frames, which yield duck, hit, ouch and then duck, ouch, exit.
        GoalsDemo.Collect(level, goals[0]);
        level.Frames(1);
        Assert.NotEqual("duck", crow.Spine.AnimationName);
        GoalsDemo.Collect(level, goals[0]);
        var played = Started(level, crow, 25);
        GoalsDemo.Collect(level, goals[0]);
        played.AddRange(Started(level, crow, 25));

        Assert.Equal(new[] { "duck", "hit", "ouch", "duck", "ouch", "exit" }, played);
    }

    /// <summary>
    /// The animations started on the character's track over the frames, idle and its breaks left
    /// out.
    /// </summary>
    private static List<string> Started(Level level, CollectGoalCharacter character, int frames)
    {
        var entries = new List<TrackEntry>();
        for (int i = 0; i < frames; i++)
        {
            level.Frames(1);
            var entry = character.Spine.state.GetCurrent(0);
            // Entries are compared by reference: one entry held over many frames counts once, and
            // a replay as a new entry counts again.
            if (entry != null && !entries.Contains(entry) && entry.Animation.name != "idle" && entry.Animation.name != "blink")
            {
                entries.Add(entry);
            }
        }
        return entries.ConvertAll(e => e.Animation.name);
    }

    /// <summary>
    /// The bear gets a second bowl animator (its default) for green; both fill one bowl, and the
    /// bear completes only when both goals are done.
    /// </summary>
    [Fact]
    public void BowlSlotsShowTheCollectedImagesInOrderAtTheNextBoneAndEatingCompletesEveryBowl()
    {
        var database = Characters.Database();
        // Giving character 1 a Bowl default animator makes the bear handle green through a second
        // bowl animator.
        database.characters[1].defaultCollectAnimator = Characters.Bowl();
        var (level, goals) = GoalTests.Start("red green", database);
        var bear = level.Creator.Characters[0];
        // Two pieces per goal means the four collections, alternating red and green, finish both
        // goals.
        goals[0].AmountLeft = goals[1].AmountLeft = 2;
        var skeleton = bear.Spine.skeleton;
        var target = Vector3.zero;
        var seen = new List<string>();
        var completedAfter = new List<int>();
        bear.GoalCompleted += c => completedAfter.Add(seen.Count);
        bear.GoalCollected += (e, goal) =>
        {
            var at = e.GetComponent<Renderable>().Transform.position;
            // Each entry records whether eat is playing and whether the landing is within 0.01 (x
            // plus y distance) of the bone's world point. Slots 0 to 2 are appended later, with
            // "-" for an empty slot.
            seen.Add($"{bear.Spine.AnimationName == "eat"} {Math.Abs(at.x - target.x) + Math.Abs(at.y - target.y) < 0.01f}");
        };

        for (int i = 0; i < 4; i++)
        {
            // Pieces 0, 1, 2 and 3 target bones bowl0, bowl1, bowl2 and bowl2, because Math.Min
            // caps the index at 2.
            var bone = skeleton.FindBone("bowl" + Math.Min(i, 2));
            target = bear.Spine.transform.TransformPoint(new Vector3(bone.worldX, bone.worldY, 0));
            GoalsDemo.Collect(level, goals[i % 2]);
            level.Frames(20);
            for (int j = 0; j < 3; j++)
            {
                seen[i] += " " + (skeleton.FindSlot("slot" + j).attachment?.name ?? "-");
            }
        }

        // Only slot0 and slot1 fill (cherry, then leaf), and eat is playing from the third piece
        // on. GoalCompleted fires once, when all four entries exist.
        Assert.Equal(new[] { "False True cherry - -", "False True cherry leaf -", "True True cherry leaf -", "True True cherry leaf -" }, seen);
        Assert.Equal(new[] { 4 }, completedAfter);
    }

    [Fact]
    public void BowlPoseIsAddedToEveryOtherAnimationAndHeldAndShowBowlOnlyHidesTheOtherSlots()
    {
        var (level, _) = GoalTests.Start("red");
        var bear = level.Creator.Characters[0];
        var data = bear.Spine.skeletonData;
        var pose = data.FindAnimation("pose");
        var bone = bear.Spine.skeleton.FindBone("bowl0");

        Assert.Equal(8, pose.timelines.Count);
        foreach (var animation in data.Animations)
        {
            if (animation != pose)
            {
                // Every animation except pose must carry the same six timelines: a translate and a
                // rotate for each of bones 1 to 3.
                Assert.Equal("T1 -40 60, R1 -10, T2 0 60, R2 0, T3 40 60, R3 10", string.Join(", ", animation.timelines.ConvertAll(Describe)));
            }
        }
        // After Start, bone bowl0 already stands at the T1 and R1 values.
        Assert.Equal((-40f, 60f, -10f), (bone.worldX, bone.worldY, bone.rotation));
        Assert.Equal("bowlImage", bear.Spine.skeleton.FindSlot("bowl").Attachment.name);

        bear.IterateAnimators<CollectGoalIntoBowl>(a => a.ActivateShowBowlOnly());
        level.Frames(1);
        // Each slot name is followed by its alpha, so body0 means only body is hidden.
        Assert.Equal("body0 slot01 slot11 slot21 bowl1", string.Join(" ", bear.Spine.skeleton.slots.ConvertAll(s => s.data.name + s.A)));
    }

    private static string Describe(Timeline timeline)
    {
        var translate = timeline as TranslateTimeline;
        var rotate = timeline as RotateTimeline;
        // Gives the type name's first letter, the bone index and the first key's values after its
        // time: frames 1 and 2 for a translate, frame 1 for a rotate.
        return timeline.GetType().Name[0] + (translate != null
            ? $"{translate.boneIndex} {translate.frames[1]} {translate.frames[2]}"
            : $"{rotate.boneIndex} {rotate.frames[1]}");
    }
}
