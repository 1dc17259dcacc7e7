// Stand-in for the Unity engine (the host, not rebuilt): only the members that the shop calls,
// and what the example needs to lay a scene out and run it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        // the live objects of the open scene
        internal static readonly List<Object> scene = new List<Object>();

        public string name;

        /// <summary>
        /// Inactive objects are found too, unlike Unity, which searches only active ones.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object => scene.OfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => scene.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component { }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name) { this.name = name; }

        public bool activeSelf { get; private set; } = true;

        public GameObject gameObject => this;

        /// <summary>
        /// Awake is not called here, unlike Unity, which calls it at once on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { name = name, gameObject = this };
            components.Add(component);
            scene.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;
    }

    public class Sprite : Object { }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only; Unity saves PlayerPrefs between runs.
        /// </summary>
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value) => ints[key] = value;

        public static void DeleteAll() => ints.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Resources
    {
        // a sprite for each file in Resources/<path> beside the build, named after the file, in name order
        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder).Select(Path.GetFileNameWithoutExtension)
                .OrderBy(n => n, StringComparer.Ordinal).Select(n => new T { name = n }).ToArray();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            // Clears all objects at once and loads nothing; Unity loads the named scene's objects
            // instead.
            Object.scene.Clear();
            Debug.Log("Loading scene " + sceneName);
        }
    }
}
