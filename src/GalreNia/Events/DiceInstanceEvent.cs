/*
 * Defines a DiceInstance event asset, the listener class bound to it, and a concrete serializable
 * UnityEvent<DiceInstance> so responses can be set in the inspector.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New DiceInstance Event", menuName="Game Events/DiceInstance Event")]
    public class DiceInstanceEvent : GameEvent<DiceInstance>
    {
    }
    
    public class DiceInstanceListener : GameEventListener<DiceInstance, DiceInstanceEvent, UnityDiceInstanceEvent>
    {
    }

    [Serializable]
    public class UnityDiceInstanceEvent : UnityEngine.Events.UnityEvent<DiceInstance>
    {
    }
}
