// Stand-in for the engine's player loop: the objects of the loaded scene, the script lifecycle by
// reflection, frames of 0.02 s, coroutines, Invoke, Destroy and scene loading. The host drives it.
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
        /// <summary>
        /// Every frame passes exactly this much time to Time.Advance, unlike Unity, where the
        /// length of a frame varies from one frame to the next.
        /// </summary>
        public const float FrameTime = 0.02f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static float fixedAccumulator;
        internal static bool building;
        internal static string activeScene = "";

        /// <summary>Set by Application.Quit; the host ends when it is.</summary>
        public static bool QuitRequested { get; internal set; }

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Names a layer, as the project's settings would.</summary>
        public static void SetLayerName(int layer, string name) { LayerMask.names[layer] = name; }

        /// <summary>Forgets every object, scene, key and timer: a fresh start for the next run.</summary>
        public static void Reset()
        {
            foreach (var go in Roots()) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); timedDestroy.Clear();
            scenes.Clear();
            pendingScene = null; fixedAccumulator = 0f; building = false; activeScene = "";
            QuitRequested = false;
            Time.Reset();
            Physics.Reset();
            Input.Reset();
            CrossPlatformInputReset?.Invoke();
        }

        internal static Action CrossPlatformInputReset;

        /// <summary>Loads a scene now, as the engine loads the first scene of the build.</summary>
        public static void LoadFirstScene(string name)
        {
            pendingScene = name;
            LoadPendingScene();
        }

        /// <summary>Runs frames for this many seconds of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            Debug.lines.Clear();
            foreach (var b in Behaviours().ToArray())
            {
                if (!b.started && b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    var start = FindMethod(b.GetType(), "Start");
                    if (start == null) continue;
                    if (typeof(IEnumerator).IsAssignableFrom(start.ReturnType))
                    {
                        var routine = (IEnumerator)Call(b, start, null);
                        if (routine != null) StartCoroutine((MonoBehaviour)b, routine, null);
                    }
                    else Call(b, start, null);
                }
            }
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics.Step();
                Time.inFixedStep = false;
            }
            // Unlike Unity, no LateUpdate pass follows Update in this loop, so a script's
            // LateUpdate method is never called by it.
            Broadcast("Update");
            RunCoroutines(false);
            RunInvokes();
            Animator.UpdateAll();
            foreach (var cam in FindActive(typeof(Camera)).Cast<Camera>().ToArray())
            {
                if (!cam.enabled) continue;
                foreach (var b in cam.gameObject.GetComponents<MonoBehaviour>())
                {
                    var m = FindMethod(b.GetType(), "OnRenderImage");
                    // Each call gets two new RenderTextures, and the loop renders nothing into the
                    // source and shows nothing from the destination, whereas Unity passes the
                    // camera's rendered image and displays what the method writes.
                    if (b.enabled && m != null) Call(b, m, new object[] { new RenderTexture(), new RenderTexture() });
                }
            }
            RunCoroutines(true);
            foreach (var t in timedDestroy.Where(t => t.Key <= Time.time).ToArray())
            {
                timedDestroy.Remove(t);
                pendingDestroy.Add(t.Value);
            }
            // Destroy takes effect only here, after OnRenderImage and the end-of-frame coroutines,
            // whereas Unity destroys after the current Update loop and before rendering, so those
            // steps here still see an object destroyed earlier in the same frame.
            foreach (var o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            if (pendingScene != null) LoadPendingScene();
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            foreach (var go in objects)
                foreach (var c in go.components)
                    if (c is Behaviour b) yield return b;
        }

        static void Broadcast(string message)
        {
            foreach (var b in Behaviours().Where(b => b is MonoBehaviour).ToArray())
            {
                if (!b.started || !b.enabled || b.destroyed || !b.gameObject.activeInHierarchy) continue;
                var m = FindMethod(b.GetType(), message);
                if (m != null) Call(b, m, null);
            }
        }

        // ---- scenes

        internal static void RequestScene(string name) { pendingScene = name; }

        static void LoadPendingScene()
        {
            var name = pendingScene;
            pendingScene = null;
            Action builder;
            if (!scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered with the host.");
                return;
            }
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray()) DestroyNow(go);
            coroutines.RemoveAll(c => c.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
            activeScene = name;
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (var go in objects.ToArray())
            {
                if (go.activeInHierarchy) ActivateObject(go);
            }
        }

        // ---- objects and lifecycle

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed); }

        /// <summary>The first object of that name, active or not (as the Inspector sees it).</summary>
        public static GameObject FindAnywhere(string name) { return AllObjects().FirstOrDefault(g => g.name == name); }

        /// <summary>The root objects in the order they were made.</summary>
        public static GameObject[] Roots() { return AllObjects().Where(g => g.transform.parent == null).ToArray(); }

        internal static IEnumerable<Object> FindActive(Type type) { return Find(type, g => g.activeInHierarchy); }
        internal static IEnumerable<Object> FindAll(Type type) { return Find(type, g => true); }

        static IEnumerable<Object> Find(Type type, Func<GameObject, bool> filter)
        {
            foreach (var go in AllObjects().Where(filter).ToArray())
            {
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static Object[] ToArray(Type type, IEnumerable<Object> items)
        {
            var list = items.ToList();
            var array = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
            return (Object[])array;
        }

        internal static void ComponentAdded(Component c)
        {
            if (building || !(c is Behaviour b)) return;
            if (c.gameObject.activeInHierarchy) Activate(b);
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (building || now == wasActive) return;
            if (now) ActivateObject(go);
            else DeactivateObject(go);
        }

        internal static void ActivateObject(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            go.everActive = true;
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b && !b.destroyed && go.activeInHierarchy) Activate(b);
            }
            foreach (var child in go.transform.children.ToArray()) ActivateObject(child.gameObject);
        }

        static void DeactivateObject(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b) Deactivate(b);
            }
            coroutines.RemoveAll(c => c.owner.gameObject == go);
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) DeactivateObject(child.gameObject);
            }
        }

        static void Activate(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Guard(b.OnEngineEnable);
                Send(b, "OnEnable");
            }
        }

        static void Deactivate(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Guard(b.OnEngineDisable);
            Send(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b);
            else Deactivate(b);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            if (t > 0f) timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateObject(go);
                go.transform.DetachForDestroy();
                DestroyTree(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the Transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (c.gameObject.activeInHierarchy) Deactivate(b);
                    if (b.awoken) Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(r => r.owner == c);
                invokes.RemoveAll(i => i.owner == c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
            }
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            objects.Remove(go);
            coroutines.RemoveAll(r => r.owner.gameObjectValue == go);
            invokes.RemoveAll(i => i.owner.gameObjectValue == go);
        }

        // ---- messages

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (t.Assembly == typeof(Engine).Assembly) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                var ps = m.GetParameters();
                if (args == null || ps.Length == 0) args = ps.Length == 0 ? null : ps.Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray();
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            var m = FindMethod(c.GetType(), message);
            if (m == null) return;
            var ps = m.GetParameters();
            Call(c, m, ps.Length == 1 ? new[] { arg } : null);
        }

        /// <summary>
        /// No error is logged when no component has the method, whereas Unity's SendMessage by
        /// default requires a receiver and logs an error when none is found.
        /// </summary>
        internal static void SendMessage(GameObject go, string message, object arg)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed) Send(c, message, arg);
            }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var c in coroutines.Where(c => match(c))) c.done = true;
            coroutines.RemoveAll(match);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                if (c.endOfFrame != endOfFrame) continue;
                if (c.waitFor != null && !c.waitFor.done) continue;
                if (c.resumeAt > Time.time) continue;
                Step(c);
            }
        }

        static void Step(Coroutine c)
        {
            c.endOfFrame = false; c.waitFor = null; c.resumeAt = 0f;
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    c.stack.Clear();
                    break;
                }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) c.endOfFrame = true;
                else if (y is Coroutine other) c.waitFor = other;
                else if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time });
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) Send(i.owner, i.method);
            }
        }
    }
}
