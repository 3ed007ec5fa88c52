/*
 * Defines an asset event carrying a List<DiceInstance>, its matching listener class, and a
 * concrete serializable UnityEvent subclass. Responses receive the same list reference that was
 * raised.
 */
using System;
using System.Collections.Generic;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New ListDiceInstance Event", menuName="Game Events/ListDiceInstance Event")]
    public class ListDiceInstanceEvent : GameEvent<List<DiceInstance>>
    {
    }
    
    public class ListDiceInstanceListener : GameEventListener<List<DiceInstance>, ListDiceInstanceEvent, UnityListDiceInstanceEvent>
    {
    }

    [Serializable]
    public class UnityListDiceInstanceEvent : UnityEngine.Events.UnityEvent<List<DiceInstance>>
    {
    }
}
