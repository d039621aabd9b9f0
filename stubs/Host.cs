// The host's side of the stand-in, kept apart from Unity's names: the world of objects and the frame
// loop that Unity's player runs, the scenes and Resources that the host registers, the input it sets,
// the PlayerPrefs file, the reset before each test and the tests' switches for the ads and the store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Monetization;
using UnityEngine.Purchasing;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal class Timer
    {
        internal Component owner;
        internal string method;
        internal double due;
        internal float repeat;
        internal Action action;
    }

    public static class Host
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const double Epsilon = 1e-6;
        private const double FrameTime = 0.02;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static string pendingScene;
        internal static string sceneName = "";
        internal static double time;
        private static int frame;
        internal static System.Random random = new System.Random();
        private static string lastSaid;

        /// <summary>What the stand-in and the game's logs said, in order.</summary>
        public static readonly List<string> Said = new List<string>();
        /// <summary>The clips that were heard, in order (none while AudioListener.pause is set).</summary>
        public static readonly List<string> Sounds = new List<string>();
        /// <summary>Exceptions thrown by the game's code, which Unity logs and goes on.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>What a shown ad's callback gets; only a test sets another.</summary>
        public static ShowResult AdResult = ShowResult.Finished;
        /// <summary>Whether the store pays for a purchase; only a test sets it.</summary>
        public static bool StorePays;

        /// <summary>
        /// Empties the world, the registered scenes and assets, PlayerPrefs and every switch.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            timers.Clear();
            routines.Clear();
            destroys.Clear();
            scenes.Clear();
            resources.Clear();
            Physics.touching.Clear();
            PlayerPrefs.prefs.Clear();
            Said.Clear();
            Sounds.Clear();
            Errors.Clear();
            pendingScene = null;
            sceneName = "";
            time = 0;
            frame = 0;
            random = new System.Random();
            lastSaid = null;
            Input.Clear();
            AudioListener.pause = false;
            QualitySettings.level = QualitySettings.DefaultLevel;
            Advertisement.initialised = false;
            Monetization.initialised = false;
            StoreStandIn.owned.Clear();
            AdResult = ShowResult.Finished;
            StorePays = false;
        }

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Registers an asset for Resources.Load; a GameObject becomes a prefab that lasts across scenes.
        /// </summary>
        public static void AddResource(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                go.prefab = true;
                go.keep = true;
            }

            resources[path] = asset;
        }

        /// <summary>
        /// An object kept out of the scene until it is copied; it goes with the scene that made it.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { prefab = true };
        }

        /// <summary>
        /// Loads a scene now: destroys all but DontDestroyOnLoad objects, builds it, wakes and starts it,
        /// so that it stands as its first frame shows it.
        /// </summary>
        public static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Say("Scene '" + name + "' couldn't be loaded: it is not in the build");
                return;
            }

            foreach (GameObject go in objects.Where(go => go.transform.parent == null && !go.keep).ToList())
            {
                DestroyNow(go);
            }

            sceneName = name;
            build();
            StartAll();
        }

        public static string SceneName { get { return sceneName; } }

        public static void Wait(float seconds)
        {
            Step((int)Math.Round(seconds / FrameTime));
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// One frame: Awake and Start where due, FixedUpdate, trigger checks, Update, the engine's own
        /// work, due Invokes, coroutines, then destroys and a pending scene load.
        /// </summary>
        private static void Frame()
        {
            frame++;
            time += FrameTime;

            StartAll();
            List<Component> live = Live().ToList();
            List<MonoBehaviour> behaviours = live.OfType<MonoBehaviour>().ToList();

            Each(behaviours, "FixedUpdate");
            Physics.CheckTriggers();
            Each(behaviours, "Update");

            foreach (Component component in live.Where(Runs))
            {
                component.Tick();
            }

            RunTimers();
            RunRoutines();
            Input.EndFrame();
            RunDestroys();

            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        /// <summary>
        /// Awake for what is live and not yet awake, then Start for what runs and has not started.
        /// </summary>
        private static void StartAll()
        {
            foreach (GameObject go in objects.Where(go => go.transform.parent == null).ToList())
            {
                Wake(go);
            }

            foreach (MonoBehaviour behaviour in Live().OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        private static bool Runs(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        private static void Each(List<MonoBehaviour> behaviours, string method)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Send(behaviour, method);
                }
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(go => !go.destroyed && !go.Root.prefab && go.activeInHierarchy);
        }

        internal static IEnumerable<Component> Live()
        {
            return LiveObjects().SelectMany(go => go.components);
        }

        internal static void Wake(GameObject go)
        {
            if (go.Root.prefab || !go.activeInHierarchy)
            {
                return;
            }

            foreach (Component component in go.components.Where(c => !c.awoken).ToList())
            {
                component.awoken = true;
                Send(component, "Awake");
            }

            foreach (Transform child in go.transform.children.ToList())
            {
                Wake(child.gameObject);
            }
        }

        internal static void AddTimer(Component owner, string method, float delay, float repeat, Action action)
        {
            timers.Add(new Timer { owner = owner, method = method, due = time + delay, repeat = repeat, action = action });
        }

        private static void RunTimers()
        {
            foreach (Timer timer in timers.Where(t => t.due <= time + Epsilon).OrderBy(t => t.due).ToList())
            {
                if (!timers.Contains(timer))
                {
                    continue;
                }

                if (timer.repeat > 0f)
                {
                    timer.due += timer.repeat;
                }
                else
                {
                    timers.Remove(timer);
                }

                if (!(timer.owner is null) && timer.owner.destroyed)
                {
                    timers.Remove(timer);
                }
                else if (timer.action != null)
                {
                    Run(timer.action);
                }
                else
                {
                    Send(timer.owner, timer.method);
                }
            }
        }

        internal static bool Advance(Coroutine routine)
        {
            try
            {
                if (!routine.routine.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Error(e);
                return false;
            }

            routine.wakeFrame = frame + 1;
            routine.wakeTime = routine.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            return true;
        }

        private static void RunRoutines()
        {
            foreach (Coroutine routine in routines.ToList())
            {
                bool ended = routine.stopped || routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy;

                if (!ended && frame >= routine.wakeFrame && time >= routine.wakeTime - Epsilon)
                {
                    ended = !Advance(routine);
                }

                if (ended)
                {
                    routines.Remove(routine);
                }
            }
        }

        internal static void Destroy(Object target, float delay)
        {
            destroys.Add((target, time + delay));
        }

        private static void RunDestroys()
        {
            List<(Object target, double due)> due = destroys.Where(d => d.due <= time + Epsilon).ToList();
            destroys.RemoveAll(d => d.due <= time + Epsilon);

            foreach ((Object target, double _) in due)
            {
                if (target is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (target is Component component)
                {
                    component.gameObject.components.Remove(component);
                    component.destroyed = true;
                }
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }

            foreach (Transform child in go.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }

            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.transform.SetParentKeepingLocal(null);
            objects.Remove(go);
        }

        /// <summary>
        /// Instantiate: a deep copy whose references inside the copied tree point at the copies. Fields
        /// that Unity serialises (public or [SerializeField]) are copied; the rest start afresh.
        /// </summary>
        internal static GameObject Copy(GameObject original, Vector3? position = null, Quaternion? rotation = null)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(original, null, map, pairs);
            copy.name = original.name + "(Clone)";

            foreach ((Component from, Component to) in pairs)
            {
                for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(Members).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }

            if (position.HasValue)
            {
                copy.transform.localPosition = position.Value;
                copy.transform.localRotation = rotation.Value;
            }

            Wake(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.SetParentKeepingLocal(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;

            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                made.gameObject = copy;
                copy.components.Add(made);
                map[component] = made;
                pairs.Add((component, made));
            }

            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map, pairs);
            }

            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }

            if (value is Array array)
            {
                Array copy = (Array)array.Clone();

                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }

                return copy;
            }

            return value;
        }

        /// <summary>
        /// SendMessage: calls the method on every MonoBehaviour of the object; false when none has it.
        /// </summary>
        public static bool Message(GameObject go, string method, object value = null)
        {
            bool received = false;

            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
            {
                received |= Send(behaviour, method, value);
            }

            return received;
        }

        /// <summary>
        /// Calls a method by name, private ones of base classes included; an exception is logged, as Unity does.
        /// </summary>
        internal static bool Send(Component target, string method, object value = null)
        {
            int count = value == null ? 0 : 1;

            if (!methods.TryGetValue((target.GetType(), method, count), out MethodInfo found))
            {
                for (Type type = target.GetType(); type != null && found == null; type = type.BaseType)
                {
                    MethodInfo[] named = type.GetMethods(Members).Where(m => m.Name == method && m.GetParameters().Length <= 1).ToArray();
                    found = named.FirstOrDefault(m => m.GetParameters().Length == count) ?? named.FirstOrDefault();
                }

                methods[(target.GetType(), method, count)] = found;
            }

            if (found == null)
            {
                return false;
            }

            Run(() => found.Invoke(target, found.GetParameters().Length == 0 ? null : new[] { value }));
            return true;
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Error(e.InnerException);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        private static void Error(Exception e)
        {
            string line = e.GetType().Name + ": " + e.Message + " (in " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name + ")";
            Errors.Add(line);
            Say(line);
        }

        /// <summary>
        /// Prints a line of the game's log, once where it repeats the line before.
        /// </summary>
        public static void Say(string line)
        {
            Said.Add(line);

            if (line != lastSaid)
            {
                Console.WriteLine(line);
            }

            lastSaid = line;
        }

        internal static void Heard(AudioClip clip)
        {
            if (clip != null && !AudioListener.pause)
            {
                Sounds.Add(clip.name);
            }
        }

        /// <summary>
        /// Sets an inspector field, private or of a base class, by name: pairs of name and value.
        /// </summary>
        public static T With<T>(this T component, params object[] fieldsAndValues) where T : Component
        {
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
            {
                string name = (string)fieldsAndValues[i];
                FieldInfo field = null;

                for (Type type = component.GetType(); type != null && field == null; type = type.BaseType)
                {
                    field = type.GetField(name, Members);
                }

                if (field == null)
                {
                    throw new ArgumentException(component.GetType().Name + " has no field " + name);
                }

                field.SetValue(component, fieldsAndValues[i + 1]);
            }

            return component;
        }

        /// <summary>
        /// An animation event of the clip that the trigger starts: the method is sent upwards at that time.
        /// </summary>
        public static void AddAnimationEvent(Animator animator, string trigger, float time, string method)
        {
            animator.events.Add((trigger, time, method));
        }

        public static void NameLayer(int layer, string name)
        {
            LayerMask.names[layer] = name;
        }

        public static void Seed(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>A key down on the next frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        public static void Axis(string name, float value)
        {
            Input.axes[name] = value;
        }

        public static void Mouse(float x, float y, bool down)
        {
            Input.mousePosition = new Vector3(x, y, 0f);
            Input.mouseDown = down;
        }

        /// <summary>
        /// A single touch: Began lasts a frame and then stands still; Ended and Canceled last a frame.
        /// </summary>
        public static void Touch(float x, float y, TouchPhase phase)
        {
            Input.touchList = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
        }

        public static void LoadPrefs(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }

            foreach (string[] parts in File.ReadAllLines(path).Select(line => line.Split('\t')).Where(parts => parts.Length == 3))
            {
                PlayerPrefs.prefs[parts[0]] = parts[1] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)int.Parse(parts[2]);
            }
        }

        public static void SavePrefs(string path)
        {
            File.WriteAllLines(path, PrefsLines());
        }

        /// <summary>
        /// The PlayerPrefs, a line each: key, type and value, tab separated.
        /// </summary>
        public static IEnumerable<string> PrefsLines()
        {
            return PlayerPrefs.prefs.OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => p.Key + "\t" + (p.Value is float f ? "float\t" + f.ToString(CultureInfo.InvariantCulture) : "int\t" + p.Value));
        }
    }
}
