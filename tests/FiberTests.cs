/*
 * Drives Fiber and FiberRunner with a routine that logs its steps, registers two exit handlers and
 * can yield a nested routine, checking step results, nesting order and when exit handlers run.
 */
using System.Collections;
using System.Collections.Generic;
using Fibers;
using Xunit;

public class FiberTests
{
    private readonly List<string> log = new List<string>();

    /// <summary>
    /// The second OnExit replaces the first, so "replaced exit" is never logged; neither OnExit
    /// yield uses up a step.
    /// </summary>
    private IEnumerator Routine(string name, IEnumerator nested = null)
    {
        yield return new Fiber.OnExit(() => log.Add(name + " replaced exit"));
        yield return new Fiber.OnExit(() => log.Add(name + " exit"));
        log.Add(name + " start");
        if (nested != null)
        {
            yield return nested;
        }
        yield return null;
        log.Add(name + " end");
    }

    [Fact]
    public void OnExitRunsOnceWhenItsRoutineEndsAndALaterOneReplacesIt()
    {
        var fiber = new Fiber(Routine("a"));
        // The first Step runs to the yield null and reports the fiber still running; the second
        // finishes it, logging end and exit.
        Assert.True(fiber.Step());
        Assert.False(fiber.Step());
        Assert.False(fiber.Step());
        // Terminating a finished fiber runs no handler again.
        fiber.Terminate();
        Assert.Equal(new[] { "a start", "a end", "a exit" }, log);
        Assert.True(fiber.IsTerminated);
    }

    [Fact]
    public void NestedRoutineRunsToItsEndBeforeTheOuterGoesOn()
    {
        var fiber = new Fiber(Routine("outer", Routine("inner")));
        // A yielded enumerator runs inside the same Step, up to its own yield null.
        Assert.True(fiber.Step());
        Assert.Equal(new[] { "outer start", "inner start" }, log);
        // This Step ends the inner routine and carries the outer on to its own yield null in the
        // same call.
        Assert.True(fiber.Step());
        Assert.False(fiber.Step());
        Assert.Equal(new[] { "outer start", "inner start", "inner end", "inner exit", "outer end", "outer exit" }, log);
    }

    [Fact]
    public void TerminateRunsTheExitHandlersOnceInnermostFirst()
    {
        var fiber = new Fiber(Routine("outer", Routine("inner")));
        fiber.Step();
        fiber.Terminate();
        fiber.Terminate();
        // Stepping a terminated fiber reports it done without resuming it.
        Assert.False(fiber.Step());
        Assert.Equal(new[] { "outer start", "inner start", "inner exit", "outer exit" }, log);
    }

    [Fact]
    public void FiberRunnerRunWithTrueStepsAtOnceAndWithoutOnTheNextStep()
    {
        var runner = new FiberRunner();
        runner.Run(Routine("now"), true);
        runner.Run(Routine("later"));
        Assert.Equal(new[] { "now start" }, log);
        runner.Step();
        Assert.Equal(new[] { "now start", "now end", "now exit", "later start" }, log);
        // "later" has just started and is waiting at its yield null.
        Assert.False(runner.IsDone());
    }
}
