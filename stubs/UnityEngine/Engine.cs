// Stand-in for the Unity engine's player loop: the host builds scenes through SceneManager.Register
// and runs frames with Engine.Step; Awake, Start, Update, OnDestroy and coroutines run as in Unity,
// and an exception in any of them is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
        static int frameCount;

        /// <summary>Forgets every object, scene, coroutine and timer: a fresh start.</summary>
        public static void Reset()
        {
            roots.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            timers.Clear();
            SceneManager.Reset();
            Time.timeScale = 1;
            Time.time = Time.unscaledTime = 0;
        }

        /// <summary>Runs the frames of that many seconds, 60 a second.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds * 60)); i++)
            {
                Step(1 / 60f);
            }
        }

        /// <summary>One frame: Start, Update, coroutines, timers, then destroys and scene loads.</summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            Time.unscaledTime += deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (GameObject o in All().Where(o => o.activeInHierarchy).ToList())
            {
                AwakeAll(o);
            }
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                // Unlike Unity, which stops a behaviour's coroutines when its GameObject is
                // deactivated, this loop drops a coroutine only once its owner is destroyed, so an
                // inactive owner's coroutine keeps resuming.
                if (!coroutine.owner)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutines.Contains(coroutine) && coroutine.frame < frameCount && Ready(coroutine.routine.Current))
                {
                    coroutines.Remove(coroutine);
                    Resume(coroutine);
                }
            }
            foreach (KeyValuePair<float, Action> timer in timers.Where(t => t.Key <= Time.unscaledTime).ToList())
            {
                timers.Remove(timer);
                Try(timer.Value);
            }
            foreach (Object obj in destroyQueue.ToList())
            {
                destroyQueue.Remove(obj);
                Remove(obj);
            }
            SceneManager.LoadPending();
        }

        /// <summary>Runs the action on a later frame, after that many seconds of real time.</summary>
        internal static void Later(Action action, float seconds = 0)
        {
            timers.Add(new KeyValuePair<float, Action>(Time.unscaledTime + seconds, action));
        }

        /// <summary>Every object of the loaded scenes, parents before children.</summary>
        public static IEnumerable<GameObject> All()
        {
            return roots.ToList().SelectMany(Tree);
        }

        static IEnumerable<GameObject> Tree(GameObject o)
        {
            return new[] { o }.Concat(o.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
        }

        static List<MonoBehaviour> Behaviours()
        {
            return All().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b.awoken && b).ToList();
        }

        internal static void AwakeAll(GameObject o)
        {
            if (!o.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in o.GetComponents<MonoBehaviour>().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (Transform child in o.transform.children.ToList())
            {
                AwakeAll(child.gameObject);
            }
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (info != null && behaviour && behaviour.gameObject.activeInHierarchy)
            {
                Try(() => info.Invoke(behaviour, null));
            }
        }

        internal static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.Log(cause.GetType().Name + ": " + cause.Message + "\n  " + cause.StackTrace?.Split('\n')[0].Trim());
            }
        }

        internal static void Resume(Coroutine coroutine)
        {
            Try(() =>
            {
                if (coroutine.routine.MoveNext())
                {
                    object wait = coroutine.routine.Current;
                    if (wait is WaitForSeconds w) w.until = Time.time + w.seconds;
                    if (wait is WaitForSecondsRealtime r) r.until = Time.unscaledTime + r.seconds;
                    coroutine.frame = frameCount;
                    coroutines.Add(coroutine);
                }
            });
        }

        static bool Ready(object wait)
        {
            if (wait is WaitForSeconds w) return Time.time >= w.until;
            if (wait is WaitForSecondsRealtime r) return Time.unscaledTime >= r.until;
            // Any other yielded value resumes on the next frame, so yielding a nested IEnumerator,
            // a Coroutine or an AsyncOperation does not wait for it to finish, as Unity would.
            return true;
        }

        internal static void Remove(Object obj)
        {
            GameObject o = obj as GameObject;
            if (o == null)
            {
                // Destroying a single component sends it no OnDestroy here, unlike Unity, which
                // calls OnDestroy on a destroyed MonoBehaviour.
                obj.destroyed = true;
                (obj as Component).gameObject.components.Remove(obj as Component);
                return;
            }
            foreach (MonoBehaviour behaviour in Tree(o).SelectMany(part => part.GetComponents<MonoBehaviour>()).Where(b => b.awoken).ToList())
            {
                Call(behaviour, "OnDestroy");
            }
            foreach (GameObject part in Tree(o).ToList())
            {
                part.destroyed = true;
                part.components.ForEach(c => c.destroyed = true);
            }
            if (o.transform.parentTransform == null) roots.Remove(o); else o.transform.parentTransform.children.Remove(o.transform);
        }

        /// <summary>Takes a new object out of the scene as a prefab: it is kept only to be instantiated.</summary>
        public static GameObject Prefab(GameObject o)
        {
            roots.Remove(o);
            o.isPrefab = true;
            return o;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        /// <summary>
        /// These are internal fields, so game code cannot read Time.time or Time.unscaledTime here,
        /// unlike Unity, where both are public read-only properties.
        /// </summary>
        internal static float time;
        internal static float unscaledTime;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>Waits that many seconds of game time, scaled by Time.timeScale.</summary>
    public class WaitForSeconds
    {
        internal float seconds, until;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds, until;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
