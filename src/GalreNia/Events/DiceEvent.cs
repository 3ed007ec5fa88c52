/*
 * Defines a Dice event asset, a listener type bound to it, and a serializable UnityEvent<Dice>
 * used for inspector-wired responses.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New Dice Event", menuName="Game Events/Dice Event")]
    public class DiceEvent : GameEvent<Dice>
    {
    }
    
    public class DiceListener : GameEventListener<Dice, DiceEvent, UnityDiceEvent>
    {
    }

    [Serializable]
    public class UnityDiceEvent : UnityEngine.Events.UnityEvent<Dice>
    {
    }
}
