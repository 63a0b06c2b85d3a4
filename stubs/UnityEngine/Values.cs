// Stand-in for the game engine (Unity): maths and value types, random numbers, input and logging.
using System;
using System.Collections.Generic;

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

        public static Vector2 operator *(Vector2 v, float f) { return new Vector2(v.x * f, v.y * f); }

        public override string ToString() { return "(" + x + ", " + y + ")"; }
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

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        /// <summary>
        /// Components are compared exactly, where Unity's == counts vectors within a tiny distance
        /// of each other as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override string ToString() { return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ", " + z.ToString("0.##") + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color white { get { return new Color { r = 1, g = 1, b = 1, a = 1 }; } }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Clamp01(float f) { return Math.Max(0, Math.Min(1, f)); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>A float between the two ends, both included.</summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }

        /// <summary>An int from min up to max, max excluded.</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = random.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(random.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Engine.KeysHeld.Contains(key); }
    }

    public static class Debug
    {
        /// <summary>
        /// Only the message is printed; Unity's log also keeps the stack trace of the call.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
    }
}
