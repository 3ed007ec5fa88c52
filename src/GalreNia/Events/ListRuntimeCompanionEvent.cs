/*
 * Defines an asset event carrying a List<RuntimeCompanion>, a listener class tied to that event,
 * and a concrete serializable UnityEvent subclass through which responses receive the raised list
 * by reference.
 */
using System;
using System.Collections.Generic;
using Astrea;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName="New ListRuntimeCompanion Event", menuName="Game Events/ListRuntimeCompanion Event")]
    public class ListRuntimeCompanionEvent : GameEvent<List<RuntimeCompanion>>
    {
    }

    public class ListRuntimeCompanionListener : GameEventListener<List<RuntimeCompanion>, ListRuntimeCompanionEvent, UnityListRuntimeCompanionEvent>
    {
    }

    [Serializable]
    public class UnityListRuntimeCompanionEvent : UnityEngine.Events.UnityEvent<List<RuntimeCompanion>>
    {
    }
}
