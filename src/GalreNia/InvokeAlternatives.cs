using UnityEngine;
using UnityEngine.Events;

namespace GalreNia
{
    /// <summary>
    /// The global InvokeAlternatives under the GalreNia name, for callers that write
    /// GalreNia.InvokeAlternatives or import GalreNia inside their namespace block (where this
    /// class is found before the global one). Plain static methods only, so extension calls stay
    /// with the global class and never become ambiguous.
    /// </summary>
    public static class InvokeAlternatives
    {
        public static Coroutine Invoke(MonoBehaviour host, float delay, UnityAction action)
        {
            return global::InvokeAlternatives.Invoke(host, delay, action);
        }

        public static Coroutine InvokeAfterFrame(MonoBehaviour host, UnityAction action)
        {
            return global::InvokeAlternatives.InvokeAfterFrame(host, action);
        }

        public static Coroutine InvokeAfterMultipleFrames(MonoBehaviour host, int frames, UnityAction action)
        {
            return global::InvokeAlternatives.InvokeAfterMultipleFrames(host, frames, action);
        }
    }
}
