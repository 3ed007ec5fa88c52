using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Delegate-based stand-ins for MonoBehaviour.Invoke: each call starts a coroutine on the given
/// host, so the callback stops with the host (destroyed or deactivated) and can be cancelled
/// with StopCoroutine on the returned Coroutine.
/// </summary>
public static class InvokeAlternatives
{
    /// <summary>
    /// Runs the action after delay seconds of scaled time, so a zero timeScale holds it back.
    /// </summary>
    public static Coroutine Invoke(this MonoBehaviour host, float delay, UnityAction action)
    {
        return host.StartCoroutine(InvokeRoutine(delay, action));
    }

    /// <summary>
    /// Runs the action after delay seconds of real time, so it still fires while timeScale is 0.
    /// </summary>
    public static Coroutine InvokeRealtime(this MonoBehaviour host, float delay, UnityAction action)
    {
        return host.StartCoroutine(InvokeRealtimeRoutine(delay, action));
    }

    /// <summary>
    /// Runs the action on the next frame.
    /// </summary>
    public static Coroutine InvokeAfterFrame(this MonoBehaviour host, UnityAction action)
    {
        return host.StartCoroutine(InvokeAfterFramesRoutine(1, action));
    }

    /// <summary>
    /// Runs the action once the given number of frames has passed; zero or less runs it at once.
    /// </summary>
    public static Coroutine InvokeAfterMultipleFrames(this MonoBehaviour host, int frames, UnityAction action)
    {
        return host.StartCoroutine(InvokeAfterFramesRoutine(frames, action));
    }

    private static IEnumerator InvokeRoutine(float delay, UnityAction action)
    {
        yield return new WaitForSeconds(delay);
        action?.Invoke();
    }

    private static IEnumerator InvokeRealtimeRoutine(float delay, UnityAction action)
    {
        yield return new WaitForSecondsRealtime(delay);
        action?.Invoke();
    }

    private static IEnumerator InvokeAfterFramesRoutine(int frames, UnityAction action)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }

        action?.Invoke();
    }
}
