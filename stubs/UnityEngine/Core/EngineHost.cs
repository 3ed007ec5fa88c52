// Stand-in for the Unity player loop: registries, lifecycle messages, frame stepping and the hooks the start program and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Replaces Unity's player loop with explicit calls: nothing advances until Step, RunFrames,
    /// RunSeconds or RunUntilIdle is called, and each step is one frame of exactly 0.02 seconds,
    /// whereas Unity advances frames on its own with real, varying frame times.
    /// </summary>
    public static class EngineHost
    {
        public const float FrameTime = 0.02f;
        public static bool QuitRequested { get; internal set; }
        public static event Action Tick;
        public static readonly List<Func<bool>> PendingSources = new List<Func<bool>>();

        public static void Step() => Engine.Step(() => Tick?.Invoke());
        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Step(); }
        public static void RunSeconds(float seconds) => RunFrames(Mathf.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));

        public static bool IsIdle
        {
            get
            {
                if (SceneManager.HasPendingLoad || Input.HasPendingPress || Engine.StartPending) return false;
                foreach (var c in Engine.coroutines)
                    if (!c.done && (c.WaitingOnSeconds || Engine.unscaledTime - c.startTime < 10.0)) return false;
                foreach (var f in PendingSources.ToArray())
                {
                    try { if (f()) return false; } catch (Exception ex) { Engine.ReportException(ex); }
                }
                return true;
            }
        }

        public static int RunUntilIdle(float maxSeconds = 60f)
        {
            int frames = 0, cap = Mathf.Max(1, (int)Math.Ceiling(maxSeconds / FrameTime));
            do { Step(); frames++; } while (frames < cap && !IsIdle && !QuitRequested);
            return frames;
        }

        public static IEnumerable<GameObject> AllGameObjects(bool includeInactive) =>
            Engine.gameObjects.Where(g => !g.destroyed && !g.IsPrefab && (includeInactive || g.activeInHierarchy)).ToList();

        public static GameObject CreatePrefab(string name) => new GameObject(name, true) { prefabRoot = true };

        public static void Reset()
        {
            foreach (var g in Engine.gameObjects.ToArray()) if (!g.destroyed && g.transform.parent == null) Engine.DestroyNow(g);
            foreach (var s in Engine.scriptables.ToArray()) Engine.DestroyNow(s);
            Engine.gameObjects.Clear(); Engine.behaviours.Clear(); Engine.scriptables.Clear();
            Engine.coroutines.Clear(); Engine.destroys.Clear();
            Object.registry.Clear();
            Engine.time = Engine.unscaledTime = 0; Engine.frame = 0; Engine.deferDepth = 0;
            Time.timeScale = 1f;
            QuitRequested = false;
            SceneManager.ResetState();
            Resources.ClearCache();
            PlayerPrefs.ResetMemory();
            Application.ResetPaths();
            Input.ResetState();
            Localization.Settings.LocalizationSettings.ResetState();
            Rewired.InputState.ResetState();
        }
    }

    internal static class Engine
    {
        internal const double Epsilon = 1e-5;
        internal static double time, unscaledTime;
        internal static int frame;
        internal static int deferDepth;
        internal static bool inStep;
        static long orderCounter;
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static long NextOrder() => ++orderCounter;
        internal static void RegisterGameObject(GameObject g) => gameObjects.Add(g);
        internal static IEnumerable<ScriptableObject> LiveScriptables() => scriptables.Where(s => !s.destroyed).ToList();
        internal static int RootSiblingIndex(Transform t) => gameObjects.Where(g => !g.destroyed && g.transform.parent == null && g.sceneHandle == t.gameObject.sceneHandle).ToList().IndexOf(t.gameObject);

        internal static Type FindType(string fullName)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(fullName, false);
                if (t != null) return t;
            }
            return null;
        }

        internal static void ReportException(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            Console.Error.WriteLine(ex.GetType().FullName + ": " + ex.Message + "\n" + ex.StackTrace);
            Application.RaiseLog(ex.GetType().FullName + ": " + ex.Message, ex.StackTrace, LogType.Exception);
        }

        internal static MethodInfo FindMethod(Type type, string name, bool oneArg)
        {
            var key = (type, name, oneArg);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == (oneArg ? 1 : 0));
            return methods[key] = m;
        }

        internal static object CallMessage(Object target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name, arg != null);
            if (m == null && arg != null) m = FindMethod(target.GetType(), name, false);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (Exception ex) { ReportException(ex); return null; }
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabledNotified;
        // A behaviour enabled since the last frame still waits for its Start.
        internal static bool StartPending => behaviours.Any(mb => Live(mb) && !mb.started);

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (deferDepth == 0) RefreshComponent(mb);
        }

        internal static void Refresh(GameObject go, bool subtree = true)
        {
            if (deferDepth > 0) return;
            var list = new List<MonoBehaviour>();
            Collect(go, subtree, list);
            foreach (var mb in list) RefreshComponent(mb);
        }

        static void Collect(GameObject go, bool subtree, List<MonoBehaviour> list)
        {
            foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
            if (subtree) foreach (var child in go.transform.children.ToArray()) Collect(child.gameObjectValue, true, list);
        }

        internal static void RefreshAll()
        {
            foreach (var mb in behaviours.OrderBy(b => b.order).ToList()) RefreshComponent(mb);
        }

        internal static void RefreshComponent(MonoBehaviour c)
        {
            if (c.destroyed || c.gameObjectValue == null) return;
            var go = c.gameObjectValue;
            if (!c.awoken && go.activeInHierarchy && !go.IsPrefab)
            {
                c.awoken = true;
                CallMessage(c, "Awake");
                if (c.destroyed) return;
            }
            bool active = go.activeInHierarchy && !go.IsPrefab;
            bool want = c.awoken && active && c.enabled;
            if (want && !c.enabledNotified) { c.enabledNotified = true; CallMessage(c, "OnEnable"); }
            else if (!want && c.enabledNotified) { c.enabledNotified = false; CallMessage(c, "OnDisable"); }
            if (!active) foreach (var co in c.coroutines.ToArray()) co.Stop();
        }

        internal static void AwakeScriptable(ScriptableObject so)
        {
            scriptables.Add(so);
            CallMessage(so, "Awake");
            CallMessage(so, "OnEnable");
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj.destroyScheduled && t <= 0f) return;
            obj.destroyScheduled = true;
            destroys.Add((obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var all = new List<GameObject>();
                    void Walk(GameObject g) { all.Add(g); foreach (var ch in g.transform.children.ToArray()) Walk(ch.gameObjectValue); }
                    Walk(go);
                    var mbs = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => !m.destroyed).ToList();
                    foreach (var mb in mbs) if (mb.enabledNotified) { mb.enabledNotified = false; CallMessage(mb, "OnDisable"); }
                    foreach (var mb in mbs) RemoveBehaviour(mb);
                    go.transform.parentTransform?.children.Remove(go.transform);
                    go.transform.parentTransform = null;
                    foreach (var g in all)
                    {
                        foreach (var c in g.components) c.destroyed = true;
                        g.destroyed = true;
                        gameObjects.Remove(g);
                    }
                    break;
                // Destroying a Transform is silently ignored here, whereas Unity refuses it and
                // logs an error.
                case Transform _:
                    break;
                case Component comp:
                    if (comp is MonoBehaviour m1)
                    {
                        if (m1.enabledNotified) { m1.enabledNotified = false; CallMessage(m1, "OnDisable"); }
                        RemoveBehaviour(m1);
                    }
                    comp.gameObjectValue?.components.Remove(comp);
                    comp.destroyed = true;
                    break;
                default:
                    CallMessage(obj, "OnDisable");
                    CallMessage(obj, "OnDestroy");
                    obj.destroyed = true;
                    if (obj is ScriptableObject so) scriptables.Remove(so);
                    break;
            }
        }

        static void RemoveBehaviour(MonoBehaviour mb)
        {
            foreach (var co in mb.coroutines.ToArray()) co.Stop();
            if (mb.awoken) CallMessage(mb, "OnDestroy");
            behaviours.Remove(mb);
        }

        internal static GameObject CloneGameObject(GameObject src, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? place)
        {
            var map = new Dictionary<Object, Object>();
            GameObject CopyTree(GameObject s)
            {
                var g = new GameObject(s.name, true, s.transform is RectTransform) { activeSelfValue = s.activeSelfValue, layer = s.layer, tag = s.tag };
                map[s] = g; map[s.transform] = g.transform;
                g.transform.localPosition = s.transform.localPosition; g.transform.localRotation = s.transform.localRotation; g.transform.localScale = s.transform.localScale;
                if (s.transform is RectTransform sr && g.transform is RectTransform gr) { gr.sizeDelta = sr.sizeDelta; gr.pivot = sr.pivot; gr.anchorMin = sr.anchorMin; gr.anchorMax = sr.anchorMax; }
                foreach (var c in s.components)
                {
                    if (c is Transform || c.destroyed) continue;
                    var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.Attach(g);
                    g.components.Add(nc);
                    if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                    map[c] = nc;
                }
                foreach (var child in s.transform.children)
                {
                    var cg = CopyTree(child.gameObjectValue);
                    cg.transform.parentTransform = g.transform;
                    g.transform.children.Add(cg.transform);
                }
                return g;
            }
            deferDepth++;
            GameObject copy;
            try
            {
                copy = CopyTree(src);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) UnitySerializer.CopyFields(c, pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (place.HasValue) { copy.transform.position = place.Value.pos; copy.transform.rotation = place.Value.rot; }
                else if (parent == null || worldStays) { copy.transform.position = src.transform.position; copy.transform.rotation = src.transform.rotation; }
                foreach (var pair in map) if (pair.Value is MonoBehaviour mb) behaviours.Add(mb);
            }
            finally { deferDepth--; }
            if (deferDepth == 0)
                foreach (var pair in map.ToList()) if (pair.Value is MonoBehaviour mb) RefreshComponent(mb);
            return copy;
        }

        /// <summary>
        /// Each frame runs FixedUpdate exactly once, before Update, and WaitForEndOfFrame
        /// coroutines resume right after LateUpdate with no rendering in between; Unity may run
        /// FixedUpdate zero or several times per frame and resumes end-of-frame coroutines after
        /// rendering.
        /// </summary>
        internal static void Step(Action tick)
        {
            inStep = true;
            try
            {
                foreach (var mb in behaviours.ToArray())
                    if (Live(mb) && !mb.started)
                    {
                        mb.started = true;
                        if (CallMessage(mb, "Start") is IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
                    }
                RunMessage("FixedUpdate");
                RunCoroutines(Coroutine.Wait.Fixed);
                RunMessage("Update");
                RunCoroutines(Coroutine.Wait.Frame);
                try { tick(); } catch (Exception ex) { ReportException(ex); }
                RunMessage("LateUpdate");
                RunCoroutines(Coroutine.Wait.EndOfFrame);
                foreach (var d in destroys.ToArray())
                    if (time + Epsilon >= d.due) { destroys.Remove(d); DestroyNow(d.obj); }
                SceneManager.ProcessPending();
            }
            finally
            {
                inStep = false;
                frame++;
                time += EngineHost.FrameTime * Time.timeScale;
                unscaledTime += EngineHost.FrameTime;
            }
        }

        static void RunMessage(string name)
        {
            foreach (var mb in behaviours.ToArray())
                if (Live(mb) && mb.started && FindMethod(mb.GetType(), name, false) != null) CallMessage(mb, name);
        }

        static void RunCoroutines(Coroutine.Wait pass)
        {
            foreach (var co in coroutines.ToArray())
                if (co.Ready(pass)) co.Advance();
        }
    }
}
