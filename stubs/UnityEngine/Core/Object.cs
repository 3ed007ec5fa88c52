// Stand-in for UnityEngine.Object: identity, Unity's null rules, Destroy, Instantiate (deep copy) and Find*.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal static readonly Dictionary<int, WeakReference<Object>> registry = new Dictionary<int, WeakReference<Object>>();
        internal int instanceId;
        internal bool destroyed;
        internal bool destroyScheduled;
        string nameValue = "";

        public Object() { InitIdentity(); }
        internal void InitIdentity()
        {
            instanceId = this is ScriptableObject || this is GameObject ? ++lastId : -(++lastId);
            registry[instanceId] = new WeakReference<Object>(this);
            nameValue = "";
        }

        public string name { get => NameCore; set => NameCore = value; }
        internal virtual string NameCore { get => nameValue; set => nameValue = value ?? ""; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override int GetHashCode() => instanceId;

        internal static bool IsAlive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !IsAlive(a), bn = !IsAlive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => IsAlive(o);

        internal static Object FindById(int id) => registry.TryGetValue(id, out var w) && w.TryGetTarget(out var o) && IsAlive(o) ? o : null;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsAlive(go)) return;
            // Here a non-root object has its whole root marked, with no message, while Unity logs
            // a warning that DontDestroyOnLoad only works for root GameObjects.
            go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
        public static Object Instantiate(Object original) => Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, (position, rotation));

        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? place)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;
                GameObject copy = Engine.CloneGameObject(srcGo, parent, worldStays, place);
                if (original is GameObject) return copy;
                int index = srcGo.components.IndexOf((Component)original);
                return copy.components[index];
            }
            Object clone = UnitySerializer.CloneStandalone(original);
            clone.name = original.name + "(Clone)";
            if (clone is ScriptableObject so) Engine.AwakeScriptable(so);
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type, bool includeInactive) => FindAll(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindAll(typeof(T), includeInactive).Cast<T>().ToArray();

        static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type)) return EngineHost.AllGameObjects(includeInactive).Cast<Object>();
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
                return EngineHost.AllGameObjects(includeInactive).SelectMany(g => g.components)
                    .Where(c => IsAlive(c) && type.IsInstanceOfType(c)).Cast<Object>();
            // A type that is neither GameObject, Component nor an interface, such as Object
            // itself, yields only Engine.LiveScriptables here, while Unity's
            // FindObjectsOfType(typeof(Object)) also returns GameObjects and components.
            return Engine.LiveScriptables().Where(type.IsInstanceOfType);
        }
    }
}
