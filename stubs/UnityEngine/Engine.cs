// Stand-in for the Unity player loop: a single-threaded engine that runs the scripts' messages frame by frame.
// Engine is host side: example/ and tests/ register scene builders, run frames and reset the state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame adds exactly this to the clock, whatever real time passes; Unity's deltaTime
        /// varies.
        /// </summary>
        public const float FrameTime = 1f / 30;
        const double Eps = 1e-6;

        internal class Invocation { public MonoBehaviour owner; public string method; public double at; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<KeyValuePair<double, Object>> destroys = new List<KeyValuePair<double, Object>>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static double time;
        internal static bool loading;
        internal static string pendingScene;
        internal static AsyncOperation pendingAsync;
        internal static string asyncScene;
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static int frameCount { get; private set; }
        public static string sceneName { get; private set; }

        /// <summary>Host side: what loading the named scene builds.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Host side: the root objects of the scene, for display.</summary>
        public static GameObject[] Roots() { return objects.FindAll(go => go.transform.parentT is null).ToArray(); }

        /// <summary>Host side: destroys everything and clears time, timers and input.</summary>
        public static void Reset()
        {
            foreach (var go in Roots()) DestroyNow(go);
            destroys.Clear();
            invokes.Clear();
            coroutines.Clear();
            contacts.Clear();
            pendingScene = null;
            pendingAsync = null;
            time = 0;
            frameCount = 0;
            Input.EndFrame();
            Input.acceleration = Vector3.zero;
            Vuforia.CameraDevice.instance = null;
            Vuforia.TrackerManager.instance = null;
        }

        /// <summary>Host side: one frame of the player loop.</summary>
        public static void Frame()
        {
            frameCount++;
            time += FrameTime;
            var behaviours = Behaviours();
            foreach (var mb in behaviours)
                if (mb.awoken && !mb.started && mb.enabled && Active(mb)) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in behaviours)
                if (mb.started && mb.enabled && Active(mb)) Call(mb, "Update");
            foreach (var i in invokes.ToArray())
                if (i.at <= time + Eps && invokes.Remove(i) && i.owner) Call(i.owner, i.method);
            RunCoroutines(false);
            // Trigger messages come after Update, Invoke and coroutines here; Unity sends them in
            // the physics step before Update.
            Triggers();
            foreach (var mb in behaviours)
                if (mb.started && mb.enabled && Active(mb)) Call(mb, "LateUpdate");
            RunCoroutines(true);
            foreach (var d in destroys.ToArray())
                if (d.Key <= time + Eps && destroys.Remove(d)) DestroyNow(d.Value);
            // Progress rises by a fixed 0.25 a frame, so a load that starts at 0 completes on the
            // fourth Frame and the scene loads at the end of that frame; Unity's progress follows
            // the real load.
            if (pendingAsync != null && (pendingAsync.progress = Math.Min(1, pendingAsync.progress + 0.25f)) >= 1)
            {
                pendingAsync.isDone = true;
                pendingAsync = null;
                pendingScene = asyncScene;
            }
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                Load(name);
            }
            Input.EndFrame();
        }

        static bool Active(MonoBehaviour mb) { return !mb.destroyed && mb.go.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects)
                foreach (var c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        static void Load(string name)
        {
            sceneName = name;
            foreach (var go in Roots())
                if (!go.dontDestroy) DestroyNow(go);
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded");
                return;
            }
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var go in Roots()) Refresh(go);
        }

        /// <summary>Awake on first activation, then OnEnable or OnDisable as enabled and active change.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (loading || mb.destroyed || !mb.go.inScene) return;
            if (!mb.awoken && mb.go.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool on = mb.awoken && mb.enabled && Active(mb);
            if (on != mb.enableCalled)
            {
                mb.enableCalled = on;
                Call(mb, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Refresh(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Refresh(mb);
            foreach (var child in go.transform.children.ToArray()) Refresh(child.go);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed || obj is Transform) return;
            var go = obj as GameObject;
            var all = go != null ? go.GetComponentsInChildren<MonoBehaviour>(true) : obj is MonoBehaviour one ? new[] { one } : new MonoBehaviour[0];
            foreach (var mb in all) if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
            foreach (var mb in all) if (mb.awoken) Call(mb, "OnDestroy");
            if (go != null)
            {
                if (!(go.transform.parentT is null)) go.transform.parentT.children.Remove(go.transform);
                MarkDestroyed(go);
                return;
            }
            if (obj is Component c) c.go.components.Remove(c);
            obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { co.done = true; return; }
            co.wait = co.routine.Current;
            co.frame = frameCount;
            if (co.wait is WaitForSeconds w) co.resumeAt = time + w.seconds;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (!co.owner || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if ((co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                bool ready = endOfFrame || co.frame < frameCount && (co.wait is WaitForSeconds ? time + Eps >= co.resumeAt
                    : co.wait is AsyncOperation op ? op.isDone : !(co.wait is Coroutine other) || other.done);
                if (!ready) continue;
                Step(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        /// <summary>OnTriggerEnter for enabled box colliders that start to overlap, one of them a trigger.</summary>
        static void Triggers()
        {
            var boxes = new List<(BoxCollider c, Vector3 min, Vector3 max)>();
            foreach (var go in objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.GetComponents<BoxCollider>())
                        if (c.enabled) boxes.Add(Bounds(c));
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i];
                    var b = boxes[j];
                    // Unlike Unity, no Rigidbody is needed, and each box is tested by the
                    // world-axis-aligned bounds of its eight corners, so a rotated box reaches
                    // further than its shape.
                    if (!a.c.isTrigger && !b.c.isTrigger) continue;
                    if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) continue;
                    now.Add((a.c, b.c));
                    if (!contacts.Contains((a.c, b.c))) entered.Add((a.c, b.c));
                }
            contacts = now;
            // Only entry is sent; nothing here sends OnTriggerStay or OnTriggerExit as Unity does.
            foreach (var (a, b) in entered)
            {
                if (a && b) Send(a.go, "OnTriggerEnter", b, true, false);
                if (a && b) Send(b.go, "OnTriggerEnter", a, true, false);
            }
        }

        static (BoxCollider, Vector3, Vector3) Bounds(BoxCollider c)
        {
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = min * -1;
            for (int k = 0; k < 8; k++)
            {
                var corner = c.center + Vector3.Scale(c.size, new Vector3((k & 1) - 0.5f, (k >> 1 & 1) - 0.5f, (k >> 2 & 1) - 0.5f));
                var p = c.transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return (c, min, max);
        }

        /// <summary>Calls the named method, private ones too, on every MonoBehaviour of the object.</summary>
        internal static void Send(GameObject go, string method, object arg, bool hasArg, bool requireReceiver)
        {
            bool found = false;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && Method(mb.GetType(), method, hasArg ? 1 : 0) != null)
                {
                    found = true;
                    Call(mb, method, hasArg ? new[] { arg } : null);
                }
            if (!found && requireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        internal static void Call(MonoBehaviour mb, string method, object[] args = null)
        {
            var m = Method(mb.GetType(), method, args == null ? 0 : args.Length);
            if (m == null) return;
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        static MethodInfo Method(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argc) { found = m; break; }
            return methods[(type, name, argc)] = found;
        }

        internal static void LogException(Exception e) { Console.WriteLine("[Exception] " + e); }
    }
}
