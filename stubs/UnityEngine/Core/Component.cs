// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: forwarding, enabled state, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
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
        public Component GetComponent(Type type) => gameObjectValue.GetComponent(type);
        public Component GetComponent(string type) => gameObjectValue.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObjectValue.TryGetComponent(out component);
        public bool TryGetComponent(Type type, out Component component) => gameObjectValue.TryGetComponent(type, out component);
        public T[] GetComponents<T>() => gameObjectValue.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => gameObjectValue.GetComponents(results);
        public Component[] GetComponents(Type type) => gameObjectValue.GetComponents(type);
        public T GetComponentInChildren<T>() => gameObjectValue.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => gameObjectValue.GetComponentInChildren(type);
        public Component GetComponentInChildren(Type type, bool includeInactive) => gameObjectValue.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObjectValue.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => gameObjectValue.GetComponentsInChildren(results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObjectValue.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObjectValue.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => gameObjectValue.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => gameObjectValue.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => gameObjectValue.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectValue.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName) => gameObjectValue.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObjectValue.SendMessage(methodName, value);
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

        public bool useGUILayout { get; set; } = true;
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (destroyed || gameObjectValue == null || !gameObjectValue.activeInHierarchy || gameObjectValue.IsPrefab)
            {
                Debug.LogWarning("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, value != null ? new[] { value } : null);
            var co = StartCoroutine(routine);
            if (co != null) co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.root == routine).ToArray()) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.methodName == methodName).ToArray()) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public bool IsInvoking() => Engine.invokes.Any(i => i.owner == this);
        public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.owner == this && i.method == methodName);
    }
}
