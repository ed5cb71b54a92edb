// Plain stand-in for the Unity engine, which can't run here: the audio mixer, scene loading and the
// UI components as plain values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        /// <summary>For the host.</summary>
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>For the host: what builds each scene's objects, in place of scene files.</summary>
        public static readonly Dictionary<string, Action> scenes = new();

        /// <summary>For the host.</summary>
        public static string activeScene { get; private set; }

        public static void LoadScene(string sceneName)
        {
            foreach (var gameObject in Engine.objects.Where(g => g.transform.parent == null && !g.kept).ToList())
                Object.Destroy(gameObject);
            activeScene = sceneName;
            Debug.Log("scene " + sceneName);
            if (scenes.TryGetValue(sceneName, out var build))
                build();
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Toggle : Component
    {
        public bool isOn;
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public float fillAmount;
    }
}
