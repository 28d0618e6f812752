using System.Collections;
using System.Collections.Generic;

namespace Fibers
{
    /// <summary>
    /// Runs one routine a step at a time. A routine may yield null (wait a frame), an IEnumerator
    /// (run to its end before the yielder goes on, in the same step) or an OnExit; anything else
    /// waits a frame.
    /// </summary>
    public class Fiber
    {
        public delegate void OnExitHandler();

        /// <summary>
        /// Yielded to set the handler run once when the yielding routine ends or is terminated;
        /// it replaces that routine's earlier handler.
        /// </summary>
        public class OnExit
        {
            public OnExit(OnExitHandler handler)
            {
                Handler = handler;
            }

            internal OnExitHandler Handler { get; private set; }
        }

        // The running routine and the ones it nested, outermost first, each with its exit handler.
        private readonly List<IEnumerator> stack = new List<IEnumerator>();
        private readonly List<OnExitHandler> handlers = new List<OnExitHandler>();

        public Fiber(FiberBucket bucket = FiberBucket.Default)
        {
        }

        public Fiber(IEnumerator routine, FiberBucket bucket = FiberBucket.Default)
        {
            Start(routine);
        }

        public bool IsTerminated
        {
            get { return stack.Count == 0; }
        }

        public void Start(IEnumerator routine)
        {
            Terminate();
            stack.Add(routine);
            handlers.Add(null);
        }

        /// <summary>
        /// Runs until the routine waits a frame or ends; true while it is still running.
        /// </summary>
        public bool Step()
        {
            while (stack.Count > 0)
            {
                var top = stack[stack.Count - 1];
                bool running = top.MoveNext();
                if (stack.Count == 0 || stack[stack.Count - 1] != top)
                {
                    // The routine terminated or restarted this fiber; stop this step.
                    return !IsTerminated;
                }
                if (!running)
                {
                    Pop();
                    continue;
                }
                var nested = top.Current as IEnumerator;
                var onExit = top.Current as OnExit;
                if (nested != null)
                {
                    stack.Add(nested);
                    handlers.Add(null);
                }
                else if (onExit != null)
                {
                    handlers[handlers.Count - 1] = onExit.Handler;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ends the routine, running the exit handlers of the whole nested stack, innermost first.
        /// </summary>
        public void Terminate()
        {
            while (stack.Count > 0)
            {
                Pop();
            }
        }

        private void Pop()
        {
            int last = stack.Count - 1;
            var handler = handlers[last];
            stack.RemoveAt(last);
            handlers.RemoveAt(last);
            if (handler != null)
            {
                handler();
            }
        }
    }
}
