/*
 * Defines an asset event that carries a SentinelItem, its matching listener type, and a concrete
 * serializable UnityEvent<SentinelItem> used for inspector-wired responses.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName="New SentinelItem Event", menuName="Game Events/SentinelItem Event")]
    public class SentinelItemEvent : GameEvent<SentinelItem>
    {
    }
    
    public class SentinelItemListener : GameEventListener<SentinelItem, SentinelItemEvent, UnitySentinelItemEvent>
    {
    }

    [Serializable]
    public class UnitySentinelItemEvent : UnityEngine.Events.UnityEvent<SentinelItem>
    {
    }
}
