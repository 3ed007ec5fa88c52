using System;
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// One usable action: a battle action with its value and an optional second action. Dice faces
    /// and runes are action faces. Owner modifiers (see ActionValueModifier) are added on top of
    /// the base values; a locked modifier keeps its amount until it is unlocked.
    /// </summary>
    [Serializable]
    public class ActionFace
    {
        [Header("Action")]
        public string FaceName;
        public int ActionValue;
        public BattleAction BattleAction;

        [Header("Second Action")]
        public bool EnableSecondAction;
        public int SecondActionValue;
        public BattleAction SecondBattleAction;

        [Header("Changes")]
        /// <summary>
        /// A forged face: the New values are the ones saved and shown with the forge marker.
        /// </summary>
        public bool KeepChanges;
        /// <summary>
        /// The New values survive the reset of the die at the end of each roll for the rest of the
        /// battle.
        /// </summary>
        public bool KeepChangesForBattle;
        public int NewActionValue;
        public BattleAction NewBattleAction;
        public int NewSecondActionValue;
        public BattleAction NewSecondBattleAction;

        [NonSerialized] public int ActionValueModifier;
        [NonSerialized] public int SecondActionValueModifier;

        [NonSerialized] private bool actionModifierLock;
        [NonSerialized] private bool secondActionModifierLock;
        [NonSerialized] private List<ActionValueModifier> actionValueModifiers = new List<ActionValueModifier>();

        /// <summary>
        /// A face with no value keeps NO_VALUE whatever the modifier is.
        /// </summary>
        public int ModifiedActionValue => ActionValue == EffectsValues.NO_VALUE ? ActionValue : ActionValue + ActionValueModifier;

        public int SecondModifiedActionValue => SecondActionValue == EffectsValues.NO_VALUE ? SecondActionValue : SecondActionValue + SecondActionValueModifier;

        public ActionFace()
        {
        }

        /// <summary>
        /// Takes the other face's modifiers and locks, with a list of its own.
        /// </summary>
        protected void CopyActionValueModifiers(ActionFace actionFace)
        {
            ActionValueModifier = actionFace.ActionValueModifier;
            SecondActionValueModifier = actionFace.SecondActionValueModifier;
            actionModifierLock = actionFace.actionModifierLock;
            secondActionModifierLock = actionFace.secondActionModifierLock;
            actionValueModifiers = actionFace.actionValueModifiers == null ? new List<ActionValueModifier>() : new List<ActionValueModifier>(actionFace.actionValueModifiers);
        }

        /// <summary>
        /// Empty for a face with no value, so only the icon shows.
        /// </summary>
        public string ValueText(int value)
        {
            return value == EffectsValues.NO_VALUE ? "" : value.ToString();
        }

        /// <summary>
        /// Takes the owner's whole modifier list (the list is kept, not copied, so later changes to
        /// the owner's list are seen by UpdateActionValueModifier) and recomputes both modifiers.
        /// </summary>
        public void ToggleActionValueModifier(List<ActionValueModifier> actionValueModifiers)
        {
            this.actionValueModifiers = actionValueModifiers ?? new List<ActionValueModifier>();
            UpdateActionValueModifier();
        }

        /// <summary>
        /// Recomputes the modifiers from the stored list for the current actions. Locked modifiers
        /// keep their amount.
        /// </summary>
        public void UpdateActionValueModifier()
        {
            if (!actionModifierLock)
            {
                ActionValueModifier = GetActionValueModifierAmount(BattleAction, ActionValue);
            }

            if (!secondActionModifierLock)
            {
                SecondActionValueModifier = EnableSecondAction ? GetActionValueModifierAmount(SecondBattleAction, SecondActionValue) : 0;
            }
        }

        private int GetActionValueModifierAmount(BattleAction battleAction, int actionValue)
        {
            if (battleAction == null || actionValue == EffectsValues.NO_VALUE || actionValueModifiers == null)
            {
                return 0;
            }

            int amount = 0;
            for (int i = 0; i < actionValueModifiers.Count; i++)
            {
                if (battleAction.BaseBattleActionData.HasBattleActionInteractionEnum(actionValueModifiers[i].BattleActionInteractionEnum))
                {
                    amount += actionValueModifiers[i].ActionValueModifierAmount;
                }
            }
            return amount;
        }

        /// <summary>
        /// Drops the modifiers of that interaction from this face only; the owner keeps its own.
        /// </summary>
        public void RemoveActionValueModifier(BattleActionInteractionEnum battleActionInteractionEnum)
        {
            List<ActionValueModifier> remaining = new List<ActionValueModifier>();
            for (int i = 0; actionValueModifiers != null && i < actionValueModifiers.Count; i++)
            {
                if (actionValueModifiers[i].BattleActionInteractionEnum != battleActionInteractionEnum)
                {
                    remaining.Add(actionValueModifiers[i]);
                }
            }
            actionValueModifiers = remaining;
            UpdateActionValueModifier();
        }

        /// <summary>
        /// Clears every modifier and both locks.
        /// </summary>
        public void ResetActionValueModifiers()
        {
            actionValueModifiers = new List<ActionValueModifier>();
            UnlockActionModifiers();
            ActionValueModifier = 0;
            SecondActionValueModifier = 0;
        }

        public void SetActionModifierLock(bool value)
        {
            actionModifierLock = value;
        }

        public void SetSecondActionModifierLock(bool value)
        {
            secondActionModifierLock = value;
        }

        public void UnlockActionModifiers()
        {
            actionModifierLock = false;
            secondActionModifierLock = false;
        }

        /// <summary>
        /// Bakes the current modifier into the base value: a 3 with +2 becomes a plain 5.
        /// </summary>
        public void TurnActionValueIntoModifiedActionValueAndReset()
        {
            ActionValue = ModifiedActionValue;
            ActionValueModifier = 0;
        }

        public void TurnSecondActionValueIntoModifiedActionValueAndReset()
        {
            SecondActionValue = SecondModifiedActionValue;
            SecondActionValueModifier = 0;
        }
    }
}
