/*
 * Defines an asset event that carries a DiceItem, its matching listener type, and a serializable
 * UnityEvent<DiceItem> for inspector responses.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName="New DiceItem Event", menuName="Game Events/DiceItem Event")]
    public class DiceItemEvent : GameEvent<DiceItem>
    {
    }
    
    public class DiceItemListener : GameEventListener<DiceItem, DiceItemEvent, UnityDiceItemEvent>
    {
    }

    [Serializable]
    public class UnityDiceItemEvent : UnityEngine.Events.UnityEvent<DiceItem>
    {
    }
}
