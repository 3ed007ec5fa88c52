/*
 * Defines an asset event carrying a List<CompanionData>, a listener class bound to it, and a
 * concrete serializable UnityEvent subclass. Responses receive the same list instance that was
 * passed to Raise.
 */
using System;
using System.Collections.Generic;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New ListCompanionData Event", menuName="Game Events/ListCompanionData Event")]
    public class ListCompanionDataEvent : GameEvent<List<CompanionData>>
    {
    }
    
    public class ListCompanionDataListener : GameEventListener<List<CompanionData>, ListCompanionDataEvent, UnityListCompanionDataEvent>
    {
    }

    [Serializable]
    public class UnityListCompanionDataEvent : UnityEngine.Events.UnityEvent<List<CompanionData>>
    {
    }
}
