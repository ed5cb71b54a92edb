// Plain stand-in for the Unity engine, which can't run here: vectors, rotations, time, input,
// random numbers and the log.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public static Vector3 zero => new Vector3(0, 0, 0);

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
}

public struct Quaternion
{
    public float x, y, z, w;
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    /// <summary>Rotates about z, then x, then y, in degrees.</summary>
    public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);

    static Quaternion Axis(float degrees, float ax, float ay, float az)
    {
        double half = degrees * Math.PI / 360;
        float sin = (float)Math.Sin(half);
        return new Quaternion(ax * sin, ay * sin, az * sin, (float)Math.Cos(half));
    }

    public Vector3 eulerAngles => new Vector3(
        Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
        Degrees(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
        Degrees(Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));

    static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
        return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
    }
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Floor(float f) => (float)Math.Floor(f);
}

public static class Random
{
    static readonly System.Random generator = new System.Random();

    /// <summary>max is excluded.</summary>
    public static int Range(int min, int max) => generator.Next(min, max);
}

public static class Time
{
    /// <summary>The frame's length times timeScale.</summary>
    public static float deltaTime { get; internal set; }
    public static float timeScale { get; set; } = 1f;
}

/// <summary>
/// Holds four keys numbered from zero, unlike Unity's KeyCode, which has many more keys and other
/// numbers for these.
/// </summary>
public enum KeyCode { Escape, LeftArrow, RightArrow, UpArrow }

public static class Input
{
    static readonly HashSet<KeyCode> held = new(), pressed = new();

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

    /// <summary>For the host: the key is down from the next frame on.</summary>
    public static void Hold(KeyCode key)
    {
        held.Add(key);
        pressed.Add(key);
    }

    /// <summary>For the host.</summary>
    public static void Release(KeyCode key) => held.Remove(key);

    internal static void EndFrame() => pressed.Clear();
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}
