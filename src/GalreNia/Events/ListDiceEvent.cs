/*
 * Defines an event asset whose payload is a List<Dice>, a listener type bound to it, and a
 * serializable UnityEvent<List<Dice>> used for inspector-configured responses.
 */
using System;
using System.Collections.Generic;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New ListDice Event", menuName="Game Events/ListDice Event")]
    public class ListDiceEvent : GameEvent<List<Dice>>
    {
    }
    
    public class ListDiceListener : GameEventListener<List<Dice>, ListDiceEvent, UnityListDiceEvent>
    {
    }

    [Serializable]
    public class UnityListDiceEvent : UnityEngine.Events.UnityEvent<List<Dice>>
    {
    }
}
