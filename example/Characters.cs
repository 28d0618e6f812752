/*
 * Assembles the goal-character database in code. It has four entries, and each pairs a character
 * prefab with one piece type, an optional animator for that type and a default animator. Character
 * builds every prefab around the single SkeletonData made by Skeleton and sets its fields by name
 * through Build.Set. The animators are separate prefabs whose component is added by Animator,
 * which also gives each one a 0..1 fly curve. Every animation name a prefab refers to has to exist
 * in Skeleton's list.
 */
using System.Collections.Generic;
using Spine;
using UnityEngine;

/// <summary>
/// The goal characters' database and prefabs: the crow (antagonist, hit by blue pieces), the bear
/// (red pieces go into its bowl; it contains the cub), the cub (green) and the owl (the fallback,
/// blowing bubbles). All share one skeleton with every animation they play.
/// </summary>
public static class Characters
{
    public static CollectGoalCharacterDatabase Database()
    {
        // One SkeletonData is passed to every character, so all the prefabs refer to the same
        // bones, slots and animations.
        var skeleton = Skeleton();
        // This animator is the default for three of the entries and gets only the base fly curve.
        var plain = Animator<CollectGoalAnimator>(Engine.Prefab("plain"));
        // Built once and used twice: as the prefab of the cub entry, and in the bear entry's
        // containedCharacters.
        var cub = Character("cub", skeleton);
        return new CollectGoalCharacterDatabase
        {
            characters = new List<CollectGoalCharacterDatabase.Character>
            {
                Entry("crow", 0, Character("crow", skeleton, true), Pieces.Blue, Hit(), plain),
                Entry("bear", 1, Character("bear", skeleton), Pieces.Red, Bowl(), plain, cub),
                Entry("cub", 2, cub, Pieces.Green, null, plain),
                Entry("owl", 3, Character("owl", skeleton), Pieces.Custom, null, Bubbles()),
            },
        };
    }

    /// <summary>
    /// Each entry holds exactly one collect goal. animator may be null, and when nothing is passed
    /// for contained it becomes an empty list.
    /// </summary>
    private static CollectGoalCharacterDatabase.Character Entry(string name, int order, CollectGoalCharacter prefab,
        EntityType type, CollectGoalAnimator animator, CollectGoalAnimator defaultAnimator, params CollectGoalCharacter[] contained)
    {
        return new CollectGoalCharacterDatabase.Character
        {
            name = name,
            order = order,
            characterPrefab = prefab,
            collectGoals = new List<CollectGoalCharacterDatabase.CharacterCollectGoal>
            {
                new CollectGoalCharacterDatabase.CharacterCollectGoal { EntityType = type, CollectAnimation = animator },
            },
            defaultCollectAnimator = defaultAnimator,
            containedCharacters = new List<CollectGoalCharacter>(contained),
        };
    }

    /// <summary>
    /// A character prefab: a pivot with the skeleton and the jump, the icon area above it, a
    /// shadow.
    /// </summary>
    public static CollectGoalCharacter Character(string name, SkeletonData skeleton, bool antagonist = false)
    {
        // The hierarchy is prefab > pivot > spine, with icons 150 above the prefab and shadow as
        // siblings of pivot. The jump Animation sits on pivot, which carries the skeleton object.
        var prefab = Engine.Prefab(name);
        var pivot = Build.Child(prefab, "pivot");
        var spine = Build.Child(pivot, "spine");
        var icons = Build.Child(prefab, "icons", 0, 150);
        var shadow = Build.Child(prefab, "shadow");
        spine.AddComponent<SkeletonAnimation>().skeletonData = skeleton;
        // The names must match the serialized fields that Engine.SetField writes. The animation
        // strings idle, reaction, laugh, leave and blink are all added in Skeleton.
        return Build.Set(prefab.AddComponent<CollectGoalCharacter>(),
            ("isAntagonist", antagonist), ("characterPivot", pivot.transform),
            ("iconAreaInstantiator", Build.Set(icons.AddComponent<UIInstantiator>(), ("prefab", IconArea()))),
            ("spine", spine.GetComponent<SkeletonAnimation>()), ("idleAnimation", "idle"),
            ("reactionAnimation", "reaction"), ("antagonistCompletedAnimation", "laugh"),
            ("antagonistExitedAnimation", "leave"), ("idleBreakAnimations", new[] { "blink" }),
            ("jumpAnimation", pivot.AddComponent<UnityEngine.Animation>()), ("shadow", shadow),
            ("reactionAnimationSound", Build.Sound("reaction", 0.8f)), ("jumpAwaySound", Build.Sound("jump", 0.5f)));
    }

