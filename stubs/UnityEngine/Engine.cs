// Stand-in only (no Unity counterpart): the frame loop that the Unity player runs. The host and the
// tests reset it, register scenes, step frames on game time, and send pause, taps and OnGUI presses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this long in game time, unlike the Unity player, which sets
        /// deltaTime from the real length of each frame; timings here therefore never vary with
        /// load.
        /// </summary>
        public const float FrameTime = 1f / 30;

        private static readonly List<GameObject> all = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static (string name, AsyncOperation operation)? pendingScene;
        private static int building;

        /// <summary>Every line the game printed (Debug.Log, Application.OpenURL, exceptions).</summary>
        public static List<string> Output { get; } = new List<string>();

        public static int Frame { get; private set; }

        /// <summary>Forgets every object, scene and coroutine; PlayerPrefs are read from dataPath.</summary>
        public static void Reset(string dataPath)
        {
            foreach (var g in all.ToList())
            {
                g.destroyed = true;
            }
            all.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            coroutines.Clear();
            pendingScene = null;
            Output.Clear();
            Frame = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Reload();
            UnityEngine.Advertisements.Advertisement.isInitialized = false;
            Input.tap = null;
            GUI.press = null;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Loads a scene at once, as the player does for the first scene.</summary>
        public static void LoadScene(string name)
        {
            // Assets are never found; dropping the earlier scenes' ones keeps the list from growing.
            all.RemoveAll(g => g.transform.root.gameObject.asset);
            foreach (var root in SceneObjects().Where(g => g.transform.parent is null && !g.persistent).ToList())
            {
                DestroyNow(root);
            }
            building++;
            try
            {
                scenes[name]();
            }
            finally
            {
                building--;
            }
            foreach (var g in SceneObjects().Where(g => g.transform.parent is null).ToList())
            {
                AwakeTree(g);
            }
        }

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            if (!scenes.ContainsKey(name))
            {
                throw new ArgumentException($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
            }
            pendingScene = (name, operation);
        }

        /// <summary>Runs one frame of 1/30 s.</summary>
        public static void Step()
        {
            Frame++;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            var live = SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            foreach (var c in live.Where(Runs).Where(c => !c.started).ToList())
            {
                c.started = true;
                if (Call(c, "Start") is IEnumerator routine && c is MonoBehaviour behaviour)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            foreach (var c in live)
            {
                if (Runs(c))
                {
                    Call(c, "Update");
                }
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.done && (!coroutine.owner.IsAlive || !coroutine.owner.gameObject.activeInHierarchy))
                {
                    coroutine.done = true;
                }
                if (!coroutine.done && coroutine.yieldFrame < Frame && coroutine.Ready())
                {
                    coroutine.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
            GUI.drawn.Clear();
            foreach (var c in live)
            {
                if (Runs(c))
                {
                    // OnGUI is called once per frame here, and a button learns of a press only
                    // through GUI.press; the Unity player calls OnGUI several times per frame,
                    // once for each GUI event such as layout, repaint and input.
                    Call(c, "OnGUI");
                }
            }
            GUI.press = null;
            Input.tap = null;
            foreach (var obj in destroyQueue.ToList())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();
            if (pendingScene is var (name, operation))
            {
                pendingScene = null;
                // The requested scene is built in full at the end of the frame that asked for it,
                // and isDone turns true at once, whereas Unity's asynchronous loading can spread
                // over several frames.
                LoadScene(name);
                operation.isDone = true;
            }
        }

        public static void Run(float seconds)
        {
            for (var t = 0f; t < seconds - FrameTime / 2; t += FrameTime)
            {
                Step();
            }
        }

        /// <summary>Steps frames until the condition holds; false when maxSeconds pass first.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (var t = 0f; t < maxSeconds; t += FrameTime)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        /// <summary>OnApplicationPause(paused) to every active component.</summary>
        public static void Pause(bool paused)
        {
            foreach (var c in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
            {
                Call(c, "OnApplicationPause", paused);
            }
        }

        /// <summary>A touch at a screen point, seen by Input during the next frame.</summary>
        public static void Tap(float x, float y) => Input.tap = new Vector3(x, y, 0);

        /// <summary>Presses the OnGUI button with this label during the next frame.</summary>
        public static void PressGui(string label) => GUI.press = label;

        /// <summary>Labels of the OnGUI buttons drawn in the last frame.</summary>
        public static IReadOnlyList<string> GuiLabels => GUI.drawn;

        /// <summary>Live objects of the loaded scenes and DontDestroyOnLoad, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects() => all.Where(g => !g.destroyed && !g.transform.root.gameObject.asset);

        /// <summary>Marks a hierarchy as an asset (a prefab): never awake, never found.</summary>
        public static T Asset<T>(T prefab) where T : Object
        {
            RootOf(prefab).asset = true;
            return prefab;
        }

        internal static void Print(string line)
        {
            Output.Add(line);
            Console.WriteLine(line);
        }

        internal static void Register(GameObject g) => all.Add(g);

        internal static GameObject RootOf(Object obj) => obj is GameObject g ? g : ((Component)obj).gameObject;

        private static bool Runs(Component c) => c.IsAlive && c.gameObject.activeInHierarchy && !(c is Behaviour b && !b.enabled);

        internal static bool IsAwakeNow(GameObject g) => building == 0 && !g.transform.root.gameObject.asset && g.activeInHierarchy;

        internal static void Awake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
        }

        internal static void AwakeTree(GameObject g)
        {
            if (!IsAwakeNow(g))
            {
                return;
            }
            foreach (var c in g.Descendants(true).SelectMany(d => d.components).ToList())
            {
                Awake(c);
            }
        }

        internal static void StopCoroutines(GameObject g)
        {
            var owners = new HashSet<GameObject>(g.Descendants(false));
            foreach (var coroutine in coroutines.Where(c => owners.Contains(c.owner.go)))
            {
                coroutine.done = true;
            }
        }

        /// <summary>Calls a message method found by name, as Unity does; exceptions are logged.</summary>
        internal static object Call(Component c, string name, params object[] args)
        {
            var type = c.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[(type, name)] = method;
            }
            try
            {
                return method?.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj is GameObject || obj is Component)
            {
                destroyQueue.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj.IsAlive)
            {
                return;
            }
            if (obj is Component component)
            {
                if (component.awoken)
                {
                    Call(component, "OnDestroy");
                }
                component.destroyed = true;
                component.go.components.Remove(component);
                return;
            }
            var g = (GameObject)obj;
            foreach (var d in g.Descendants(false).ToList())
            {
                foreach (var c in d.components.Where(c => c.awoken).ToList())
                {
                    Call(c, "OnDestroy");
                }
                foreach (var disposable in d.disposables)
                {
                    disposable.Dispose();
                }
                d.destroyed = true;
                all.Remove(d);
            }
            g.transform.parent?.children.Remove(g.transform);
        }

        /// <summary>Instantiate: clones the hierarchy; references inside it point to the clones.</summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var source = RootOf(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            building++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToList())
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            finally
            {
                building--;
            }
            clone.name = source.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
            }
            AwakeTree(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name, source.transform.GetType());
            clone.tag = source.tag;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var c in source.components.Skip(1))
            {
                map[c] = clone.components.FirstOrDefault(x => x.GetType() == c.GetType() && !map.ContainsValue(x)) ?? clone.AddComponent(c.GetType());
            }
            foreach (var child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform, false);
            }
            clone.SetActive(source.activeSelf);
            return clone;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            if (source is GameObject)
            {
                return;
            }
            for (var t = source.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType) ||
                        (t.Assembly != typeof(Engine).Assembly && !IsSerialized(field)))
                    {
                        continue;
                    }
                    field.SetValue(target, MapValue(field.GetValue(source), map));
                }
            }
        }

        private static object MapValue(object value, Dictionary<object, object> map)
        {
            if (value is null)
            {
                return null;
            }
            if (map.TryGetValue(value, out var mapped))
            {
                return mapped;
            }
            var type = value.GetType();
            switch (value)
            {
                case Object _:
                case string _:
                    return value;
                case UnityEventBase unityEvent:
                    return unityEvent.CloneWith(v => MapValue(v, map));
                case Array array:
                    var newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(MapValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when type.IsGenericType:
                    var newList = (IList)Activator.CreateInstance(type);
                    foreach (var item in list)
                    {
                        newList.Add(MapValue(item, map));
                    }
                    return newList;
            }
            if (type.IsValueType || type.Assembly == typeof(object).Assembly || !type.IsSerializable)
            {
                return value;
            }
            // Every instance field of a nested serializable object is copied here, private or not,
            // with references into the cloned hierarchy remapped; Unity's Instantiate copies only
            // the fields its serializer handles.
            var copy = RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(copy, MapValue(field.GetValue(value), map));
                }
            }
            return copy;
        }

        internal static bool IsSerialized(FieldInfo field) => !field.IsStatic && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField)));

        /// <summary>Serialized fields of serializable classes are never null, as after deserialization.</summary>
        internal static void FillSerializedFields(object obj)
        {
            for (var t = obj.GetType(); t != null && t.Assembly != typeof(Engine).Assembly && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field) || field.GetValue(obj) != null)
                    {
                        continue;
                    }
                    var type = field.FieldType;
                    if (type == typeof(string))
                    {
                        field.SetValue(obj, string.Empty);
                    }
                    else if (type.IsArray)
                    {
                        field.SetValue(obj, Array.CreateInstance(type.GetElementType(), 0));
                    }
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        field.SetValue(obj, Activator.CreateInstance(type));
                    }
                    else if (type.IsSerializable && type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type))
                    {
                        var value = Activator.CreateInstance(type, true);
                        FillSerializedFields(value);
                        field.SetValue(obj, value);
                    }
                }
            }
        }
    }
}
