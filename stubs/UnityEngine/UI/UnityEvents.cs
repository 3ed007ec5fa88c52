// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners (persistent listeners are not modelled).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners stand in for the inspector-wired ones too, so Instantiate's copy keeps them (a method of an object inside the copied tree is remapped to the copy's).
    [Serializable]
    public abstract class UnityEventBase
    {
        List<Delegate> calls;

        List<Delegate> Calls => calls ??= new List<Delegate>();
        protected void Add(Delegate call) { if (call != null) Calls.Add(call); }
        protected void Remove(Delegate call) => Calls.RemoveAll(c => c.Equals(call));

        // A listener whose target is a destroyed Unity object is skipped, as in Unity.
        protected IEnumerable<T> Live<T>() where T : Delegate
        {
            foreach (var d in Calls.ToArray())
                if (!(d.Target is Object o) || o != null) yield return (T)d;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (var c in Live<UnityAction>()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (var c in Live<UnityAction<T0>>()) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in Live<UnityAction<T0, T1>>()) c(arg0, arg1); }
    }
}
