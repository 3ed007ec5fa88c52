/*
 * Defines an event asset whose payload is a List<OmenData>, a listener type bound to it, and a
 * serializable UnityEvent subclass for responses configured in the inspector.
 */
using System;
using System.Collections.Generic;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New ListOmenData Event", menuName="Game Events/ListOmenData Event")]
    public class ListOmenDataEvent : GameEvent<List<OmenData>>
    {
    }
    
    public class ListOmenDataListener : GameEventListener<List<OmenData>, ListOmenDataEvent, UnityListOmenDataEvent>
    {
    }

    [Serializable]
    public class UnityListOmenDataEvent : UnityEngine.Events.UnityEvent<List<OmenData>>
    {
    }
}
