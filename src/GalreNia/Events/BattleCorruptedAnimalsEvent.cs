/*
 * Defines an asset event that carries a BattleCorruptedAnimals value, a listener class bound to
 * that event type, and a concrete serializable UnityEvent subclass so responses taking that value
 * can be set up in the inspector.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New BattleCorruptedAnimals Event", menuName="Game Events/BattleCorruptedAnimals Event")]
    public class BattleCorruptedAnimalsEvent : GameEvent<BattleCorruptedAnimals>
    {
    }
    
    public class BattleCorruptedAnimalsListener : GameEventListener<BattleCorruptedAnimals, BattleCorruptedAnimalsEvent, UnityBattleCorruptedAnimalsEvent>
    {
    }

    [Serializable]
    public class UnityBattleCorruptedAnimalsEvent : UnityEngine.Events.UnityEvent<BattleCorruptedAnimals>
    {
    }
}
