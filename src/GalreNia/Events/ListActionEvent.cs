/*
 * Defines an event asset whose payload is a List<Action>, its matching listener type, and the
 * serializable UnityEvent subclass through which responses receive that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New ListAction Event", menuName="Game Events/List Action Event")]
    public class ListActionEvent : GameEvent<List<Action>>
    {
    }
    
    public class ListActionListener : GameEventListener<List<Action>, ListActionEvent, UnityListActionEvent>
    {
    }

    [Serializable]
    public class UnityListActionEvent : UnityEngine.Events.UnityEvent<List<Action>>
    {
    }
}
