// Stand-in for UnityEngine.GameObject: components, activation, tag/layer, hierarchy look-ups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool prefabRoot;
        internal int sceneHandle;
        internal readonly long order;
        Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool live, bool rect = false)
        {
            this.name = name;
            order = Engine.NextOrder();
            sceneHandle = SceneManagement.SceneManager.CreationHandle;
            transformValue = rect ? new RectTransform() : new Transform();
            transformValue.Attach(this);
            components.Add(transformValue);
            if (live) Engine.RegisterGameObject(this);
        }

        public Transform transform => transformValue;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored as the layer in this stub; Unity accepts only 0 to 31 and reports an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag, and CompareTag just compares strings in this stub;
        /// Unity reports an error for a tag that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transformValue; t != null; t = t.parentTransform) if (!t.gameObjectValue.activeSelfValue) return false;
                return !destroyed;
            }
        }
        internal bool IsPrefab => transformValue.root.gameObjectValue.prefabRoot;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            activeSelfValue = value;
            Engine.Refresh(this);
        }

        internal void ReplaceTransform(Transform t)
        {
            var old = transformValue;
            t.CopyFrom(old);
            transformValue = t;
            components[components.IndexOf(old)] = t;
            old.destroyed = true;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
            {
                if (componentType == typeof(RectTransform) && !(transformValue is RectTransform)) { ReplaceTransform(new RectTransform()); transformValue.Attach(this); }
                return transformValue;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(componentType, true);
            UnitySerializer.FillDefaults(c);
            c.Attach(this);
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => IsAlive(c) && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => IsAlive(c) && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive) => Children(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Children(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive) => Parents(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Parents(includeInactive).SelectMany(g => g.GetComponents(typeof(T))).Cast<T>().ToArray();

        IEnumerable<GameObject> Children(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transformValue.children.ToArray())
                if (includeInactive || child.gameObjectValue.activeSelfValue)
                    foreach (var g in child.gameObjectValue.Children(includeInactive)) yield return g;
        }
        IEnumerable<GameObject> Parents(bool includeInactive)
        {
            for (var t = transformValue; t != null; t = t.parentTransform)
                if (includeInactive || t.gameObjectValue.activeInHierarchy) yield return t.gameObjectValue;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && IsAlive(c)) Engine.CallMessage(c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in EngineHost.AllGameObjects(false).Where(g => g.transform.parent == null && g.name == parts[0]))
                {
                    var t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineHost.AllGameObjects(false).FirstOrDefault(g => g.name == name);
        }
    }
}
