/*
 * Defines a two-value event carrying a string and an int. Its listener subscribes while enabled
 * and forwards both values, in order, to a UnityEvent<string, int>.
 */
using System;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName="New StringInt Event", menuName="Game Events/StringInt Event")]
    public class StringIntEvent : GameEventTwoParams<string, int>
    {
    }

    public class StringIntListener : GameEventListenerTwoParams<string, int, StringIntEvent, UnityStringIntEvent>
    {
    }

    [Serializable]
    public class UnityStringIntEvent : UnityEngine.Events.UnityEvent<string, int>
    {
    }
}
