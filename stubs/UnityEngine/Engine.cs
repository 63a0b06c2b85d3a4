// Stand-in for the game engine (Unity): the life cycle, frames, coroutines, time and scene loading.
// Engine is the host's handle on it and no engine API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        static bool building;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Builds the scene of the given name; set by the host.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>The roots of the scene, for the host to show.</summary>
        public static IEnumerable<GameObject> Roots
        {
            get { return roots.ToList(); }
        }

        /// <summary>The keys that Input.GetKey reports as held.</summary>
        public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();

        internal static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            return roots.ToList().SelectMany(r => r.Tree()).Where(go => includeInactive || go.activeInHierarchy);
        }

        static IEnumerable<Behaviour> Live()
        {
            return AllObjects(false).SelectMany(go => go.components).OfType<Behaviour>().ToList().Where(b => b.live);
        }

        /// <summary>Calls a life-cycle method by reflection: the most derived declaration only.</summary>
        internal static void Call(Behaviour b, string name)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(b.GetType(), name)] = m;
            }
            Invoke(() => m?.Invoke(b, null));
        }

        /// <summary>Runs a script call; as in the engine, an exception is printed and play goes on.</summary>
        public static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("Exception: " + inner.GetType().Name + ": " + inner.Message);
            }
        }

        /// <summary>Wakes, enables and disables the behaviours under go as its active state says.</summary>
        internal static void Sync(GameObject go)
        {
            if (building)
            {
                return;
            }
            foreach (GameObject item in go.Tree().ToList())
            {
                foreach (Behaviour b in item.components.OfType<Behaviour>().ToList())
                {
                    if (item.activeInHierarchy && !item.destroyed && !b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                    bool active = item.activeInHierarchy && !item.destroyed;
                    // OnEnable and OnDisable follow only the object's active state, and b.enabled
                    // is never checked; Unity skips OnEnable for a disabled script and also calls
                    // both when enabled changes.
                    if (active && !b.live)
                    {
                        b.live = true;
                        Call(b, "OnEnable");
                    }
                    else if (!active && b.live)
                    {
                        b.live = false;
                        ((b as MonoBehaviour))?.StopAllCoroutines();
                        Call(b, "OnDisable");
                    }
                }
            }
        }

        internal static void LoadScene(string name)
        {
            // The old scene is destroyed and the new one built and woken inside this call, while
            // Unity finishes a LoadScene in the next frame.
            foreach (GameObject go in roots.Where(r => !r.keep).ToList())
            {
                Object.Destroy(go);
            }
            SceneManagement.SceneManager.activeName = name;
            building = true;
            try
            {
                SceneBuilder?.Invoke(name);
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in roots.ToList())
            {
                Sync(go);
            }
        }

        /// <summary>One frame of 1/60 s: Start, Update, then the coroutines that are due.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.realtimeSinceStartup += 1f / 60;
            Time.deltaTime = Time.timeScale / 60;
            Time.time += Time.deltaTime;
            // Each frame runs only Start, Update and coroutines; FixedUpdate, LateUpdate and
            // OnGUI, which Unity also calls, never run here.
            foreach (Behaviour b in Live())
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    // Start runs here even when the behaviour is disabled, while Unity holds it
                    // back until the script is first enabled.
                    Call(b, "Start");
                }
            }
            foreach (Behaviour b in Live())
            {
                if (b.live && b.enabled)
                {
                    Call(b, "Update");
                }
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.Due())
                {
                    co.Step();
                }
            }
        }

        /// <summary>Runs frames for that many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 0.0001f)
            {
                Frame();
                if (Time.timeScale <= 0)
                {
                    return;
                }
            }
        }

        internal static void Quit()
        {
            foreach (Behaviour b in Live())
            {
                Call(b, "OnApplicationQuit");
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        int frame;
        float resumeAt;

        internal bool Due()
        {
            return Engine.coroutines.Contains(this) && Engine.frameCount > frame && Time.time >= resumeAt - 0.0001f;
        }

        internal void Step()
        {
            bool more = false;
            Engine.Invoke(() => more = routine.MoveNext());
            if (!more)
            {
                Stop();
                return;
            }
            frame = Engine.frameCount;
            // Any other yielded value, a nested Coroutine included, resumes on the next frame;
            // Unity waits for a yielded Coroutine to finish.
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        internal void Stop()
        {
            Engine.coroutines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        public static float time;
        public static float realtimeSinceStartup;
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static event Action quitting;

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            // Only OnApplicationQuit and quitting run, and the program goes on, where Unity ends
            // the player.
            Engine.Quit();
            quitting?.Invoke();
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
        internal static string activeName;

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeName };
        }

        /// <summary>Destroys the scene's objects but those kept, then builds and wakes the new scene.</summary>
        public static void LoadScene(string name)
        {
            Engine.LoadScene(name);
        }
    }
}
