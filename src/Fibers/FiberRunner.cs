using System.Collections;
using System.Collections.Generic;

namespace Fibers
{
    /// <summary>
    /// Runs many routines side by side, each in its own fiber, one step per Step.
    /// </summary>
    public class FiberRunner
    {
        private readonly List<Fiber> fibers = new List<Fiber>();

        public FiberRunner(FiberBucket bucket = FiberBucket.Default)
        {
        }

        /// <summary>
        /// With stepNow the routine takes its first step at once; otherwise on the next Step.
        /// </summary>
        public void Run(IEnumerator routine, bool stepNow = false)
        {
            var fiber = new Fiber(routine);
            fibers.Add(fiber);
            if (stepNow)
            {
                fiber.Step();
            }
        }

        public void Step()
        {
            // Fibers that Run adds during this loop lie past count and wait for the next Step.
            int count = fibers.Count;
            for (int i = 0; i < count; i++)
            {
                fibers[i].Step();
            }
            fibers.RemoveAll((fiber) => fiber.IsTerminated);
        }

        /// <summary>
        /// Ends every fiber, running their exit handlers. The ended fibers leave on the next Step.
        /// </summary>
        public void Terminate()
        {
            for (int i = 0; i < fibers.Count; i++)
            {
                fibers[i].Terminate();
            }
        }

        public bool IsDone()
        {
            return fibers.TrueForAll((fiber) => fiber.IsTerminated);
        }
    }
}
