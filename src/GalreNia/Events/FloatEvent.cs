/*
 * Defines a float event asset, a listener type bound to it, and a serializable UnityEvent<float>
 * for inspector-wired responses.
 */
using System;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New Float Event", menuName="Game Events/Float Event")]
    public class FloatEvent : GameEvent<float>
    {
    }
    
    public class FloatListener : GameEventListener<float, FloatEvent, UnityFloatEvent>
    {
    }

    [Serializable]
    public class UnityFloatEvent : UnityEngine.Events.UnityEvent<float>
    {
    }
}
