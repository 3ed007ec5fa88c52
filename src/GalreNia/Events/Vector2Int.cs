/*
 * Defines a Vector2Int event asset, the listener class bound to it, and a serializable
 * UnityEvent<Vector2Int> for responses set in the inspector.
 */
using System;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New Vector2Int Event", menuName="Game Events/Vector2Int Event")]
    public class Vector2IntEvent : GameEvent<Vector2Int>
    {
    }
    
    public class Vector2IntListener : GameEventListener<Vector2Int, Vector2IntEvent, UnityVector2IntEvent>
    {
    }

    [Serializable]
    public class UnityVector2IntEvent : UnityEngine.Events.UnityEvent<Vector2Int>
    {
    }
}
