/*
 * Defines an asset event that carries a DiceFace, a listener type tied to it, and a serializable
 * UnityEvent<DiceFace> for responses.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New DiceFace Event", menuName="Game Events/DiceFace Event")]
    public class DiceFaceEvent : GameEvent<DiceFace>
    {
    }
    
    public class DiceFaceListener : GameEventListener<DiceFace, DiceFaceEvent, UnityDiceFaceEvent>
    {
    }

    [Serializable]
    public class UnityDiceFaceEvent : UnityEngine.Events.UnityEvent<DiceFace>
    {
    }
}
