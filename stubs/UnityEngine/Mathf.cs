// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Float maths.
    /// </summary>
    public static class Mathf
    {
        public const float PI = MathF.PI;

        public static float Sin(float f) => MathF.Sin(f);

        public static float Cos(float f) => MathF.Cos(f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>
        /// Where value lies from a to b, clamped to 0..1 (0 when a equals b).
        /// </summary>
        public static float InverseLerp(float a, float b, float value) => a == b ? 0f : Clamp01((value - a) / (b - a));

        public static int Min(int a, int b) => a < b ? a : b;

        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
    }
}
