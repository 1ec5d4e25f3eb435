// Stand-in for the Unity engine: the host's part. It builds and loads a scene, makes prefabs, clones
// them, and runs frames as Unity's player loop does (FixedUpdate and the physics step per
// fixedDeltaTime, then Update, LateUpdate and the pending destroys).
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
        /// <summary>One frame of real time, as a 60 Hz player runs it.</summary>
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> _scene = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static float _fixedAccumulator;
        private static string _pendingScene;

        /// <summary>True while the host builds a scene: objects and components get no calls until Load.</summary>
        public static bool Building { get; private set; } = true;

        internal static IEnumerable<GameObject> SceneObjects { get { return _scene.Where(g => !g.destroyed).ToList(); } }

        /// <summary>Clears everything, kept objects too, resets time and input, and starts building the named scene.</summary>
        public static void Reset(string sceneName = "DemoScene")
        {
            foreach (var go in _scene.ToList()) go.keptOverLoads = false;
            Time.Reset();
            Input.Reset();
            Application.QuitRequested = false;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            _destroys.Clear();
            _fixedAccumulator = 0f;
            Physics.Reset();
            _pendingScene = null;
            NewScene(sceneName);
        }

        /// <summary>Unloads the scene's objects but those kept over loads, and starts building the named scene.</summary>
        public static void NewScene(string sceneName)
        {
            Unload(sceneName);
            Building = true;
        }

        /// <summary>Loads what was built: Awake, then OnEnable, for every active component.</summary>
        public static void Load()
        {
            Building = false;
            foreach (var go in _scene.ToList())
                if (!go.awoken) AwakenOne(go);
        }

        /// <summary>Makes the object and its children an asset: no calls, not found, only cloned by Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (var t in Tree(go.transform))
            {
                t.gameObject.isPrefab = true;
                _scene.Remove(t.gameObject);
            }
            return go;
        }

        public static void Frames(int count)
        {
            for (var i = 0; i < count; i++) Frame();
        }

        /// <summary>Runs frames for the given real seconds.</summary>
        public static void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds / FrameTime - 1e-4)); }

        public static void Frame()
        {
            // Time always advances by exactly FrameTime, unlike a Unity player, where deltaTime
            // follows the wall clock, so fixed steps fall on the same frames on every run.
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            foreach (var mb in Behaviours()) Start(mb);
            _fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && _fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Call("Update");
            Call("LateUpdate");
            RunDestroys();
            if (_pendingScene != null)
            {
                var name = _pendingScene;
                _pendingScene = null;
                Unload(name);
                // The requested scene replaces the old one at the end of the frame that asked for
                // it, after LateUpdate and the destroys, and sceneLoaded fires there; Unity's
                // LoadScene completes in the next frame.
                SceneManager.Loaded(name);
            }
            Input.EndFrame();
        }

        internal static void RequestScene(string name) { _pendingScene = name; }

        private static void Unload(string sceneName)
        {
            foreach (var go in _scene.ToList())
                if (!go.keptOverLoads && go.transform.parent is null) DestroyNow(go);
            _scene.RemoveAll(g => g.destroyed);
            SceneManager.activeSceneName = sceneName;
        }

        internal static void Register(GameObject go) { _scene.Add(go); }

        internal static IEnumerable<Transform> Tree(Transform t)
        {
            yield return t;
            foreach (var child in t.children.ToList())
                foreach (var d in Tree(child)) yield return d;
        }

        internal static HashSet<GameObject> ActiveTree(GameObject go)
        {
            return new HashSet<GameObject>(Tree(go.transform).Select(t => t.gameObject).Where(g => g.activeInHierarchy));
        }

        private static bool Live(GameObject go) { return !Building && !go.isPrefab && !go.destroyed; }

        internal static void ActivationChanged(HashSet<GameObject> before, HashSet<GameObject> after)
        {
            foreach (var go in before.Where(g => !after.Contains(g) && Live(g)))
                foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => m.isEnabled && m.awoken).ToList())
                    Invoke(mb, "OnDisable");
            foreach (var go in after.Where(g => !before.Contains(g))) AwakenOne(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !Live(b.gameObject) || !b.gameObject.activeInHierarchy || !mb.awoken) return;
            Invoke(mb, b.isEnabled ? "OnEnable" : "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (!Live(go) || !go.activeInHierarchy) return;
            AwakeComponent(c);
        }

        /// <summary>Awake then OnEnable for each component of the active objects in the tree that have not yet woken.</summary>
        private static void Awaken(GameObject root)
        {
            foreach (var t in Tree(root.transform)) AwakenOne(t.gameObject);
        }

        private static void AwakenOne(GameObject go)
        {
            if (!Live(go) || !go.activeInHierarchy) return;
            go.awoken = true;
            foreach (var c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb)) c.OnHostAwake();
                else if (!mb.awoken) AwakeComponent(mb);
                else if (mb.isEnabled) Invoke(mb, "OnEnable");
            }
        }

        private static void AwakeComponent(Component c)
        {
            c.gameObject.awoken = true;
            if (!(c is MonoBehaviour mb)) { c.OnHostAwake(); return; }
            mb.awoken = true;
            Invoke(mb, "Awake");
            if (mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable");
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return _scene.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(m => m.isEnabled && m.awoken && !m.destroyed).ToList();
        }

        private static void Start(MonoBehaviour mb)
        {
            if (mb.started || !Runs(mb)) return;
            mb.started = true;
            Invoke(mb, "Start");
        }

        /// <summary>Whether the script still runs at this moment: an earlier call in the same pass may have switched it off.</summary>
        private static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.isEnabled && mb.gameObject.activeInHierarchy; }

        private static void Call(string method)
        {
            foreach (var mb in Behaviours())
            {
                if (!Runs(mb)) continue;
                Start(mb);
                Invoke(mb, method);
            }
        }

        /// <summary>Sends a message, such as OnTriggerEnter, to every script on the object.</summary>
        internal static void Send(GameObject go, string method, object argument)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && mb.awoken) Invoke(mb, method, argument);
        }

        private static void Invoke(MonoBehaviour mb, string method, object argument = null)
        {
            var type = mb.GetType();
            if (!_methods.TryGetValue(type, out var table))
            {
                table = new Dictionary<string, MethodInfo>();
                for (var t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!table.ContainsKey(m.Name) && m.GetParameters().Length <= 1) table[m.Name] = m;
                _methods[type] = table;
            }
            if (!table.TryGetValue(method, out var info)) return;
            try
            {
                info.Invoke(mb, info.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown by a script message and goes on with the frame.
                // Here it leaves Frame with its original stack trace, and that frame's remaining
                // calls, destroys and scene load do not run.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void ScheduleDestroy(Object obj, float due) { _destroys.Add(new KeyValuePair<Object, float>(obj, due)); }

        private static void RunDestroys()
        {
            for (var i = 0; i < _destroys.Count; i++)
            {
                if (_destroys[i].Value > Time.time) continue;
                var obj = _destroys[i].Key;
                _destroys.RemoveAt(i--);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !c.destroyed)
                {
                    if (c is MonoBehaviour mb && mb.isEnabled && mb.awoken && c.gameObject.activeInHierarchy) Invoke(mb, "OnDisable");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
                else obj.destroyed = true;
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            var tree = Tree(go.transform).Select(t => t.gameObject).ToList();
            foreach (var g in tree.Where(g => g.activeInHierarchy && Live(g)))
                foreach (var mb in g.components.OfType<MonoBehaviour>().Where(m => m.isEnabled && m.awoken).ToList())
                    Invoke(mb, "OnDisable");
            foreach (var g in tree)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
                _scene.Remove(g);
            }
            go.transform.parent?.children.Remove(go.transform);
        }

        /// <summary>Instantiate: clones the object with its children and components, references inside pointed at the clone.</summary>
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            var sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(sourceRoot.transform, null, map);
            root.name = sourceRoot.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            // While a scene is being built, a clone wakes only at Load, not inside Instantiate as
            // an active clone does in Unity.
            if (!Building) Awaken(root);
            return map[original];
        }

        private static GameObject CloneTree(Transform source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.gameObject.name) { tag = source.gameObject.tag, layer = source.gameObject.layer };
            if (!source.gameObject.activeSelf) go.SetActive(false);
            var t = go.transform;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = source.localPosition;
            t.localRotation = source.localRotation;
            t.localScale = source.localScale;
            map[source.gameObject] = go;
            map[source] = t;
            foreach (var c in source.gameObject.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.children) CloneTree(child, t, map);
            return go;
        }

        private static readonly HashSet<string> _bookkeeping = new HashSet<string> { "attachedTo", "destroyed", "_id", "awoken", "started" };

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            var builtIn = !(from is MonoBehaviour);
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (_bookkeeping.Contains(f.Name) || f.IsInitOnly && !builtIn) continue;
                    var serialized = f.Name == "isEnabled" || builtIn && t.Assembly == typeof(Object).Assembly
                        || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute));
                    if (serialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
        }

        private static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // Any other reference, such as an instance of a plain serializable class, is handed
            // over as it is, so the clone and the original share that object; Unity's Instantiate
            // would give the clone its own copy.
            return value;
        }
    }
}
