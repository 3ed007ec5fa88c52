using System;

namespace DalveRio.SolvoZa.Components.Timers
{
    /// <summary>
    /// Counts a duration down as it is ticked and raises OnTimerEnd once, on the tick that reaches
    /// zero. Ticks after that do nothing.
    /// </summary>
    public class Timer
    {
        public event Action OnTimerEnd;

        public float RemainingSeconds { get; private set; }

        public Timer(float duration)
        {
            RemainingSeconds = duration;
        }

        public void Tick(float deltaTime)
        {
            if (RemainingSeconds <= 0f)
            {
                return;
            }

            RemainingSeconds -= deltaTime;

            if (RemainingSeconds <= 0f)
            {
                RemainingSeconds = 0f;
                OnTimerEnd?.Invoke();
            }
        }
    }
}