    private static GameObject IconArea()
    {
        // The hierarchy is prefab > fade > area > flow. fade becomes the fadePivot, area gets a
        // 120x120 element, and flow holds the layout.
        var prefab = Engine.Prefab("iconArea");
        var fade = Build.Child(prefab, "fade");
        var area = Build.Child(fade, "area");
        var flow = Build.Child(area, "flow");
        var iconArea = prefab.AddComponent<CollectGoalIconArea>();
        iconArea.iconPrefab = Icon();
        iconArea.flowLayout = flow.AddComponent<UIFlowLayout>();
        iconArea.area = Build.Element(area, 120, 120);
        iconArea.fadePivot = fade.transform;
        // Three values put keys at times 0, 0.5 and 1, so the curve overshoots to 1.1 halfway
        // before settling at 1.
        iconArea.fadeIn = Build.Curve(0, 1.1f, 1);
        iconArea.fadeOut = Build.Curve(0, 1);
        return prefab;
    }

    private static CollectGoalIcon Icon()
    {
        var prefab = Engine.Prefab("icon");
        var piece = Build.Child(prefab, "piece");
        // Child order matters: piece is child 0 and label is child 1, sitting 60 below. GoalsDemo
        // reads them by those indices.
        var label = Build.Child(prefab, "label", 0, -60);
        Build.Element(prefab, 120, 120);
        return Build.Set(prefab.AddComponent<CollectGoalIcon>(),
            ("goalPrefabLocation", Build.Element(piece, 100, 100)), ("amountLabel", label.AddComponent<UILabel>()));
    }

    /// <summary>
    /// Bones root and bowl0..2, slots body, slot0..2 (cherry or leaf images) and bowl, and the
    /// animations; "pose" moves and turns the bowl bones (and scales one, moves root).
    /// </summary>
    public static SkeletonData Skeleton()
    {
        // The root bone is index 0 and bowl0..2 take indices 1..3, which the timelines' boneIndex
        // values use.
        var data = new SkeletonData();
        var pose = new Spine.Animation { name = "pose" };
        data.bones.Add(new BoneData { name = "root" });
        // Frames are read as time followed by values. Root moves to (5,5), and the scale timeline
        // targets index 1, which is bowl0.
        pose.timelines.Add(new TranslateTimeline(1) { boneIndex = 0, frames = new[] { 0, 5f, 5 } });
        pose.timelines.Add(new ScaleTimeline(1) { boneIndex = 1, frames = new[] { 0, 2f, 2 } });
        data.slots.Add(new SlotData { name = "body" });
        for (int i = 0; i < 3; i++)
        {
            // The index is i + 1 because root holds 0.
            data.bones.Add(new BoneData { name = "bowl" + i, index = i + 1 });
            data.slots.Add(new SlotData { name = "slot" + i });
            // Each slot gets both images; Bowl picks cherry for red and leaf for green by these
            // names.
            data.AddAttachment("slot" + i, new Attachment("cherry"));
            data.AddAttachment("slot" + i, new Attachment("leaf"));
            // For i = 0..2 the bones move to x = -40, 0 and 40 at y 60 and turn -10, 0 and 10.
            pose.timelines.Add(new TranslateTimeline(1) { boneIndex = i + 1, frames = new[] { 0, i * 40 - 40f, 60 } });
            pose.timelines.Add(new RotateTimeline(1) { boneIndex = i + 1, frames = new[] { 0, i * 10 - 10f } });
        }
        data.slots.Add(new SlotData { name = "bowl" });
        data.AddAttachment("bowl", new Attachment("bowlImage"));
        // pose is added before the named animations, so it is first in the list and the others
        // follow. GoalsDemo counts the others as Count - 1.
        data.Animations.Add(pose);
        foreach (var (name, duration) in new[] { ("idle", 1f), ("blink", 0.5f), ("reaction", 0.8f), ("laugh", 1.5f),
            ("leave", 1f), ("blow", 1f), ("duck", 0.5f), ("hit", 0.4f), ("ouch", 0.6f), ("exit", 1f), ("eat", 1.2f) })
        {
            data.Animations.Add(new Spine.Animation { name = name, duration = duration });
        }
        // Only blow carries an event, AffectBubble at 0.6 s. Bubbles names blow as its play
        // animation.
        data.FindAnimation("blow").events.Add(new Spine.Event(0.6f, new EventData { name = "AffectBubble" }));
        return data;
    }

