/*
 * A ScriptableObject game state that, when started, picks its active action list from either the
 * joystick or the mouse set according to the input currently in use. It then forwards start,
 * per-frame execute, end and target lists to every action in that list. OnStartState must run
 * before Execute, OnEndState or the target setters, because it is where the active list is chosen.
 * Starting also raises the state-change events with the asset's name, and ending raises the
 * optional end event.
 */
using GalreNia.Events;
using UnityEngine;
using NaughtyAttributes;
using System.Collections.Generic;

namespace Astrea.GameStates
{
    [CreateAssetMenu(menuName = "Data/Battle/Game States/Default GameState")]
    public class GameState : ScriptableObject
    {
        [Header("State Variables")]
        [SerializeField] private StringEvent OnStateChange;
        [SerializeField] private VoidEvent OnStateChangeVoid;
        public VoidEvent OnStateChangeVoidEvent => OnStateChangeVoid;
        [SerializeField] private VoidEvent OnEndStateEvent;
        [Header("Mouse")]
        [SerializeField] private Action[] mouseActions;
        [Header("Joystick")]
        [SerializeField] private Action[] joystickActions;
        /// <summary>
        /// Active list that the other methods iterate. It is serialized, but each OnStartState
        /// overwrites it with mouseActions or joystickActions.
        /// </summary>
        [SerializeField] private Action[] actions;

        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        public virtual void OnStartState()
        {
            // The input device is read only here, at state start, so changing device mid-state
            // keeps the action set chosen at the start.
            if (inputManager.IsJoystickBeingUsed)
            {
                SetJoystickActions();
            }
            else
            {
                SetMouseActions();
            }

            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].OnStartState();
            }

            // OnStateChange is raised without a null check, unlike the two optional void events,
            // so it needs an assigned event.
            OnStateChange.Raise(name);
            OnStateChangeVoid?.Raise();
        }

        private void SetMouseActions()
        {
            actions = mouseActions;
        }

        private void SetJoystickActions()
        {
            actions = joystickActions;
        }

        public void Execute(float d)
        {
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].Execute(d);
            }
        }

        public virtual void OnEndState()
        {
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].OnEndState();
            }


            OnEndStateEvent?.Raise();
        }

        public virtual void SetTargetOnActions(List<GameObject> actionTargets)
        {
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].SetActionTargets(actionTargets);
            }
        }

        public virtual void SetHighlightTargetOnActions(List<GameObject> actionTargets)
        {
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].SetActionHighlightTargets(actionTargets);
            }
        }
    }
}
