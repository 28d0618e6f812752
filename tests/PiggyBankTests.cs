/*
 * Steps the engine in 0.1 s frames to check the piggy bank view's collect sequence and its close.
 * It also checks which animations the icon plays for each state and call, reading the icon's
 * current animation entry through PiggyBankDemo.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using State = VelviNia.PuzzleGame.PiggyBank.PiggyBankManager.PiggyBankState;

public class PiggyBankTests
{
    [Fact]
    public void ViewShowsTheIndicatorWhileTheCollectAnimationPlaysThenCloses()
    {
        var view = PiggyBankDemo.NewView();
        // The view's second child is the indicator, shown while the collect animation plays.
        var indicator = view.transform.GetChild(1).gameObject;
        var results = new List<object>();
        view.Show(results.Add);
        var icon = PiggyBankDemo.ViewIcon(view);
        Assert.Equal(State.Filling, icon.State);
        Assert.False(indicator.activeSelf);
        Engine.Frame(0.1f);
        Assert.Equal("collect", PiggyBankDemo.Current(icon).Animation.name);
        // Loops until the collect entry is gone, capped at 20 frames; meanwhile the indicator
        // stays up and no result comes in.
        for (int i = 0; i < 20 && PiggyBankDemo.Current(icon) != null; i++)
        {
            Assert.True(indicator.activeSelf);
            Assert.Empty(results);
            Engine.Frame(0.1f);
        }
        // One frame after the animation ends, the indicator hides, Show's callback gets 0 and the
        // view deactivates.
        Engine.Frame(0.1f);
        Assert.False(indicator.activeSelf);
        Assert.Equal(new object[] { 0 }, results);
        Assert.False(view.gameObject.activeSelf);
    }

    [Fact]
    public void ViewClosedEarlyStopsItsSequence()
    {
        var view = PiggyBankDemo.NewView();
        var results = new List<object>();
        view.Show(results.Add);
        Engine.Frame(0.1f);
        // Close passes its argument to Show's callback.
        view.Close("early");
        // Brought back without a new Show, the view must not go on with the stopped sequence.
        view.gameObject.SetActive(true);
        for (int i = 0; i < 10; i++)
        {
            Engine.Frame(0.1f);
        }
        // Only the close result arrives, and the indicator, shown when Close ran, is never hidden
        // by the stopped sequence.
        Assert.Equal(new object[] { "early" }, results);
        Assert.True(view.transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void SetStatePlaysTheStateAnimationLoopingAndRestartsIt()
    {
        var icon = PiggyBankDemo.NewIcon();
        icon.SetState(State.Full);
        var first = PiggyBankDemo.Current(icon);
        Assert.Equal(("full", true), (first.Animation.name, first.loop));
        Engine.Frame(0.1f);
        icon.SetState(State.Full);
        // Setting the same state again starts a new entry rather than keeping the current one.
        Assert.NotSame(first, PiggyBankDemo.Current(icon));
        icon.SetState(State.Unlocked);
        Assert.Equal(State.Unlocked, icon.State);
        // Unlocked has no animation here, so "full" keeps playing.
        Assert.Equal("full", PiggyBankDemo.Current(icon).Animation.name);
    }

    [Fact]
    public void StatePropertySetsTheStateAndItsAnimationKeepingTheLastForAStateWithoutOne()
    {
        var icon = PiggyBankDemo.NewIcon();
        icon.State = State.Locked;
        var idle = PiggyBankDemo.Current(icon);
        Assert.Equal(("idle", true), (idle.Animation.name, idle.loop));
        icon.State = State.Filling;
        Assert.Equal(State.Filling, icon.State);
        icon.State = State.Full;
        Assert.Equal("full", PiggyBankDemo.Current(icon).Animation.name);
        icon.State = State.Unlocked;
        Assert.Equal(State.Unlocked, icon.State);
        // As with SetState, Unlocked keeps the last state's animation.
        Assert.Equal("full", PiggyBankDemo.Current(icon).Animation.name);
    }

    [Fact]
    public void EmptyingPlaysEmptyAfterUnlockAndTheWaitEndsWithIt()
    {
        var icon = PiggyBankDemo.NewIcon();
        icon.PlayEmptying();
        var played = new List<string>();
        // The wait is an enumerator that keeps yielding while the current animation runs; each
        // MoveNext here is followed by one frame.
        var wait = icon.WaitUntilAnimationIsFinished();
        while (wait.MoveNext())
        {
            var entry = PiggyBankDemo.Current(icon);
            played.Add(entry.Animation.name + (entry.loop ? " loop" : ""));
            Engine.Frame(0.1f);
        }
        // Unlock lasts three frames, then empty four, neither looping; the wait ends with empty.
        Assert.Equal(new[] { "unlock", "unlock", "unlock", "empty", "empty", "empty", "empty" }, played);
    }

    [Fact]
    public void CoinPoppingAndOfferLoopSoTheWaitDoesNotEnd()
    {
        var icon = PiggyBankDemo.NewIcon();
        icon.PlayCoinPoppingAnimation();
        // Coin popping loops.
        Assert.Equal(("coinPopping", true), (PiggyBankDemo.Current(icon).Animation.name, PiggyBankDemo.Current(icon).loop));
        icon.PlayOfferAnimation();
        var wait = icon.WaitUntilAnimationIsFinished();
        for (int i = 0; i < 20; i++)
        {
            // Offer loops too, so the wait keeps yielding through all 20 frames.
            Assert.True(wait.MoveNext());
            Engine.Frame(0.1f);
        }
        Assert.Equal(("offer", true), (PiggyBankDemo.Current(icon).Animation.name, PiggyBankDemo.Current(icon).loop));
    }
}
