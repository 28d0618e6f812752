/*
 * Clones a piggy-bank view, shows it, and steps engine frames until its close callback fires or 20
 * frames pass. It prints the indicator switching on or off and the icon's current animation. It
 * then sets states on a standalone icon, through the property or through SetState, and reports
 * whether a new track started. Finally it plays the emptying and prints each animation change
 * until track 0 is empty. Animations are read from track 0 of the icon's SkeletonAnimation.
 */
using System;
using System.Collections.Generic;
using Spine;
using UnityEngine;
using State = VelviNia.PuzzleGame.PiggyBank.PiggyBankManager.PiggyBankState;

/// <summary>
/// The piggy-bank view shows its indicator while the icon plays the collect animation,
/// then closes; the icon's states and its emptying.
/// </summary>
public static class PiggyBankDemo
{
    public static void Run()
    {
        var view = NewView();
        // The icon instantiator is added first and the indicator second, so the indicator is child
        // 1.
        var indicator = view.transform.GetChild(1).gameObject;
        object closed = null;
        // The callback stores the result; a non-null value ends the frame loop.
        view.Show(result => closed = result);
        var icon = ViewIcon(view);
        Console.WriteLine($"piggy view shown: icon made in state {icon.State} plays {Playing(icon)}");
        bool on = indicator.activeSelf;
        for (int frame = 1; frame <= 20 && closed == null; frame++)
        {
            // Only the engine frame runs here; there is no World update.
            Engine.Frame(0.1f);
            if (indicator.activeSelf != on)
            {
                on = indicator.activeSelf;
                Console.WriteLine($"piggy frame {frame}: indicator {(on ? "on" : "off")}, icon plays {Playing(icon)}");
            }
            if (closed != null)
            {
                Console.WriteLine($"piggy frame {frame}: view closed with result {closed}, view active {view.gameObject.activeSelf}");
            }
        }

        icon = NewIcon();
        // Three states set through the property, then Filling, then SetState(Full) twice in a row.
        foreach (var (useSetState, state) in new[] { (false, State.Full), (false, State.Unlocked),
            (false, State.Locked), (false, State.Filling), (true, State.Full), (true, State.Full) })
        {
            // Compares track entry references, so "kept" means the same entry is still playing.
            var before = Current(icon);
            if (useSetState)
            {
                icon.SetState(state);
            }
            else
            {
                icon.State = state;
            }
            Console.WriteLine($"piggy icon {(useSetState ? "SetState" : "State =")} {state}: plays {Playing(icon)}, {(Current(icon) == before ? "kept" : "started")}");
        }
        icon.PlayEmptying();
        var playing = Playing(icon);
        Console.WriteLine($"piggy icon PlayEmptying: plays {playing}");
        // Stops once track 0 is empty or after 20 frames.
        for (int frame = 1; frame <= 20 && Current(icon) != null; frame++)
        {
            Engine.Frame(0.1f);
            if (Playing(icon) != playing)
            {
                playing = Playing(icon);
                Console.WriteLine($"piggy emptying frame {frame}: icon plays {playing}");
            }
        }
    }

    /// <summary>
    /// A live view cloned from its prefab: the view, an Instantiator of the icon prefab that keeps
    /// the state Filling for it, and a hidden indicator.
    /// </summary>
    public static PiggyBankCollectorView NewView()
    {
        var prefab = Engine.Prefab("piggyBankView");
        // The property value sets State to Filling on the instance the instantiator creates.
        var instantiator = Build.Set(Build.Child(prefab, "icon").AddComponent<Instantiator>(),
            ("prefab", IconPrefab()),
            ("propertyValues", new List<Instantiator.PropertyValue>
            {
                new Instantiator.PropertyValue { name = "State", value = State.Filling }
            }));
        var indicator = Build.Child(prefab, "indicator");
        // The indicator is hidden in the prefab, so a clone starts with it off.
        indicator.SetActive(false);
        Build.Set(prefab.AddComponent<PiggyBankCollectorView>(),
            ("iconInstantiator", instantiator), ("indicator", indicator.transform));
        // The view returned comes from the clone, not from the prefab.
        return UnityEngine.Object.Instantiate(prefab).GetComponent<PiggyBankCollectorView>();
    }

    public static PiggyBankIconController ViewIcon(PiggyBankCollectorView view)
    {
        // Child 0 is the icon object holding the Instantiator.
        return view.transform.GetChild(0).GetComponent<Instantiator>().GetInstance<PiggyBankIconController>();
    }

    public static PiggyBankIconController NewIcon()
    {
        return UnityEngine.Object.Instantiate(IconPrefab()).GetComponent<PiggyBankIconController>();
    }

    /// <summary>
    /// Locked and Filling share the idle animation; Unlocked has none.
    /// </summary>
    private static GameObject IconPrefab()
    {
        // At 0.1 s a frame, collect (0.45 s) lasts about five frames.
        var data = new SkeletonData();
        foreach (var (name, duration) in new[] { ("collect", 0.45f), ("unlock", 0.25f), ("empty", 0.35f),
            ("coinPopping", 0.6f), ("offer", 0.8f), ("idle", 1f), ("full", 1f) })
        {
            data.Animations.Add(new Spine.Animation { name = name, duration = duration });
        }
        var prefab = Engine.Prefab("piggyBankIcon");
        var spine = prefab.AddComponent<SkeletonAnimation>();
        spine.skeletonData = data;
        // Only Locked, Filling and Full have entries, and Locked and Filling both point at idle.
        Build.Set(prefab.AddComponent<PiggyBankIconController>(),
            ("spine", spine),
            ("stateAnimations", new[] { StateAnimation(State.Locked, "idle"), StateAnimation(State.Filling, "idle"),
                StateAnimation(State.Full, "full") }),
            ("collectAnimation", "collect"), ("unlockAnimation", "unlock"), ("emptyAnimation", "empty"),
            ("coinPoppingAnimation", "coinPopping"), ("offerAnimation", "offer"));
        return prefab;
    }

    public static TrackEntry Current(PiggyBankIconController icon)
    {
        // Returns the entry playing on track 0, or null when nothing is playing there.
        return icon.GetComponent<SkeletonAnimation>().AnimationState.GetCurrent(0);
    }

    private static PiggyBankIconController.StateAnimation StateAnimation(State state, string animation)
    {
        return new PiggyBankIconController.StateAnimation { PiggyBankState = state, Animation = animation };
    }

    private static string Playing(PiggyBankIconController icon)
    {
        var entry = Current(icon);
        // Appends "(looping)" or "(once)" according to the entry's loop flag, or returns "nothing"
        // when the track is empty.
        return entry == null ? "nothing" : entry.Animation.name + (entry.loop ? " (looping)" : " (once)");
    }
}
