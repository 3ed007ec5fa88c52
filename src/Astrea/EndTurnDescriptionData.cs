/*
 * Builds the end-turn tooltip and plays hover feedback depending on whether any mandatory dice,
 * companion dice or rune action is still unused. OnMouseOver computes and stores that state, and
 * ButtonDescription reads it, so the text matches the latest hover. An active run modifier turns
 * the check off. The button reports itself as not clickable while a joystick is in use.
 */
using System;
using UnityEngine;
using GalreNia.Events;
using Astrea.RunModifiers;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Localization.Metadata;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EndTurnDescriptionData", menuName = "Data/UIDescriptionData/EndTurnDescriptionData", order = 0)]
    public class EndTurnDescriptionData : ButtonDescriptionData
    {
        const string mustUseActionNotUsedDescriptionID = "EndTurnMustUse";

        [Header("Assets")]
        [SerializeField] private PlayerDiceHolder playerDiceHolder;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private BattleActions.PlayerCurrentRunes playerCurrentRunes;

        [Header("Events")]
        [SerializeField] VoidEvent OnMouseOverEndTurnMustUse, OnMouseOverEndTurn;

        [Header("SFX")]
        [SerializeField] private FMODUnity.EventReference uiTurnEndNegative;
        [SerializeField] private FMODUnity.EventReference uiTurnEndPositive;

        /// <summary>
        /// NonSerialized keeps this runtime-only, so it is not written into the asset. It keeps its
        /// last value until the next OnMouseOver.
        /// </summary>
        [NonSerialized] private bool isAnyMustUseDice = false;

        public override string ButtonDescription { get => GetButtonDescription(); }

        public string GetButtonDescription()
        {
            if (isAnyMustUseDice)
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(mustUseActionNotUsedDescriptionID);
            }
            // Placeholder {0} in the localized text receives the draw amount including modifiers.
            return Smart.Format(GetLocalizedDescription(), playerDiceHolder.GetDrawDicesAmountWithModifiersForDescription());
        }

        public override void OnMouseOver()
        {
            if (ReferenceSingleton<RunModifiersManager>.Instance.MandatoryActionsDontNeedToBeUsedRunModifierActive == true)
            {
                isAnyMustUseDice = false;
            }
            else
            {
                // The || operators short-circuit, so later sources are queried only while the
                // earlier ones report nothing mandatory.
                isAnyMustUseDice = playerDiceHolder.IsAnyMustUseDice() == true || currentCompanions.IsAnyMustUseDice() == true || playerCurrentRunes.IsAnyMustUseAction() == true;
            }

            // Each hover fires exactly one sound and one event: the negative pair when something
            // must still be used, the positive pair otherwise.
            if (isAnyMustUseDice == true)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiTurnEndNegative);
                OnMouseOverEndTurnMustUse.Raise();
            }
            else
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiTurnEndPositive);
                OnMouseOverEndTurn.Raise();
            }
        }

        public override bool IsButtonClickable()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == true)
            {
                return false;
            }
            return true;
        }
    }
}
