/*
 * Defines a bool event asset with inspector buttons for raising it by hand, plus its listener and
 * serializable UnityEvent<bool> response type.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New Bool Event", menuName="Game Events/Bool Event")]
    public class BoolEvent : GameEvent<bool>
    {
        /// <summary>
        /// NaughtyAttributes draws this as an inspector button, so the event can be raised with
        /// true by hand.
        /// </summary>
        [Button]
        void RaiseTrue()
        {
            Raise(true);
        }
        
        [Button]
        void RaiseFalse()
        {
            Raise(false);
        }
    }
    
    public class BoolListener : GameEventListener<bool, BoolEvent, UnityBoolEvent>
    {
    }

    [Serializable]
    public class UnityBoolEvent : UnityEngine.Events.UnityEvent<bool>
    {
    }
}
