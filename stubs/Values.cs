// Stand-in for the engine's value types and math helpers (UnityEngine and Unity.Mathematics),
// with only the members the game's scripts call.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Rotates a vector: v + 2w(q x v) + 2 q x (q x v), with q the vector part.
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
            return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty,
                               v.y + q.w * ty + q.z * tx - q.x * tz,
                               v.z + q.w * tz + q.x * ty - q.y * tx);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static int FloorToInt(float value) => (int)Math.Floor(value);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float value => (float)random.NextDouble();
    }
}

namespace Unity.Mathematics
{
    public static class math
    {
        public static float abs(float x) => Math.Abs(x);
    }
}
