/*
 * Invokes a list of UnityEvents in order or in reverse from a coroutine. It can wait once before
 * the first callback and again after each one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Collections;

public class DelayedCallbackInvoker : MonoBehaviour
{
    [HorizontalLine(2, EColor.Black)]
    [Header("Delays")]
    [Tooltip("Delay before callbacks."), MinValue(0)]
    public float DelayAtStart;

    [Tooltip("Delay between callbacks."), MinValue(0)]
    public float DelayBetweenCallbacks;




    [HorizontalLine(2, EColor.Black)]
    [Header("Callbacks")]
    public List<UnityEvent> callbacks;


    [Button("Run")]
    public void Run()
    {
        // Each call starts a separate coroutine, so calling again while one is running makes both
        // run interleaved.
        StartCoroutine(RunRoutine());
    }

    [Button("Run Reverse")]
    public void RunReverse()
    {
        StartCoroutine(RunReverseRoutine());
    }

    public IEnumerator RunRoutine()
    {
        if (DelayAtStart > 0)
        {
            yield return new WaitForSeconds(DelayAtStart);
        }

        // The wait follows every callback, including the last. With 3 callbacks, DelayAtStart 1
        // and DelayBetweenCallbacks 2, the callbacks fire at 1, 3 and 5 seconds and the routine
        // ends at 7.
        for (int i = 0; i < callbacks.Count; i++)
        {
            // Null entries in the list are skipped.
            callbacks[i]?.Invoke();
            if (DelayBetweenCallbacks > 0)
            {
                yield return new WaitForSeconds(DelayBetweenCallbacks);
            }
        }
        // Waits one extra frame before the coroutine finishes.
        yield return null;
    }

    public IEnumerator RunReverseRoutine()
    {
        if (DelayAtStart > 0)
        {
            yield return new WaitForSeconds(DelayAtStart);
        }

        // Same timing as RunRoutine, but it walks from the last index down to 0.
        for (int i = callbacks.Count - 1; i >= 0; i--)
        {
            callbacks[i]?.Invoke();
            if (DelayBetweenCallbacks > 0)
            {
                yield return new WaitForSeconds(DelayBetweenCallbacks);
            }
        }
        yield return null;
    }
}
