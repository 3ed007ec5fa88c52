// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: forwarding, enabled state, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Component queries forward to the owning GameObject, and toggling a Behaviour refreshes its
    /// lifecycle messages at once through Engine; this stub has no string StartCoroutine and no
    /// StopCoroutine taking an IEnumerator or method name, both of which Unity provides.
    /// </summary>
    public class Component : Object
    {
        internal GameObject gameObjectValue;
        internal long order;
        internal bool awoken, enabledNotified, started;

        internal void Attach(GameObject go) { gameObjectValue = go; order = Engine.NextOrder(); }
        internal override string NameCore { get => gameObjectValue != null ? gameObjectValue.name : base.NameCore; set { if (gameObjectValue != null) gameObjectValue.name = value; else base.NameCore = value; } }

        public GameObject gameObject => gameObjectValue;
        public Transform transform => gameObjectValue?.transform;
        public string tag { get => gameObjectValue.tag; set => gameObjectValue.tag = value; }
        public bool CompareTag(string tag) => gameObjectValue.CompareTag(tag);

        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
        public T[] GetComponents<T>() => gameObjectValue.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObjectValue.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObjectValue.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectValue.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set { if (enabledValue == value) return; enabledValue = value; if (gameObjectValue != null) Engine.Refresh(gameObjectValue, false); }
        }
        public bool isActiveAndEnabled => enabledValue && gameObjectValue != null && gameObjectValue.activeInHierarchy && enabledNotified;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (destroyed || gameObjectValue == null || !gameObjectValue.activeInHierarchy || gameObjectValue.IsPrefab)
            {
                Debug.LogWarning("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }
    }
}
