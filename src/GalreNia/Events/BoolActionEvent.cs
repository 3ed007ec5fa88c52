/*
 * Defines a two-value event carrying a bool and an Action. Its listener subscribes while enabled
 * and forwards both values to a UnityEvent<bool, Action> set up in the inspector.
 */
using System;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New BoolAction Event", menuName="Game Events/BoolAction Event")]
    public class BoolActionEvent : GameEventTwoParams<bool, Action>
    {
    }
    
    public class BoolActionListener : GameEventListenerTwoParams<bool, Action, BoolActionEvent, UnityBoolActionEvent>
    {
    }

    [Serializable]
    public class UnityBoolActionEvent : UnityEngine.Events.UnityEvent<bool, Action>
    {
    }
}
