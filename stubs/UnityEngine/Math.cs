// A plain stand-in for Unity's engine API (no renderer, no physics solver, no audio output):
// vectors, math, time, colours and waits.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = toTarget.magnitude;
            if (distance <= maxDistanceDelta)
            {
                return target;
            }
            return current + toTarget * (maxDistanceDelta / distance);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);

        /// <summary>
        /// Moves current toward target as a critically damped spring that settles in about
        /// smoothTime, keeping the spring's speed in currentVelocity between calls.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            // Unlike Unity's SmoothDamp, this takes no maxSpeed and does not stop at the target
            // when a step would pass it.
            float omega = 2f / smoothTime;
            float dt = Time.deltaTime;
            float offset = current - target;
            float decay = (float)Math.Exp(-omega * dt);
            float drift = (currentVelocity + omega * offset) * dt;
            currentVelocity = (currentVelocity - omega * drift) * decay;
            return target + (offset + drift) * decay;
        }
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>
        /// NextDouble is below 1, so max itself is never returned. Unity's float Range can return
        /// max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02, in Update as well. In Unity, Update sees the real frame time.
        /// </summary>
        public static float deltaTime => Engine.step;
        public static float time { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
