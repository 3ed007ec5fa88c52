/*
 * Defines a ScriptableObject event whose payload is an Action, a listener type tied to it, and a
 * serializable UnityEvent<Action> for inspector responses.
 */
using System;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName="New Action Event", menuName="Game Events/Action Event")]
    public class ActionEvent : GameEvent<Action>
    {
    }
    
    public class ActionListener : GameEventListener<Action, ActionEvent, UnityActionEvent>
    {
    }

    [Serializable]
    public class UnityActionEvent : UnityEngine.Events.UnityEvent<Action>
    {
    }
}
