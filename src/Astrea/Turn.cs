/*
 * Base ScriptableObject for a battle turn. OnStartTurn raises the optional start event, logs the
 * asset name and broadcasts turnName. OnEndTurn does nothing here. TurnManager calls these around
 * each turn change.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class Turn : ScriptableObject
    {
        [Header("Event")]
        [SerializeField] private StringEvent OnTurnChange;
        [SerializeField] private string turnName;

        [SerializeField] private VoidEvent OnStartTurnEvent;

        [Header("Turn Panel")]
        [SerializeField] private TurnPanelStatesData turnPanelStatesData;
        public TurnPanelStatesData TurnPanelStatesData => turnPanelStatesData;

        public virtual void OnStartTurn()
        {
            OnStartTurnEvent?.Raise();

            Debug.Log("On Start Turn: " + name);

            SetTurnName();
        }
        public virtual void OnEndTurn()
        {

        }

        public void SetTurnName()
        {
            // An empty turnName suppresses the OnTurnChange broadcast. The event is raised without
            // a null check, so it must be assigned whenever a name is set.
            if (turnName != "")
                OnTurnChange.Raise(turnName);
        }
    }
}
