using UnityEngine;

namespace GalreNia.Events{
    /// <summary>
    /// Scene component that forwards each raise of a GameEvent asset to a UnityEvent response,
    /// while enabled. One-argument twin of GameEventListenerTwoParams.
    /// </summary>
    public abstract class GameEventListener<T, GE, UER> : MonoBehaviour where GE : GameEvent<T> where UER : UnityEngine.Events.UnityEvent<T>
    {
        [SerializeField] protected GE _GameEvent;
        [SerializeField] protected UER _UnityEventResponse;

        protected void OnEnable()
        {
            // Compared as object, so only an unassigned field returns early.
            if ((object)_GameEvent == null) return;
            _GameEvent.EventListeners += TriggerResponses;
        }

        /// <summary>
        /// Mirrors OnEnable, so a disabled listener gets no raises and re-enabling never subscribes
        /// twice.
        /// </summary>
        protected void OnDisable()
        {
            if ((object)_GameEvent == null) return;
            _GameEvent.EventListeners -= TriggerResponses;
        }

        [ContextMenu("Trigger Responses")]
        public void TriggerResponses(T val)
        {
            _UnityEventResponse.Invoke(val);
        }
    }
}
