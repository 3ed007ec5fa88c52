/*
 * Defines an asset event carrying a RuntimeCompanion, a listener class bound to that event, and a
 * concrete serializable UnityEvent<RuntimeCompanion> through which responses are configured in the
 * inspector.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New RuntimeCompanion Event", menuName="Game Events/RuntimeCompanion Event")]
    public class RuntimeCompanionEvent : GameEvent<RuntimeCompanion>
    {
    }
    
    public class RuntimeCompanionListener : GameEventListener<RuntimeCompanion, RuntimeCompanionEvent, UnityRuntimeCompanionEvent>
    {
    }

    [Serializable]
    public class UnityRuntimeCompanionEvent : UnityEngine.Events.UnityEvent<RuntimeCompanion>
    {
    }
}
