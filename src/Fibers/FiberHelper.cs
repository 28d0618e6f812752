using System;
using System.Collections;
using UnityEngine;

namespace Fibers
{
    /// <summary>
    /// Small routines for waiting and sequencing.
    /// </summary>
    public static class FiberHelper
    {
        /// <summary>
        /// Waits frames until Time.deltaTime has added up to seconds; Wait(0) does not wait.
        /// </summary>
        public static IEnumerator Wait(float seconds)
        {
            for (float elapsed = 0; elapsed < seconds; elapsed += Time.deltaTime)
            {
                yield return null;
            }
        }

        public static IEnumerator RunDelayed(float delay, Action action)
        {
            yield return Wait(delay);
            action();
        }

        public static IEnumerator RunSerial(params IEnumerator[] routines)
        {
            for (int i = 0; i < routines.Length; i++)
            {
                yield return routines[i];
            }
        }
    }
}
