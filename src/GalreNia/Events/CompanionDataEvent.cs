/*
 * Defines an asset event that carries a CompanionData payload, its listener class, and the
 * serializable UnityEvent subclass used for inspector responses.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New CompanionData Event", menuName="Game Events/CompanionData Event")]
    public class CompanionDataEvent : GameEvent<CompanionData>
    {
    }
    
    public class CompanionDataListener : GameEventListener<CompanionData, CompanionDataEvent, UnityCompanionDataEvent>
    {
    }

    [Serializable]
    public class UnityCompanionDataEvent : UnityEngine.Events.UnityEvent<CompanionData>
    {
    }
}
