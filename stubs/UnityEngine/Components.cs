// Plain stand-in for the Unity engine, which can't run here: physics as the host reports it, sound
// as printed lines, resources found by file name and preferences kept in a text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine;

/// <summary>The frame moves its object by velocity times deltaTime.</summary>
public class Rigidbody : Component
{
    public Vector3 velocity;
}

public class Collider : Component
{
}

public class Collision
{
    public ContactPoint[] contacts;
}

public struct ContactPoint
{
    public Collider otherCollider;
}

public class AudioClip : Object
{
}

/// <summary>Prints a line for each sound it plays.</summary>
public class AudioSource : Component
{
    public AudioClip clip;
    public bool loop;

    public void Play() => Console.WriteLine("sound " + clip?.name + (loop ? " looped" : " once"));
    public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip?.name + " once");
}

public static class Resources
{
    /// <summary>Finds Resources/path.* in the program's folder.</summary>
    public static Object Load(string path, Type systemTypeInstance)
    {
        var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
        var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
        return file == null ? null : new AudioClip { name = Path.GetFileNameWithoutExtension(file) };
    }
}

/// <summary>Kept in a text file in the current folder, a key=value line each.</summary>
public static class PlayerPrefs
{
    const string FileName = "PlayerPrefs.txt";

    static Dictionary<string, string> Read() => File.Exists(FileName)
        ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1])
        : new Dictionary<string, string>();

    public static float GetFloat(string key, float defaultValue) =>
        Read().TryGetValue(key, out var value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

    public static void SetFloat(string key, float value)
    {
        var prefs = Read();
        prefs[key] = value.ToString(CultureInfo.InvariantCulture);
        File.WriteAllLines(FileName, prefs.Select(p => p.Key + "=" + p.Value));
    }
}
