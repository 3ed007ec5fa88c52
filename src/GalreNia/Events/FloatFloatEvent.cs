/*
 * Defines a two-float event asset. Its listener subscribes while enabled and forwards both floats,
 * in order, to a UnityEvent<float, float> set in the inspector.
 */
using System;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName="New FloatFloat Event", menuName="Game Events/FloatFloat Event")]
    public class FloatFloatEvent : GameEventTwoParams<float, float>
    {
    }

    public class FloatFloatListener : GameEventListenerTwoParams<float, float, FloatFloatEvent, UnityFloatFloatEvent>
    {
    }

    [Serializable]
    public class UnityFloatFloatEvent : UnityEngine.Events.UnityEvent<float, float>
    {
    }
}
