/*
 * Defines an asset event that carries a PlayerDiceInventoryData payload, a listener class tied to
 * that event type, and a concrete serializable UnityEvent subclass so responses can be configured
 * in the inspector.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New PlayerDiceInventoryData Event", menuName="Game Events/PlayerDiceInventoryData Event")]
    public class PlayerDiceInventoryDataEvent : GameEvent<PlayerDiceInventoryData>
    {
    }
    
    public class PlayerDiceInventoryDataListener : GameEventListener<PlayerDiceInventoryData, PlayerDiceInventoryDataEvent, UnityPlayerDiceInventoryDataEvent>
    {
    }

    [Serializable]
    public class UnityPlayerDiceInventoryDataEvent : UnityEngine.Events.UnityEvent<PlayerDiceInventoryData>
    {
    }
}
