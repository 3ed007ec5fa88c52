/*
 * Defines an OmenData event asset, the listener type bound to it, and a serializable
 * UnityEvent<OmenData> for inspector-wired responses.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New OmenData Event", menuName="Game Events/OmenData Event")]
    public class OmenDataEvent : GameEvent<OmenData>
    {
    }
    
    public class OmenDataListener : GameEventListener<OmenData, OmenDataEvent, UnityOmenDataEvent>
    {
    }

    [Serializable]
    public class UnityOmenDataEvent : UnityEngine.Events.UnityEvent<OmenData>
    {
    }
}
