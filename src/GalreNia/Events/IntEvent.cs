/*
 * Defines an int event asset, a listener type bound to it, and a serializable UnityEvent<int> for
 * inspector responses.
 */
using System;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New Int Event", menuName="Game Events/Int Event")]
    public class IntEvent : GameEvent<int>
    {
    }
    
    public class IntListener : GameEventListener<int, IntEvent, UnityIntEvent>
    {
    }

    [Serializable]
    public class UnityIntEvent : UnityEngine.Events.UnityEvent<int>
    {
    }
}
