/*
 * Defines an event with no meaningful payload, its listener type, and a serializable
 * UnityEvent<Void> for inspector responses.
 */
using System;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName="New Void Event", menuName="Game Events/Void Event")]
    public class VoidEvent : GameEvent<Void>
    {
        /// <summary>
        /// Lets callers raise the event without supplying a value by passing a new Void.
        /// </summary>
        public void Raise()
        {
            Raise(new Void());
        }
    }
    
    public class VoidListener : GameEventListener<Void, VoidEvent, UnityVoidEvent>
    {
    }

    [Serializable]
    public class UnityVoidEvent : UnityEngine.Events.UnityEvent<Void>
    {
    }
}
