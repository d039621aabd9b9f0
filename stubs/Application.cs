// Stands in for Unity's Application, Debug, SceneManagement, Resources and PlayerPrefs: scenes and
// Resources are what the host registered; PlayerPrefs are kept in memory and the host loads and
// saves them to a file.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public static class Application
    {
        public static bool runInBackground;

        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }

        /// <summary>
        /// Prints the address: there is no browser here.
        /// </summary>
        public static void OpenURL(string url)
        {
            Host.Say("Open URL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Say(message?.ToString());
        }

        public static void LogWarning(object message)
        {
            Host.Say(message?.ToString());
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Host.resources.TryGetValue(path, out Object asset) ? asset : null;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
    }

    /// <summary>
    /// Ints and floats by key; a missing key, or one of the other type, reads as 0.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key)
        {
            return prefs.TryGetValue(key, out object value) && value is int i ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static float GetFloat(string key)
        {
            return prefs.TryGetValue(key, out object value) && value is float f ? f : 0f;
        }

        public static void SetFloat(string key, float value)
        {
            prefs[key] = value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// A scene loads at the end of the frame, as in Unity.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.sceneName };
        }
    }
}
