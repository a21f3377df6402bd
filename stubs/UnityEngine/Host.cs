// Stand-in for the Unity engine: the host's part, which the Unity player would play: the frame loop,
// the frame's input, the scenes by index, and prefabs that stay out of the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static TextWriter output = Console.Out;
        public static string prefsPath = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        // This frame's input: buttons and keys down this frame, held, the axes and the mouse.
        public static readonly HashSet<string> down = new HashSet<string>(), held = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static bool quit;

        internal static double time;
        internal static int? sceneToLoad;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        // Due Invokes (a method) and waiting coroutines (a routine).
        internal static readonly List<(MonoBehaviour owner, string method, IEnumerator routine, double due)> timers = new List<(MonoBehaviour, string, IEnumerator, double)>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Takes the object and its children out of the scene: not updated, found or hit.
        /// </summary>
        public static void Prefab(GameObject prefab)
        {
            prefab.inScene = false;
            foreach (Transform child in prefab.transform.children)
            {
                Prefab(child.gameObject);
            }
        }

        public static IEnumerable<Component> Components(GameObject obj) => obj.components;

        /// <summary>
        /// The mouse onto the screen point over a world point; false when it lies behind the camera.
        /// </summary>
        public static bool Aim(Camera camera, Vector3 world)
        {
            mousePosition = camera.ScreenPoint(world);
            return mousePosition.z > 0;
        }

        public static void LoadScene(int index)
        {
            objects.Clear();
            behaviours.Clear();
            timers.Clear();
            toDestroy.Clear();
            output.WriteLine("scene: " + index);
            scenes[index]();
        }

        /// <summary>
        /// One frame in the engine's order: Awake, Start, Update, due Invokes and coroutines,
        /// LateUpdate, then destroys and a requested scene load.
        /// </summary>
        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in Live().Where(b => b.awoken && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started))
            {
                Call(behaviour, "Update");
            }
            foreach (var timer in timers.Where(t => t.due <= time + 1e-6).ToList())
            {
                timers.Remove(timer);
                if (timer.owner.destroyed)
                {
                    continue;
                }
                if (timer.routine == null)
                {
                    Call(timer.owner, timer.method);
                }
                else
                {
                    Resume(timer.owner, timer.routine);
                }
            }
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started))
            {
                Call(behaviour, "LateUpdate");
            }
            foreach (Object obj in toDestroy.ToList())
            {
                Remove(obj);
            }
            toDestroy.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            time += Time.deltaTime;
            down.Clear();
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                LoadScene(index);
            }
        }

        static List<MonoBehaviour> Live() => behaviours.Where(b => b.gameObject.inScene && b.gameObject.activeInHierarchy).ToList();

        static void Remove(Object obj)
        {
            if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject gameObject && objects.Contains(gameObject))
            {
                gameObject.transform.SetParent(null);
                objects.Remove(gameObject);
                foreach (Component part in gameObject.components)
                {
                    part.destroyed = true;
                }
                foreach (Transform child in gameObject.transform.children.ToList())
                {
                    Remove(child.gameObject);
                }
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Null waits one frame; WaitForSeconds waits in game time.
                double wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : Time.deltaTime;
                timers.Add((owner, null, routine, time + wait));
            }
        }

        internal static object Call(MonoBehaviour target, string name)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
