/*
 * Base ScriptableObject events with one or two payload values; Raise calls every handler
 * subscribed to EventListeners with the given values.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public abstract class GameEvent<T> : ScriptableObject
    {
        /// <summary>
        /// Starting with an empty delegate lets Raise run with no subscribers without a null check;
        /// that delegate is never removed.
        /// </summary>
        public event Action<T> EventListeners = delegate { };
        public void Raise(T item) => EventListeners(item);
    }
    
    [Serializable]
    public abstract class GameEventTwoParams<T0, T1> : ScriptableObject
    {
        public event Action<T0,T1> EventListeners = delegate { };
        public void Raise(T0 item, T1 item2) => EventListeners(item, item2);
    }
}
