// Stand-in for the Unity engine's Mathf and Random (UnityEngine), not the engine itself.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Floor(float f) => MathF.Floor(f);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);

        /// <summary>Halves round to the even neighbour, as in Unity.</summary>
        public static int RoundToInt(float f) => (int)MathF.Round(f);

        public static float Log10(float f) => MathF.Log10(f);
    }

    public static class Random
    {
        /// <summary>
        /// There is no seed to set, unlike Unity's Random.InitState, so a sequence cannot be
        /// repeated.
        /// </summary>
        private static readonly System.Random _random = new System.Random();

        /// <summary>Returns a value in [min, max); min when both are equal.</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive + (int)(_random.NextDouble() * ((long)maxExclusive - minInclusive));

        /// <summary>Returns a value in [min, max], both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)(_random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)) * (maxInclusive - minInclusive);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double radius = Math.Sqrt(_random.NextDouble());
                double angle = _random.NextDouble() * 2.0 * Math.PI;
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }
}
