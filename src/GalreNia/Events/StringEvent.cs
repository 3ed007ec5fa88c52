/*
 * Defines a string event asset, a listener type bound to it, and a serializable UnityEvent<string>
 * for inspector responses.
 */
using System;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New String Event", menuName="Game Events/String Event")]
    public class StringEvent : GameEvent<string>
    {
    }
    
    public class StringListener : GameEventListener<string, StringEvent, UnityStringEvent>
    {
    }

    [Serializable]
    public class UnityStringEvent : UnityEngine.Events.UnityEvent<string>
    {
    }
}
