// Stand-in for the Unity player's frame loop (no Unity here): lifecycle messages, coroutines, invokes, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Seconds of game time per frame: the game's Application.targetFrameRate, at most 60 as on a phone's screen,
        // once it sets one; 20 frames a second before that.
        public static float FrameStep { get { return Application.targetFrameRate > 0 ? 1f / Math.Min(Application.targetFrameRate, 60) : 0.05f; } }
        public static int Frame;                    // frames run so far
        public static bool QuitRequested;           // set by Application.Quit
        public static event Action OnFrame;         // raised once a frame after Update (tween stand-ins hook in here)

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Action> posted = new List<Action>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public float repeatRate;
            public int frame;
        }

        // ---------------- the loop ----------------
        public static void Step()
        {
            Frame++;
            Time.Advance(FrameStep);

            Action[] actions;
            lock (posted) { actions = posted.ToArray(); posted.Clear(); }
            foreach (var a in actions) Guard(a);

            foreach (var mb in behaviours.ToArray())
                if (mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    CallMessage(mb, "Start");
                }

            // This stub calls FixedUpdate exactly once per Step. The Unity player calls it once
            // per fixed timestep, which can be zero or several times in one rendered frame.
            ForLive("FixedUpdate");
            ForLive("Update");
            // Tweens run in the Update phase, so a coroutine resuming after `yield return null` sees this frame's values.
            Action onFrame = OnFrame;
            if (onFrame != null) foreach (Action handler in onFrame.GetInvocationList()) Guard(handler);
            RunRoutines(false);
            RunInvokes();
            ForLive("LateUpdate");
            RunRoutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
            for (int i = 0; i < n; i++) Step();
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double end = Time.unscaledTimeAsDouble + maxSeconds - 1e-6;
            while (true)
            {
                if (done()) return true;
                if (Time.unscaledTimeAsDouble >= end) return false;
                Step();
            }
        }

        public static void Post(Action action)
        {
            if (action == null) return;
            lock (posted) posted.Add(action);
        }

        public static void Reset()
        {
            for (int round = 0; round < 10 && objects.Count > 0; round++)
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            lock (posted) posted.Clear();
            Frame = 0;
            QuitRequested = false;
            Time.ResetClock();
            Input.ResetAll();
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void ForLive(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) CallMessage(mb, message);
        }

        // ---------------- registry ----------------
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void RegisterBehaviour(MonoBehaviour mb) { behaviours.Add(mb); }

        internal static List<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in objects) if (!go.destroyed) list.Add(go);
            return list;
        }

        // ---------------- messages ----------------
        internal static MethodInfo FindMethod(Type type, string name, int paramCount, bool enumerator)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (paramCount >= 0 ? n != paramCount : n > 1) continue;
                    if (enumerator && !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
                    return m;
                }
            return null;
        }

        static MethodInfo Message(Type type, string name)
        {
            Dictionary<string, MethodInfo> map;
            if (!messageCache.TryGetValue(type, out map)) messageCache[type] = map = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (!map.TryGetValue(name, out m))
            {
                m = FindMethod(type, name, -1, false);
                if (m != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType != typeof(bool)) m = null;
                map[name] = m;
            }
            return m;
        }

        static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        internal static void CallMessage(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Message(mb.GetType(), name);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg ?? false } : null;
            object result = Call(mb, m, args);
            if (result is IEnumerator routine && name == "Start" && !mb.destroyed) StartRoutine(mb, routine, null);
        }

        /// <summary>Raises OnApplicationFocus/OnApplicationPause/OnApplicationQuit style messages on every live behaviour.</summary>
        public static void SendApplicationMessage(string name, bool value)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.live && !mb.destroyed) CallMessage(mb, name, value);
        }

        // ---------------- lifecycle ----------------
        internal static void Refresh(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || c.destroyed || c.gameObjectRef == null) return;
            GameObject go = c.gameObjectRef;
            bool active = go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake");
                if (mb.destroyed) return;
                active = go.activeInHierarchy;
            }
            bool want = active && mb.awoken && mb.enabledFlag;
            if (want && !mb.live)
            {
                mb.live = true;
                CallMessage(mb, "OnEnable");
            }
            else if (!want && mb.live)
            {
                mb.live = false;
                CallMessage(mb, "OnDisable");
            }
            if (!active) StopRoutines(mb, r => true);
        }

        internal static void RefreshTree(GameObject root)
        {
            var list = new List<Component>();
            CollectComponents(root, list);
            foreach (var c in list) Refresh(c);
        }

        static void CollectComponents(GameObject go, List<Component> into)
        {
            into.AddRange(go.components);
            foreach (var child in go.transform.children.ToArray()) CollectComponents(child.gameObject, into);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + Math.Max(0f, delay)));
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroys.FindAll(d => d.Value <= Time.timeAsDouble + 1e-6);
                if (due.Count == 0) return;
                destroys.RemoveAll(d => d.Value <= Time.timeAsDouble + 1e-6);
                foreach (var d in due) if (!d.Key.destroyed) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead."); return; }
            var list = new List<Component>();
            if (go != null) CollectComponents(go, list);
            else if (comp != null) list.Add(comp);
            else { obj.destroyed = true; return; }

            foreach (var c in list)
                if (c is MonoBehaviour mb && mb.live && !mb.destroyed) { mb.live = false; CallMessage(mb, "OnDisable"); }
            foreach (var c in list)
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) CallMessage(mb, "OnDestroy");
            foreach (var c in list)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    StopRoutines(mb, r => true);
                    CancelInvokes(mb, null);
                    behaviours.Remove(mb);
                }
            }
            if (go != null)
            {
                var gos = new List<GameObject>();
                foreach (var c in list) if (c is Transform t) gos.Add(t.gameObjectRef);
                foreach (var g in gos) { g.destroyed = true; objects.Remove(g); }
                go.transform.SetParentRaw(null);
            }
            else comp.gameObjectRef.components.Remove(comp);
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var co in routines.ToArray())
                if (ReferenceEquals(co.owner, owner) && match(co)) { co.done = true; routines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                co.waitFrame = Frame;
                co.wait = y;
                if (y is WaitForSecondsRealtime wr) wr.Arm();
                else if (y is CustomYieldInstruction) { }
                else if (y is IEnumerator nested) { co.wait = null; co.stack.Push(nested); continue; }
                else if (y is WaitForSeconds ws) co.waitUntil = Time.timeAsDouble + ws.seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            routines.Remove(co);
            foreach (var other in routines.ToArray())
                if (!other.done && ReferenceEquals(other.wait, co)) { other.wait = null; Advance(other); }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.waitFrame >= Frame) return false;
            if (w is WaitForSeconds) return Time.timeAsDouble >= co.waitUntil - 1e-6;
            if (w is CustomYieldInstruction c) return !c.keepWaiting;
            if (w is Coroutine child) return child.done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done) continue;
                bool ready;
                try { ready = Ready(co, endOfFrame); }
                catch (Exception e) { Debug.LogException(e); Finish(co); continue; }
                if (!ready) continue;
                co.wait = null;
                Advance(co);
            }
        }

        // ---------------- invokes ----------------
        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, due = Time.timeAsDouble + Math.Max(0f, time), repeatRate = repeatRate, frame = Frame });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (methodName == null || e.methodName == methodName));
        }

        static void RunInvokes()
        {
            foreach (var e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (e.frame >= Frame || Time.timeAsDouble < e.due - 1e-6) continue;
                if (e.repeatRate > 0f) e.due += e.repeatRate;
                else invokes.Remove(e);
                MethodInfo m = FindMethod(e.owner.GetType(), e.methodName, 0, false);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
                    continue;
                }
                Call(e.owner, m, null);
            }
        }
    }
}
