// Stand-in for the engine's player loop: the scene's objects, the life-cycle messages called by
// reflection, the frame step (Start, Update, coroutines, FixedUpdate with 2D triggers,
// LateUpdate, tweens, Destroy at the end of the frame) that a host program or a test drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
        static float fixedAccumulator;
        /// <summary>The scene SceneManager.LoadScene asked for (-1: none); Step loads it first.</summary>
        internal static int pendingScene = -1;

        /// <summary>Called at the end of each frame; the tween stand-in hangs its step here.</summary>
        public static event Action<float, float> LateFrame;

        class InvokeCall
        {
            public MonoBehaviour target;
            public string method;
            public float at;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        public static List<GameObject> Objects() { return objects.FindAll(o => o.InScene); }

        /// <summary>Forgets every object, coroutine, invoke and the clock: a fresh engine.</summary>
        public static void Reset()
        {
            var scripts = new HashSet<Type>();
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) { c.destroyed = true; scripts.Add(c.GetType()); }
            }
            // A fresh engine is a fresh program: the scripts' static fields (IapManager's store link,
            // the singletons) start over at their defaults.
            foreach (Type t in scripts)
                if (t.Assembly != typeof(Engine).Assembly)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            objects.Clear();
            Errors.Clear();
            awoken.Clear();
            started.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
            fixedAccumulator = 0f;
            pendingScene = -1;
            Time.Reset();
            Physics2D.Reset();
            Input.Reset();
            resetHooks?.Invoke();
        }

        /// <summary>Other stand-ins that keep static state clear it here.</summary>
        public static event Action resetHooks;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; if (m.GetParameters().Length == 0) break; }
            if (found != null && found.IsVirtual) found = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, found.GetParameters().Length == 0 ? Type.EmptyTypes : new[] { found.GetParameters()[0].ParameterType }, null) ?? found;
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>What the scripts threw; the engine logs it and goes on, as the player does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Calls a message on one behaviour, as the engine does (missing ones are skipped).</summary>
        public static void Send(Component c, string message, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null) return;
            object result;
            try
            {
                result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return;
            }
            // Any message whose method returns an IEnumerator runs as a coroutine in this stub,
            // including Awake and Update. Unity runs only some messages, such as Start, as
            // coroutines, and reports an error for Awake or Update.
            if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, null);
        }

        /// <summary>Sends a message to every behaviour of a game object (SendMessage).</summary>
        public static void SendToObject(GameObject go, string message, object arg = null)
        {
            // If no behaviour on the object has the method, nothing happens in this stub and no
            // error is raised. Unity's SendMessage with its default RequireReceiver option logs an
            // error in that case.
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Send(mb, message, arg);
        }

        internal static void Awaken(Component c)
        {
            if (c is Animator an && an.enabled) an.Restart();
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            if (awoken.Add(mb)) Send(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Send(mb, "OnEnable");
        }

        /// <summary>After SetActive or SetParent: wakes or disables what changed state below go.</summary>
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            var list = new List<GameObject>();
            Gather(go.transform, list);
            foreach (GameObject g in list)
            {
                if (now && !g.activeInHierarchy) continue;
                if (!now && g != go && !g.activeSelfValue) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (now) Awaken(c);
                    else if (c is MonoBehaviour mb && awoken.Contains(mb) && mb.enabled)
                    {
                        Send(mb, "OnDisable");
                        StopCoroutines(mb, r => true);
                    }
                }
            }
        }

        static void Gather(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray())
                if (child.gameObject.activeSelfValue) Gather(child, list);
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (value) Awaken(mb);
            else if (awoken.Contains(mb)) Send(mb, "OnDisable");
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) list.Add(mb);
            return list;
        }

        /// <summary>Runs one frame of dt seconds (scaled by Time.timeScale).</summary>
        public static void Step(float dt)
        {
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                UnloadScene();
                SceneManagement.SceneManager.sceneLoader?.Invoke(index);
            }
            Time.Advance(dt);
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (Live(mb) && started.Add(mb)) Send(mb, "Start");

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in LiveBehaviours()) if (Live(mb)) Send(mb, "FixedUpdate");
                Physics2D.Simulate();
                ResumeCoroutines(y => y is WaitForFixedUpdate);
            }

            foreach (MonoBehaviour mb in LiveBehaviours()) if (Live(mb) && started.Contains(mb)) Send(mb, "Update");
            RunInvokes();
            ResumeCoroutines(y => y == null || y is WaitForSeconds || y is WaitForSecondsRealtime || y is Coroutine);
            foreach (MonoBehaviour mb in LiveBehaviours()) if (Live(mb) && started.Contains(mb)) Send(mb, "LateUpdate");
            LateFrame?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            ResumeCoroutines(y => y is WaitForEndOfFrame);
            Input.EndFrame();
            FlushDestroys();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine(owner, routine, name);
            // On an inactive object this stub quietly returns a coroutine that is already
            // finished. Unity logs an error that the coroutine could not be started because the
            // game object is inactive.
            if (!owner.gameObject.activeInHierarchy) { co.done = true; return co; }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            if (co.done) return;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { co.done = true; coroutines.Remove(co); Report(e); return; }
            if (!more || co.done) { co.done = true; coroutines.Remove(co); return; }
            object y = co.routine.Current;
            if (y is IEnumerator nested) y = StartCoroutine(co.owner, nested, null);
            co.waitingOn = y;
            if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
            else if (y is WaitForSecondsRealtime wr) co.resumeAt = Time.realtimeSinceStartup + wr.seconds;
        }

        static void ResumeCoroutines(Predicate<object> kind)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !kind(co.waitingOn)) continue;
                object y = co.waitingOn;
                if (y is WaitForSeconds && Time.time < co.resumeAt - 1e-5f) continue;
                if (y is WaitForSecondsRealtime && Time.realtimeSinceStartup < co.resumeAt - 1e-5f) continue;
                if (y is Coroutine inner && !inner.done) continue;
                Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner && which(co)) { co.done = true; coroutines.Remove(co); }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new InvokeCall { target = target, method = method, at = Time.time + delay });
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Exists(i => i.target == (object)target && i.method == method);
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (!invokes.Contains(call) || Time.time < call.at - 1e-5f) continue;
                if (call.target.destroyed) { invokes.Remove(call); continue; }
                invokes.Remove(call);
                // Send returns without a word when the target has no method of that name, so a
                // misspelt Invoke does nothing here. Unity logs an error that the method couldn't
                // be called.
                Send(call.target, call.method);
            }
        }

        /// <summary>Destroys what Destroy asked for this frame: OnDisable, OnDestroy, then gone.</summary>
        public static void FlushDestroys()
        {
            foreach (KeyValuePair<float, Object> d in delayedDestroys.ToArray())
                if (Time.time >= d.Key) { delayedDestroys.Remove(d); destroyQueue.Add(d.Value); }
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                go.destroyed = true;
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (active && mb.enabled && awoken.Contains(mb)) Send(mb, "OnDisable");
                if (awoken.Contains(mb)) Send(mb, "OnDestroy");
                StopCoroutines(mb, r => true);
                CancelInvoke(mb, null);
                awoken.Remove(mb);
                started.Remove(mb);
            }
            c.destroyed = true;
        }

        /// <summary>SceneManager.LoadScene: every object but the DontDestroyOnLoad ones goes.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
        }
    }
}
