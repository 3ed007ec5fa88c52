/*
 * Counts down a serialized duration with frame delta time, invokes a UnityEvent when it ends, then
 * removes this component but leaves its GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DalveRio.SolvoZa.Components.Timers
{
    public class TimerBehaviour : MonoBehaviour
    {
        [SerializeField] private float duration = 1f;
        [SerializeField] private UnityEvent onTimerEnd;

        private Timer timer;
        
        private void Start()
        {
            timer = new Timer(duration);
            timer.OnTimerEnd += HandleTimerEnd;
        }

        private void HandleTimerEnd()
        {
            onTimerEnd.Invoke();
            // Destroying the component stops further Update calls, so the timer stops ticking
            // after it ends.
            Destroy(this);
        }

        private void Update()
        {
            timer.Tick(Time.deltaTime);
        }
    }
}
