/*
 * Defines an event asset whose payload is a StartingEffect, the listener class tied to it, and a
 * serializable UnityEvent<StartingEffect> so responses can be set in the inspector.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New Starting Effect Event", menuName="Game Events/StartingEffect Event")]
    public class StartingEffectEvent : GameEvent<StartingEffect>
    {
    }
    
    public class StartingEffectListener : GameEventListener<StartingEffect, StartingEffectEvent, UnityStartingEffectEvent>
    {
    }

    [Serializable]
    public class UnityStartingEffectEvent : UnityEngine.Events.UnityEvent<StartingEffect>
    {
    }
}
