/*
 * Builds levels with collect goals through GoalsDemo and checks how the creator groups goals into
 * characters and places them. It also checks how the characters show their goal icons, fly
 * collected pieces to the icons and play animations when goals complete. Start is also used by
 * LevelEndTests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GoalTests
{
    /// <summary>
    /// Maps the words of a goal list to piece types.
    /// </summary>
    private static readonly Dictionary<string, EntityType> types = new Dictionary<string, EntityType>
    {
        { "red", Pieces.Red }, { "green", Pieces.Green }, { "blue", Pieces.Blue }, { "big", Pieces.Big }, { "custom", Pieces.Custom },
    };

    /// <summary>
    /// A level (with the given character database, or the start's) with a goal of 3 for each type
    /// named, its characters shown.
    /// </summary>
    internal static (Level, List<CollectGoal>) Start(string goalTypes, CollectGoalCharacterDatabase database = null)
    {
        var level = new Level();
        if (database != null)
        {
            // Replaces the creator's character database before any goal is added.
            Build.Set(level.Creator, ("characterDatabase", database));
        }
        var goals = new List<CollectGoal>();
        // Splits on single spaces; an unknown word throws from the dictionary lookup.
        foreach (var type in goalTypes.Split(' '))
        {
            goals.Add(GoalsDemo.AddGoal(level, types[type], 3));
        }
        GoalsDemo.Show(level);
        return (level, goals);
    }

    private static string Names(Level level)
    {
        // For example "crow1 bear2" means the crow holds one goal and the bear two.
        return string.Join(" ", level.Creator.Characters.ConvertAll(c => c.name + c.Goals.Count));
    }

    [Theory]
    [InlineData("big red blue green", "crow1 bear2 owl1", -200f, 200f)]
    [InlineData("custom red big blue", "crow1 bear1 owl2", -500f / 3, 500f / 3)]
    public void CreatorGroupsGoalsIntoCharactersSortedByOrderAndAlignedInTheCreateAreaAndTearsThemDownWithTheLastGoal(string goalTypes, string characters, float left, float right)
    {
        // Goal order does not set character order: both lists give crow, bear, owl in that order.
        var (level, goals) = Start(goalTypes);

        Assert.Equal(characters, Names(level));
        // The three characters sit at y 800, centred on 0; with these goal sets the outer two are
        // at ±200 or ±500/3.
        var xs = new[] { left, 0, right };
        for (int i = 0; i < 3; i++)
        {
            var position = level.Creator.Characters[i].transform.position;
            Assert.Equal(xs[i], position.x, 3);
            Assert.Equal(800, position.y, 3);
        }

        // Once every goal entity is removed, no character is left.
        goals.ForEach(goal => goal.Entity.Remove());
        Assert.Empty(level.Creator.Characters);
    }

    [Fact]
    public void IconsShowAmountsThatFollowTheGoalScaleBigPiecesShowCustomIconsAndFadeInAndOut()
    {
        var level = new Level();
        var big = GoalsDemo.AddGoal(level, Pieces.Big, 3);
        var custom = GoalsDemo.AddGoal(level, Pieces.Custom, 2);
        level.Frames(1);
        var owl = level.Creator.Characters[0];
        var icons = GoalsDemo.Icons(owl);
        // Icons start hidden until GoalsVisible is set.
        Assert.False(icons.fadePivot.gameObject.activeSelf);

        owl.GoalsVisible = true;
        level.Frames(5);
        // Child paths into the icons: the big goal's piece image and the custom goal's location
        // holder.
        var bigPiece = icons.GetIcon(big).transform.GetChild(0).GetChild(0);
        var customLocation = icons.GetIcon(custom).transform.GetChild(0);
        Assert.Equal("3", GoalsDemo.Label(owl, big));
        Assert.Equal("2", GoalsDemo.Label(owl, custom));
        // The label follows AmountLeft at once, without a frame.
        custom.AmountLeft = 1;
        Assert.Equal("1", GoalsDemo.Label(owl, custom));
        // The big piece is drawn at half scale, offset to (-25, -25).
        Assert.Equal(0.5f, bigPiece.localScale.x);
        Assert.Equal(new Vector2(-25, -25), (Vector2)bigPiece.localPosition);
        // The custom goal hides the default image and shows the child named customIcon.
        Assert.False(customLocation.GetChild(0).gameObject.activeSelf);
        Assert.Equal("customIcon", customLocation.GetChild(1).name);
        Assert.True(customLocation.GetChild(1).gameObject.activeSelf);
        Assert.True(icons.fadePivot.gameObject.activeSelf);
        // Five frames into the fade the pivot is partly scaled; seven more bring it to 1.
        Assert.InRange(icons.fadePivot.localScale.x, 0.1f, 0.99f);
        Assert.False(owl.IsGoalFullyVisible);
        level.Frames(7);
        Assert.Equal(1, icons.fadePivot.localScale.x, 3);
        Assert.True(level.Creator.AllGoalsFullyVisible());

        owl.GoalsVisible = false;
        level.Frames(12);
        Assert.False(icons.fadePivot.gameObject.activeSelf);
        // Hidden icons end up inactive at scale 0.001 rather than 0.
        Assert.Equal(0.001f, icons.fadePivot.localScale.x, 5);
    }

    /// <summary>
    /// Both of the bear's goals use its one default animator here.
    /// </summary>
    [Fact]
    public void FlightLandsAtTheIconDroppingTheLabelThenTheLastGoalCompletesTheCharacterOnce()
    {
        var database = Characters.Database();
        // With the red goal's own animation cleared, the bear's red collects fall back to its
        // default animator, as GetAnimator does in the database test.
        database.characters[1].collectGoals[0].CollectAnimation = null;
        var (level, goals) = Start("red green", database);
        var bear = level.Creator.Characters[0];
        var (red, green) = (goals[0], goals[1]);
        var landings = new List<string>();
        var completedAfter = new List<int>();
        bear.GoalCollected += (e, goal) =>
        {
            var icon = GoalsDemo.Icons(bear).GetIcon(goal).transform.position;
            var at = e.GetComponent<Renderable>().Transform.position;
            // Each landing records the goal type id, the label at that moment and whether the
            // flying piece is within 0.01 (summed x and y distance) of the icon.
            landings.Add(goal.GoalType.Id + GoalsDemo.Label(bear, goal) + (Math.Abs(at.x - icon.x) + Math.Abs(at.y - icon.y) < 0.01f));
        };
        bear.GoalCompleted += c => completedAfter.Add(landings.Count);

        GoalsDemo.Collect(level, green, green);
        level.Frames(5);
        // Five frames in nothing has landed and the label still reads 3: the amount shown drops
        // only when a piece lands.
        Assert.Empty(landings);
        Assert.Equal("3", GoalsDemo.Label(bear, green));
        level.Frames(15);
        GoalsDemo.Collect(level, red, red);
        level.Frames(20);
        GoalsDemo.Collect(level, green, red);
        level.Frames(20);

        // Flights land in collect order, each lowering the label by one; in the last pair the
        // order follows the order passed to Collect.
        Assert.Equal(new[] { "green2True", "green1True", "red2True", "red1True", "green0True", "red0True" }, landings);
        // GoalCompleted fires once, after all six landings.
        Assert.Equal(new[] { 6 }, completedAfter);
    }

    [Fact]
    public void CharactersJumpAwayWhenDoneAndAnAntagonistMakesThoseStillShowingIconsReact()
    {
        var (level, goals) = Start("green blue custom");
        var (crow, cub, owl) = (level.Creator.Characters[0], level.Creator.Characters[1], level.Creator.Characters[2]);
        // One collect each finishes the green and blue goals.
        goals[0].AmountLeft = goals[1].AmountLeft = 1;
        string[] onCrowDone = null;
        // Captures both other characters' animations at the moment the crow completes.
        crow.GoalCompleted += c => onCrowDone = new[] { owl.Spine.AnimationName, cub.Spine.AnimationName };

        GoalsDemo.Collect(level, goals[0]);
        level.Frames(20);
        // Collecting green completes the cub, which jumps away and plays the Animation on its
        // first child; the owl, with its custom goal still open, stays.
        Assert.True(cub.HasJumpedAway);
        Assert.True(cub.transform.GetChild(0).GetComponent<Animation>().isPlaying);
        Assert.False(owl.HasJumpedAway);

        GoalsDemo.Collect(level, goals[1]);
        var owlPlayed = Animations(level, owl, 40);
        owl.PlayReactionAnimation();
        owlPlayed.AddRange(Animations(level, owl, 10));

        // When the crow completes, the owl, still showing icons, laughs, while the cub, already
        // gone, does not.
        Assert.Equal("laugh", onCrowDone[0]);
        Assert.NotEqual("laugh", onCrowDone[1]);
        Assert.False(crow.HasJumpedAway);
        // The owl's sequence over 50 frames, with PlayReactionAnimation called after the first 40.
        Assert.Equal(new[] { "idle", "laugh", "leave", "idle", "reaction", "idle" }, owlPlayed);
    }

    /// <summary>
    /// The character's animation after each frame, each change once, idle breaks left out.
    /// </summary>
    internal static List<string> Animations(Level level, CollectGoalCharacter character, int frames)
    {
        var played = new List<string>();
        for (int i = 0; i < frames; i++)
        {
            level.Frames(1);
            var name = character.Spine.AnimationName;
            // Skips null, blink and any name equal to the last one recorded, so a held animation
            // appears once.
            if (name != null && name != "blink" && (played.Count == 0 || played[played.Count - 1] != name))
            {
                played.Add(name);
            }
        }
        return played;
    }

    [Fact]
    public void DatabaseFallsBackToTheLastCharacterAndToTheDefaultAnimator()
    {
        var database = Characters.Database();
        var (bear, cub, owl) = (database.characters[1], database.characters[2], database.characters[3]);

        // Big falls back to the last character, the owl.
        Assert.Same(owl, database.FindCharacter(Pieces.Big));
        Assert.Same(cub, database.FindCharacter(Pieces.Green));
        // The cub has no per-goal animator for green, so its default is returned; the bear's red
        // goal has its own.
        Assert.Same(cub.defaultCollectAnimator, cub.GetAnimator(Pieces.Green));
        Assert.Same(bear.collectGoals[0].CollectAnimation, bear.GetAnimator(Pieces.Red));
        Assert.Same(bear.defaultCollectAnimator, bear.GetAnimator(Pieces.Green));
    }

    [Theory]
    [InlineData("green red", "bear2", 2)]
    [InlineData("big custom", "owl2", 1)]
    public void ContainersTakeTheirContentsGoalsAndSharedAnimatorPrefabsMakeOneAnimator(string goalTypes, string character, int animators)
    {
        var (level, _) = Start(goalTypes);
        int count = 0;
        // Counts the character's CollectGoalAnimator instances.
        level.Creator.Characters[0].IterateAnimators<CollectGoalAnimator>(a => count++);

        Assert.Equal(character, Names(level));
        // Goals sharing an animator prefab give one animator: big and custom make one for the owl,
        // while green and red make two for the bear.
        Assert.Equal(animators, count);
    }

    /// <summary>
    /// A third piece of one streak flies 1.45 s, one starting its own streak 1.15 s (plus the frame
    /// that renders its copy).
    /// </summary>
    [Theory]
    [InlineData(2, 16)]
    [InlineData(4, 13)]
    public void CollectsWithinPointThreeSecondsOfTheLastJoinItsStreak(int framesApart, int flightFrames)
    {
        var (level, goals) = Start("green");
        int landings = 0;
        level.Creator.Characters[0].GoalCollected += (e, goal) => landings++;

        for (int i = 0; i < 3; i++)
        {
            // No wait before the first collect, then framesApart - 1 frames before each of the
            // other two.
            level.Frames(i == 0 ? 0 : framesApart - 1);
            GoalsDemo.Collect(level, goals[0]);
        }
        int frames = 0;
        // Counts frames from the third collect until all three have landed.
        while (landings < 3)
        {
            level.Frames(1);
            frames++;
        }

        // Two frames apart keeps the pieces in one streak and the last flight takes 16 frames;
        // four frames apart starts a new streak and it takes 13.
        Assert.Equal(flightFrames, frames);
    }
}
