/*
 * Defines an asset event carrying a List<CorruptedAnimalData>, the listener class tied to that
 * event, and a concrete serializable UnityEvent subclass for inspector responses. The list passes
 * by reference, not as a copy.
 */
using System;
using System.Collections.Generic;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New ListCorruptedAnimalData Event", menuName="Game Events/ListCorruptedAnimalData Event")]
    public class ListCorruptedAnimalDataEvent : GameEvent<List<CorruptedAnimalData>>
    {
    }
    
    public class ListCorruptedAnimalDataListener : GameEventListener<List<CorruptedAnimalData>, ListCorruptedAnimalDataEvent, UnityListCorruptedAnimalDataEvent>
    {
    }

    [Serializable]
    public class UnityListCorruptedAnimalDataEvent : UnityEngine.Events.UnityEvent<List<CorruptedAnimalData>>
    {
    }
}
