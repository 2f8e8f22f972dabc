// Stand-in for the Unity engine: the player loop that the host drives, the scene's objects, Time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public enum Phase { Fixed, Update, EndOfFrame }

        internal sealed class InvokeCall
        {
            internal readonly string method;
            internal float at;
            internal readonly float repeat;
            internal InvokeCall(string method, float at, float repeat) { this.method = method; this.at = at; this.repeat = repeat; }
        }

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Component> tracked = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        internal static bool buildingAsset;
        static string pendingScene;
        static AsyncOperation pendingOp;
        static float fixedAccum;

        // The host builds the named scene's objects when a scene is loaded.
        public static Action<string> SceneBuilder;
        public static string ActiveScene { get; private set; }
        // Called once a frame after OnGUI, so the host can read what the frame drew.
        public static event Action FrameEnded;

        internal static void Track(Component c) { tracked.Add(c); }
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void SetRoot(GameObject go, bool isRoot) { if (isRoot) AddRoot(go); else roots.Remove(go); }
        public static IEnumerable<GameObject> Roots() { return roots.Where(r => !r.destroyed).ToList(); }
        internal static IEnumerable<Component> AllComponents() { return tracked.Where(c => !c.destroyed).ToList(); }

        // Loads a scene now: the current scene's objects go, the host builds the new one.
        public static void LoadScene(string name)
        {
            foreach (var r in roots.ToList()) if (!r.dontDestroy) DestroyNow(r);
            ActiveScene = name;
            if (SceneBuilder != null) SceneBuilder(name);
        }

        internal static void RequestScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            pendingOp = op;
        }

        // Everything goes, DontDestroyOnLoad objects too: a fresh start for the next run.
        public static void Reset()
        {
            foreach (var r in roots.ToList()) DestroyNow(r);
            roots.Clear();
            tracked.Clear();
            doomed.Clear();
            pendingScene = null;
            pendingOp = null;
            fixedAccum = 0;
            Time.Reset();
            Input.Reset();
        }

        // One frame of the player loop, dt seconds of unscaled time.
        public static void Step(float dt)
        {
            Time.BeginFrame(dt);
            var live = LiveBehaviours();
            foreach (var b in live)
                if (!b.started && b.live && !b.destroyed)
                {
                    b.started = true;
                    var r = CallHook(b, "Start");
                    if (r is System.Collections.IEnumerator e) ((MonoBehaviour)b).StartCoroutine(e);
                }

            fixedAccum += Time.deltaTime;
            while (fixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.inFixed = true;
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var b in LiveBehaviours()) if (b.started && b.live) CallHook(b, "FixedUpdate");
                foreach (var c in AllComponents()) if (c is Rigidbody rb) rb.Simulate(Time.fixedDeltaTime);
                ResumeCoroutines(Phase.Fixed);
                Time.inFixed = false;
            }

            foreach (var b in LiveBehaviours())
            {
                if (!b.live || b.destroyed) continue;
                if (b is MonoBehaviour) { if (b.started) CallHook(b, "Update"); }
                else b.EngineUpdate();
            }
            RunInvokes();
            ResumeCoroutines(Phase.Update);
            foreach (var b in LiveBehaviours()) if (b.started && b.live) CallHook(b, "LateUpdate");
            GUI.BeginFrame();
            foreach (var b in LiveBehaviours()) if (b.started && b.live) CallHook(b, "OnGUI");
            GUI.EndFrame();
            if (FrameEnded != null) FrameEnded();
            ResumeCoroutines(Phase.EndOfFrame);
            RunDestroys();
            if (pendingOp != null) pendingOp.Tick();
            if (pendingScene != null && (pendingOp == null || pendingOp.ReadyToLoad))
            {
                var name = pendingScene;
                var op = pendingOp;
                pendingScene = null;
                pendingOp = null;
                LoadScene(name);
                if (op != null) op.Finish();
            }
            Input.EndFrame();
        }

        static List<Behaviour> LiveBehaviours()
        {
            tracked.RemoveAll(c => c.destroyed);
            var list = new List<Behaviour>();
            foreach (var c in tracked) if (c is Behaviour b && b.live) list.Add(b);
            return list;
        }

        static void RunInvokes()
        {
            foreach (var c in tracked.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || mb.invokes.Count == 0) continue;
                foreach (var call in mb.invokes.ToList())
                {
                    if (mb.destroyed || call.at > Time.time || !mb.invokes.Contains(call)) continue;
                    if (call.repeat > 0) call.at += call.repeat; else mb.invokes.Remove(call);
                    CallMethod(mb, call.method, null, false);
                }
            }
        }

        static void ResumeCoroutines(Phase phase)
        {
            foreach (var c in tracked.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || mb.coroutines.Count == 0) continue;
                foreach (var co in mb.coroutines.ToList())
                    if (!mb.destroyed && co.Ready(phase)) co.Advance();
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            var due = doomed.Where(d => d.Value <= Time.time).ToList();
            foreach (var d in due) { doomed.Remove(d); if (d.Key) DestroyNow(d.Key); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().ToList();
                foreach (var t in all)
                    foreach (var c in t.gameObject.components.ToList())
                        if (c is Behaviour b) b.Sleep();
                foreach (var t in all)
                    foreach (var c in t.gameObject.components.ToList())
                        if (c is Behaviour b && b.awoken) { b.awoken = false; CallHook(b, "OnDestroy"); }
                go.transform.SetParentRaw(null);
                roots.Remove(go);
                foreach (var t in all)
                {
                    t.gameObject.destroyed = true;
                    foreach (var c in t.gameObject.components) { c.destroyed = true; if (c is MonoBehaviour m) m.invokes.Clear(); }
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
                if (c is Behaviour b) { b.Sleep(); if (b.awoken) CallHook(b, "OnDestroy"); }
                if (c is MonoBehaviour m) m.invokes.Clear();
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // Quit and pause messages to every script, as the player sends them.
        public static void Broadcast(string message, object arg = null)
        {
            foreach (var c in AllComponents()) if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) CallHook(mb, message, arg);
        }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                            && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
                byName[name] = found = list.ToArray();
            }
            return found;
        }

        // Unity's message call: the method of that name, with the argument when it takes one.
        internal static object CallHook(Behaviour b, string name, object arg = null)
        {
            if (!(b is MonoBehaviour)) return null;
            return CallMethod(b, name, arg, false);
        }

        internal static bool CallMessage(Component c, string name, object arg)
        {
            var ms = Methods(c.GetType(), name);
            if (ms.Length == 0) return false;
            CallMethod(c, name, arg, false);
            return true;
        }

        internal static object CallMethod(Component target, string name, object arg, bool report)
        {
            var ms = Methods(target.GetType(), name);
            MethodInfo pick = null;
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                if (arg != null && ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) { pick = m; break; }
            }
            if (pick == null) pick = ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms.FirstOrDefault();
            if (pick == null)
            {
                if (report) Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            var pars = pick.GetParameters();
            object[] args = pars.Length == 0 ? new object[0]
                : new[] { arg ?? (pars[0].ParameterType.IsValueType ? Activator.CreateInstance(pars[0].ParameterType) : null) };
            try { return pick.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }

    public static class Time
    {
        static float dt, unscaledDt;
        internal static bool inFixed;
        /// <summary>
        /// In this stub, Time.time keeps the frame's time during fixed steps, unlike Unity, which
        /// returns Time.fixedTime when it is read inside FixedUpdate.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
        public static float unscaledDeltaTime { get { return unscaledDt; } }
        /// <summary>
        /// Returns the plain scaled step of this frame, unlike Unity, where smoothDeltaTime is a
        /// smoothed average of recent deltaTime values.
        /// </summary>
        public static float smoothDeltaTime { get { return dt; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledDt = step;
            unscaledTime += step;
            // The scaled step is not capped, unlike Unity, which clamps deltaTime to
            // Time.maximumDeltaTime. A Step(1f) at a fixedDeltaTime of 0.02 therefore runs about
            // 50 fixed steps in one frame.
            dt = step * timeScale;
            time += dt;
        }

        // Clocks run on across runs in one process (scripts keep frame numbers in statics).
        internal static void Reset()
        {
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