    /// <summary>
    /// Adds T to the given prefab and gives it the linear 0..1 fly curve that all animators here
    /// share.
    /// </summary>
    private static T Animator<T>(GameObject prefab) where T : CollectGoalAnimator, new()
    {
        var animator = prefab.AddComponent<T>();
        animator.flyCurve = Build.Curve(0, 1);
        return animator;
    }

    /// <summary>
    /// Bubbles rise in a 200x100 area 300 above the character.
    /// </summary>
    public static CollectGoalBubbles Bubbles()
    {
        var prefab = Engine.Prefab("bubbles");
        // The target area is 200x100 with its center 300 above the prefab's origin.
        var target = Build.Child(prefab, "target", 0, 300);
        // The bubble is a child of the prefab, with a skin 10 above it, and is used as the bubble
        // prefab.
        var bubble = Build.Child(prefab, "bubble");
        Build.Child(bubble, "skin", 0, 10);
        var burst = Build.Child(prefab, "burst");
        var bubbles = Animator<CollectGoalBubbles>(prefab);
        bubbles.bubbleTargetArea = Build.Element(target, 200, 100);
        bubbles.bubblePrefab = bubble;
        bubbles.scaleCurve = Build.Curve(1, 0.6f);
        bubbles.BubblePlayAnimation = "blow";
        bubbles.normalizedTimeToTriggerBubbleAnim = 0.5f;
        bubbles.bubbleScaleCurve = Build.Curve(0, 1, 1);
        bubbles.spawnOffset = new Vector3(0, 20, 0);
        bubbles.bubbleBurstParticleEffect = burst.AddComponent<ParticleSystem>();
        // The burst system runs for 0.3 s, and its particles live for 0.5 s.
        bubbles.bubbleBurstParticleEffect.duration = 0.3f;
        bubbles.bubbleBurstParticleEffect.startLifetime = 0.5f;
        bubbles.sound = Build.Sound("bubbles", 1);
        return bubbles;
    }

    public static CollectGoalHitCharacter Hit()
    {
        var prefab = Engine.Prefab("hit");
        // The hit position is 60 above the prefab's origin.
        var position = Build.Child(prefab, "hitPosition", 0, 60);
        var hit = Animator<CollectGoalHitCharacter>(prefab);
        hit.hitPosition = position.transform;
        // duck, hit, ouch and exit all exist in Skeleton, and HitAnimation gives each of them its
        // own 0.3 s sound.
        hit.startAnimation = HitAnimation("duck");
        hit.hitAnimation = HitAnimation("hit");
        hit.lastAnimation = HitAnimation("ouch");
        hit.delayBeforeExitAnimation = 0.2f;
        hit.exitAnimations = new[] { HitAnimation("exit") };
        hit.scaleCurve = Build.Curve(1, 0.5f);
        return hit;
    }

    private static CollectGoalHitCharacter.HitAnimation HitAnimation(string name)
    {
        return new CollectGoalHitCharacter.HitAnimation { animation = name, sound = Build.Sound(name, 0.3f) };
    }

    /// <summary>
    /// Red pieces show as cherries in the bowl, green ones as leaves.
    /// </summary>
    public static CollectGoalIntoBowl Bowl()
    {
        var bowl = Animator<CollectGoalIntoBowl>(Engine.Prefab("bowl"));
        // The bone and slot names match Skeleton's bowl0..2 and slot0..2, three of each.
        bowl.bowlBoneNames = new[] { "bowl0", "bowl1", "bowl2" };
        bowl.bowlSlotNames = new[] { "slot0", "slot1", "slot2" };
        // The ids match Pieces.Red and Pieces.Green; the image ids match the attachments added to
        // each slot.
        bowl.pieceIdToSlotNames = new[]
        {
            new CollectGoalIntoBowl.PieceIdToSlotName { id = "red", spineImageId = "cherry" },
            new CollectGoalIntoBowl.PieceIdToSlotName { id = "green", spineImageId = "leaf" },
        };
        // The slot and attachment names match the "bowl" slot and its bowlImage attachment.
        bowl.bowlImageSlots = new[] { "bowl" };
        bowl.bowlImageAttachments = new[] { "bowlImage" };
        bowl.bonePoseAnimation = "pose";
        bowl.scaleCurve = Build.Curve(1, 0.4f);
        bowl.eatAnimation = "eat";
        bowl.eatSound = Build.Sound("eat", 1);
        bowl.eatSoundDelay = 0.3f;
        // One sound with three clips, of lengths 0.2, 0.2 and 0.3 s.
        bowl.pieceIntoBowlSound = Build.Sound("plop", 0.2f, 0.2f, 0.3f);
        return bowl;
    }
}
