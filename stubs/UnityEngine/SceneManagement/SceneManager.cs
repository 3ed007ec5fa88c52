// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and AsyncOperation: scenes are built by builders the start program registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int requestFrame;
        internal bool immediate;
        internal Action perform;
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal override bool KeepWaiting => !isDone;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public int buildIndex => SceneManager.scenes.ContainsKey(handle) ? handle : -1;
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1, UntitledHandle = -2;
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static readonly HashSet<int> loaded = new HashSet<int> { UntitledHandle };
        internal static int ActiveHandle = UntitledHandle;
        internal static double LoadTime;
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
        public static Scene GetActiveScene() => new Scene(ActiveHandle);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!scenes.ContainsKey(sceneBuildIndex)) throw new ArgumentException("Scene with build index " + sceneBuildIndex + " has not been registered.");
            // Outside a step the scene is built before this call returns, whereas Unity finishes
            // LoadScene in the next frame; inside a step the request is queued with immediate set,
            // so ProcessPending may run it even in the frame it was made.
            if (Engine.inStep) Enqueue(sceneBuildIndex, mode).immediate = true;
            else Load(sceneBuildIndex, mode);
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!scenes.ContainsKey(sceneBuildIndex)) { Debug.LogError("Scene with build index " + sceneBuildIndex + " has not been registered."); return null; }
            return Enqueue(sceneBuildIndex, mode);
        }

        static AsyncOperation Enqueue(int index, LoadSceneMode mode)
        {
            var op = new AsyncOperation { requestFrame = Engine.frame, perform = () => Load(index, mode) };
            pending.Add(op);
            return op;
        }

        internal static bool HasPendingLoad => pending.Count > 0;

        internal static void ProcessPending()
        {
            foreach (var op in pending.ToArray())
            {
                if (!op.allowSceneActivation || (op.requestFrame >= Engine.frame && !op.immediate)) continue;
                pending.Remove(op);
                op.perform();
                op.Complete();
            }
        }

        static void Load(int index, LoadSceneMode mode)
        {
            var old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in EngineHost.AllGameObjects(true).Where(g => g.transform.parent == null && g.sceneHandle != DontDestroyHandle).ToList())
                    Engine.DestroyNow(g);
                foreach (var h in loaded.ToList()) if (h != index) sceneUnloaded?.Invoke(new Scene(h));
                loaded.Clear();
                ActiveHandle = index;
                LoadTime = Engine.time;
            }
            loaded.Add(index);
            int previous = BuildingHandle;
            BuildingHandle = index;
            Engine.deferDepth++;
            try { scenes[index].build?.Invoke(); }
            catch (Exception ex) { Engine.ReportException(ex); }
            finally { Engine.deferDepth--; BuildingHandle = previous; }
            if (Engine.deferDepth == 0) Engine.RefreshAll();
            sceneLoaded?.Invoke(new Scene(index), mode);
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, GetActiveScene());
        }

        internal static int BuildingHandle = int.MinValue;
        internal static int CreationHandle => BuildingHandle != int.MinValue ? BuildingHandle : ActiveHandle;

        internal static void ResetState()
        {
            scenes.Clear(); pending.Clear(); loaded.Clear(); loaded.Add(UntitledHandle);
            ActiveHandle = UntitledHandle; BuildingHandle = int.MinValue; LoadTime = 0;
        }
    }
}
