// Stand-in for Unity engine scenes, resources, preferences, the web page and the log (UnityEngine.SceneManagement.SceneManager,
// Scene, UnityEngine.Resources, PlayerPrefs, Application, Caching, Debug).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = Engine.sceneName }; }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            Object o;
            if (!Engine.resources.TryGetValue(path, out o)) return null;
            var g = o as GameObject;
            if (g != null && typeof(Component).IsAssignableFrom(typeof(T))) return g.GetComponent(typeof(T)) as T;
            return o as T;
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> data = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return data.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { data[key] = value; }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { data[key] = value; }
        public static void DeleteAll() { data.Clear(); }
        /// <summary>
        /// Unity's Save writes preferences to disk. This stub does nothing, and values live only in
        /// the in-memory dictionary.
        /// </summary>
        public static void Save() { }
    }

    public static class Application
    {
        public static string unityVersion { get { return "5.x stand-in"; } }

        public static void ExternalEval(string script) { Engine.PageCalls.Add(script); }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Engine.PageCalls.Add(functionName + "(" + string.Join(", ", args) + ")");
        }

        public static void OpenURL(string url) { Engine.PageCalls.Add("OpenURL " + url); }
    }

    public static class Caching
    {
        /// <summary>
        /// Unity's CleanCache deletes cached downloads. This stub deletes nothing and returns true.
        /// </summary>
        public static bool CleanCache() { return true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        /// <summary>
        /// Unity draws a debug line in the scene view; this stub ignores all of its arguments.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
