// Stand-in for Unity's scene loading (UnityEngine.SceneManagement) and PlayerPrefs. There are no
// scene files: the host registers, in build order, what builds each scene's objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal string scene;
        public float progress;
        public bool allowSceneActivation = true;
    }

    public static class PlayerPrefs
    {
        /// <summary>The key=value file the prefs are kept in, from one start to the next.</summary>
        public static string path = "PlayerPrefs.txt";
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values()
        {
            if (values == null || loadedFrom != path)
            {
                loadedFrom = path;
                values = File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1)) : new Dictionary<string, string>();
            }
            return values;
        }

        static void Set(string key, string value)
        {
            Values()[key] = value;
            File.WriteAllLines(path, values.Select(v => v.Key + "=" + v.Value));
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            int value;
            return HasKey(key) && int.TryParse(values[key], out value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static string GetString(string key)
        {
            return HasKey(key) ? values[key] : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> builds = new List<KeyValuePair<string, Action>>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static string active = string.Empty;

        /// <summary>The host's part: what builds the named scene, in build order.</summary>
        public static void Register(string name, Action build)
        {
            builds.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static void Reset()
        {
            builds.Clear();
            loading.Clear();
            active = string.Empty;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }

        /// <summary>Loads at the end of this frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName).progress = 0.9f;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(builds[sceneBuildIndex].Key);
        }

        /// <summary>Progress stops at 0.9 until allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation { scene = sceneName };
            loading.Add(operation);
            return operation;
        }

        internal static void LoadPending()
        {
            foreach (AsyncOperation operation in loading.ToList())
            {
                if (operation.progress < 0.9f)
                {
                    operation.progress = 0.9f;
                }
                else if (operation.allowSceneActivation)
                {
                    loading.Remove(operation);
                    Load(operation.scene);
                    operation.progress = 1;
                    return;
                }
            }
        }

        static void Load(string sceneName)
        {
            foreach (GameObject root in Engine.roots.Where(o => !o.keepOnLoad).ToList())
            {
                Engine.Remove(root);
            }
            active = sceneName;
            Debug.Log("Loaded scene " + sceneName);
            // An unregistered name makes First throw, and LoadPending runs outside Engine.Try, so
            // the exception escapes Step, while Unity only logs an error for a scene missing from
            // the build settings.
            builds.First(b => b.Key == sceneName).Value();
        }
    }
}
