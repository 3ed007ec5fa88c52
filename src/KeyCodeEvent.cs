/*
 * Invokes a serialized UnityEvent on the frame a chosen key is first pressed down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class KeyCodeEvent : MonoBehaviour
{
    [SerializeField] KeyCode key;
    [SerializeField] UnityEvent Event;

    void Update()
    {
        if (Input.GetKeyDown(key)) { Event?.Invoke(); }
    }
}
