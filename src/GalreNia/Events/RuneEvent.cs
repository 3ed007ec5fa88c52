/*
 * Defines an event asset whose payload is an Astrea.BattleActions.Rune, its listener type, and a
 * serializable UnityEvent subclass for inspector responses.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New Rune Event", menuName="Game Events/Rune Event")]
    public class RuneEvent : GameEvent<Astrea.BattleActions.Rune>
    {
    }
    
    public class RuneListener : GameEventListener<Astrea.BattleActions.Rune, RuneEvent, UnityRuneEvent>
    {
    }

    [Serializable]
    public class UnityRuneEvent : UnityEngine.Events.UnityEvent<Astrea.BattleActions.Rune>
    {
    }
}
