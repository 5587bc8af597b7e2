// Stand-in for the Unity engine (own code, not Unity's): the engine's own loop, the scenes it
// loads and what the host that runs it feeds in (input, contacts) and reads out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float DeltaTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static bool building;
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static AsyncOperation loading;

        /// <summary>Where Debug lines, print and scene loads go.</summary>
        public static Action<string> Log = Console.WriteLine;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        /// <summary>The text file PlayerPrefs are kept in; null keeps them in memory only.</summary>
        public static string PrefsFile;

        public static int Scene { get; private set; } = -1;

        /// <summary>The loaded scene's objects in creation order; prefab assets are not among them.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        public static IEnumerable<Component> ComponentsOf(GameObject go) => go.components;

        public static void Register(int index, Action build) => scenes[index] = build;

        /// <summary>Clears every piece of engine state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
                go.destroyed = true;
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            axes.Clear();
            held.Clear();
            down.Clear();
            loading = null;
            Scene = -1;
            QuitRequested = false;
            PrefsFile = null;
            PlayerPrefs.values.Clear();
            Cursor.lockState = CursorLockMode.None;
            Screen.SetResolution(1280, 720, false);
            QualitySettings.SetQualityLevel(0);
        }

        /// <summary>Destroys the current scene, runs the builder for index, then Awake on the new objects.</summary>
        public static void Load(int index)
        {
            foreach (GameObject go in objects)
                go.destroyed = true;
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            building = true;
            try
            {
                scenes[index]();
            }
            finally
            {
                building = false;
            }
            Scene = index;
            Log("Escena " + index + " cargada");
            foreach (Behaviour b in Live())
                Wake(b);
        }

        internal static AsyncOperation RequestLoad(int index)
        {
            if (loading == null)
                loading = new AsyncOperation { index = index };
            return loading;
        }

        /// <summary>Takes a built object out of the scene: it becomes an asset that is only copied.</summary>
        public static void MakePrefab(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
                MakePrefab(child.gameObject);
        }

        public static void SetAxis(string axis, float value) => axes[axis] = value;

        public static void Hold(KeyCode key)
        {
            if (held.Add(key))
                down.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);

        /// <summary>One frame: Start, Update, coroutines, deferred destroys, then scene loading.</summary>
        public static void Frame()
        {
            foreach (Behaviour b in Live())
            {
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
                {
                    Wake(b);
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (Behaviour b in Live())
            {
                if (b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
                    Call(b, "Update");
            }
            // The value a routine yields is never looked at, so every yield waits exactly one
            // frame, whereas Unity waits as the yielded instruction says (WaitForSeconds, for
            // example). A routine on an inactive object pauses and later resumes here, whereas
            // Unity stops it when the object is deactivated.
            foreach (var c in coroutines.ToList())
            {
                if (c.owner.destroyed || c.owner.gameObject.destroyed)
                    coroutines.Remove(c);
                else if (c.owner.gameObject.activeInHierarchy && !c.routine.MoveNext())
                    coroutines.Remove(c);
            }
            foreach (Object obj in destroyQueue.ToList())
                DestroyNow(obj);
            destroyQueue.Clear();
            down.Clear();
            if (loading != null)
            {
                if (loading.progress < 0.9f)
                {
                    loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
                }
                else
                {
                    AsyncOperation op = loading;
                    loading = null;
                    Load(op.index);
                    op.isDone = true;
                }
            }
        }

        /// <summary>Objects a and b touch: each side's behaviours get OnCollisionEnter and OnTriggerEnter.</summary>
        public static void Touch(GameObject a, GameObject b)
        {
            Contact(a, b);
            Contact(b, a);
        }

        static void Contact(GameObject self, GameObject other)
        {
            var collision = new Collision { gameObject = other, rigidbody = other.GetComponent<Rigidbody>() };
            Collider collider = other.GetComponent<Collider>();
            foreach (Behaviour b in self.components.OfType<Behaviour>().ToList())
            {
                // Disabled behaviours are skipped here, whereas Unity sends collision messages to
                // disabled MonoBehaviours too.
                if (!b.enabled || !self.activeInHierarchy)
                    continue;
                // Both messages go out for one touch, whereas Unity sends either OnCollisionEnter
                // or OnTriggerEnter, depending on whether a collider is a trigger.
                Call(b, "OnCollisionEnter", collision);
                if (collider != null)
                    Call(b, "OnTriggerEnter", collider);
            }
        }

        internal static void Wake(Behaviour b)
        {
            if (b.awoken)
                return;
            b.awoken = true;
            Call(b, "Awake");
        }

        static List<Behaviour> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>()).ToList();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Engine messages are found by name, private ones included.
        static void Call(Behaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, message)] = method;
            }
            if (method == null)
                return;
            ParameterInfo[] parameters = method.GetParameters();
            // A method must take exactly these arguments, so an OnCollisionEnter declared without
            // its Collision parameter is never called here, though Unity accepts that form.
            if (parameters.Length != args.Length || args.Length == 1 && !parameters[0].ParameterType.IsInstanceOfType(args[0]))
                return;
            try
            {
                method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + type.Name + "." + message + ")");
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }

        /// <summary>Instantiate: copies the object, its components' fields and its children under parent.</summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, parent, map);
            // Every field is copied, private and non-serialized ones included, whereas Unity's
            // Instantiate copies only serialized fields.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(pair.Key);
                        if (value is Material m)
                            value = new Material { name = m.name, color = m.color };
                        else if (value is Object o && map.TryGetValue(o, out Object mapped))
                            value = mapped;
                        f.SetValue(pair.Value, value);
                    }
                }
                if (pair.Value is Behaviour b)
                    b.awoken = b.started = false;
            }
            copy.name = original.name + "(Clone)";
            if (!building)
            {
                foreach (Behaviour b in map.Values.OfType<Behaviour>().Where(b => b.gameObject.activeInHierarchy))
                    Wake(b);
            }
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { tag = original.tag };
            go.SetActive(original.activeSelf);
            go.transform.SetParent(parent);
            go.transform.localPosition = original.transform.localPosition;
            go.transform.eulerAngles = original.transform.eulerAngles;
            go.transform.localScale = original.transform.localScale;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var component = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(component);
                map[c] = component;
            }
            foreach (Transform child in original.transform.children.ToList())
                CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Keeps PlayerPrefs in file from now on and loads what it holds, for a new start.</summary>
        public static void OpenPrefs(string file)
        {
            PrefsFile = file;
            PlayerPrefs.values.Clear();
            if (PrefsFile == null || !File.Exists(PrefsFile))
                return;
            foreach (string line in File.ReadAllLines(PrefsFile))
            {
                string[] parts = line.Split('\t', 3);
                if (parts.Length < 3)
                    continue;
                PlayerPrefs.values[parts[1]] = parts[0] switch
                {
                    "i" => int.Parse(parts[2]),
                    "f" => float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture),
                    _ => (object)parts[2].Replace("\\n", "\n"),
                };
            }
        }
    }
}
