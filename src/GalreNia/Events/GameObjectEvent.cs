/*
 * Defines an asset event that carries a GameObject, its listener type, and a serializable
 * UnityEvent<GameObject> for responses configured in the inspector.
 */
using System;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New GameObject Event", menuName="Game Events/GameObject Event")]
    public class GameObjectEvent : GameEvent<GameObject>
    {
    }
    
    public class GameObjectListener : GameEventListener<GameObject, GameObjectEvent, UnityGameObjectEvent>
    {
    }

    [Serializable]
    public class UnityGameObjectEvent : UnityEngine.Events.UnityEvent<GameObject>
    {
    }
}
