/*
 * Wraps a serialized UnityEvent so other code can invoke it, and optionally invokes it once in
 * Start.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnityEventInstance : MonoBehaviour
{
    [SerializeField] UnityEvent Event;
    [SerializeField] bool invokeOnStart;

    public void Invoke()
    {
        Event?.Invoke();
    }

    void Start()
    {
        if (invokeOnStart) { Invoke(); }
    }
}
