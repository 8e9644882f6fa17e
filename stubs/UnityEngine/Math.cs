// A plain stand-in for the Unity engine's maths types, which cannot run on these machines: vectors,
// colours, Mathf (with smoothing and gradient noise) and Random.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public record struct Vector2Int(int x, int y)
    {
        public static Vector2Int operator +(Vector2Int a, Vector2Int b) => new Vector2Int(a.x + b.x, a.y + b.y);
    }

    public record struct Vector3Int(int x, int y, int z);

    public struct Quaternion
    {
        /// <summary>
        /// An empty struct with no components in this stub, unlike Unity, whose identity is the
        /// rotation (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Abs(float f) => Math.Abs(f);
        public static float Round(float f) => MathF.Round(f);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);

        /// <summary>
        /// Eases current toward target as a critically damped spring over Time.deltaTime, keeping its
        /// speed in currentVelocity. It stops at the target rather than pass it.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float omega = 2 / Math.Max(0.0001f, smoothTime);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * Time.deltaTime;
            float decay = MathF.Exp(-omega * Time.deltaTime);
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float output = target + (change + temp) * decay;
            if (target > current == output > target)
            {
                output = target;
                currentVelocity = 0;
            }
            return output;
        }

        /// <summary>Gradient noise: smooth, about 0 to 1, and the same for the same input.</summary>
        public static float PerlinNoise(float x, float y)
        {
            // This noise gives different values from Unity's PerlinNoise for the same input, so
            // terrain made from the same numbers differs from Unity's.
            int x0 = FloorToInt(x), y0 = FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            float u = Fade(fx), v = Fade(fy);
            float bottom = Lerp(Gradient(x0, y0, fx, fy), Gradient(x0 + 1, y0, fx - 1, fy), u);
            float top = Lerp(Gradient(x0, y0 + 1, fx, fy - 1), Gradient(x0 + 1, y0 + 1, fx - 1, fy - 1), u);
            return 0.5f + 0.7071f * Lerp(bottom, top, v);
        }

        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

        static float Gradient(int x, int y, float dx, float dy)
        {
            // A unit gradient whose angle is hashed from the lattice point.
            uint hash = (uint)(x * 374761393 + y * 668265263);
            hash = (hash ^ (hash >> 13)) * 1274126177;
            float angle = (hash ^ (hash >> 16)) * (2 * MathF.PI / uint.MaxValue);
            return MathF.Cos(angle) * dx + MathF.Sin(angle) * dy;
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>Host side: the same seed gives the same draws.</summary>
        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>
        /// System.Random.Next throws when min exceeds max, unlike Unity's Random.Range, which does
        /// not throw.
        /// </summary>
        public static int Range(int min, int max) => random.Next(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double radius = Math.Sqrt(random.NextDouble()), angle = random.NextDouble() * 2 * Math.PI;
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }
}
