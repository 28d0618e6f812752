using System;
using System.Collections;
using UnityEngine;

namespace Fibers
{
    /// <summary>
    /// Routines that drive a value along an AnimationCurve over time.
    /// </summary>
    public static class FiberAnimation
    {
        /// <summary>
        /// Calls action with the curve's value once a frame, and ends right after the call at
        /// normalized time 1.
        /// </summary>
        public static IEnumerator Animate(float duration, AnimationCurve curve, Action<float> action)
        {
            for (float elapsed = 0; ; elapsed += Time.deltaTime)
            {
                float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
                action(curve.Evaluate(t));
                if (t >= 1f)
                {
                    yield break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// A duration of 0 takes the time of the curve's last key.
        /// </summary>
        public static IEnumerator ScaleTransform(Transform transform, Vector3 from, Vector3 to, AnimationCurve curve, float duration = 0)
        {
            if (duration == 0)
            {
                var keys = curve.keys;
                duration = keys[keys.Length - 1].time;
            }
            return Animate(duration, curve, (v) => transform.localScale = Vector3.LerpUnclamped(from, to, v));
        }
    }
}
