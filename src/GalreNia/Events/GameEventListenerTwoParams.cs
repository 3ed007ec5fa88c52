/*
 * Base MonoBehaviour that connects a two-value event asset to a UnityEvent set in the inspector.
 */
using UnityEngine;

namespace GalreNia.Events{
    public abstract class GameEventListenerTwoParams<T0, T1, GE, UER> : MonoBehaviour where GE : GameEventTwoParams<T0,T1> where UER : UnityEngine.Events.UnityEvent<T0,T1>
    {
        [SerializeField] protected GE _GameEvent;
        [SerializeField] protected UER _UnityEventResponse;

        /// <summary>
        /// Subscribes only while enabled; OnDisable removes the same handler so the asset holds no
        /// handler for a disabled component.
        /// </summary>
        protected void OnEnable()
        {
            // The plain object comparison skips Unity's overloaded equality, so only an unassigned
            // field returns early.
            if ((object)_GameEvent == null) return;
            _GameEvent.EventListeners += TriggerResponses;
        }

        protected void OnDisable()
        {
            if ((object)_GameEvent == null) return;
            _GameEvent.EventListeners -= TriggerResponses;
        }

        [ContextMenu("Trigger Responses")]
        public void TriggerResponses(T0 val, T1 val2)
        {
            _UnityEventResponse.Invoke(val, val2);
        }
    }
}
