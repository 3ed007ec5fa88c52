/*
 * Changes how many dice the player draws by registering, in the handler's
 * DrawAdditionalDieOmenActions list, a delegate that returns a fixed amount. The NoStartOfBattle
 * methods let other omens reuse that registration with their own amount and their own storage
 * field, passed by ref. Initialize and OmenRemoved also run the start-of-battle base behaviour.
 * The description picks an add or subtract line by the sign of the amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Astrea.BattleActions;
using GalreNia.Events;
using Rewired.Utils.Libraries.TinyJson;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DrawAdditionalDieOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DrawAdditionalDieOmenData")]
    public class DrawAdditionalDieOmenData : OnStartOfBattleOmenData
    {
        [SerializeField]
        private PlayerDiceHolder playerDiceHolder;
        [Header("DrawAdditionalDie Omen")]
        [SerializeField]
        protected int additionalDieAmount = 1;
        private Func<int> drawAdditionalDieOmenAction;
        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);
            InitializeNoStartOfBattle(omenInstance, additionalDieAmount, ref drawAdditionalDieOmenAction);
        }

        /// <summary>
        /// The lambda captures externalAdditionalDieAmount as passed to this call, so later changes
        /// to the field do not alter a registered delegate. An amount of -1 makes the delegate
        /// return -1.
        /// </summary>
        public void InitializeNoStartOfBattle(OmenInstance omenInstance, int externalAdditionalDieAmount, ref Func<int> externalOmenAction)
        {
            externalOmenAction = () =>
            {
                return externalAdditionalDieAmount;
            };
            startBattleStartEndTurnOmensHandler.DrawAdditionalDieOmenActions.Add(externalOmenAction);
            // Called right after the delegate is added; its return value is not used here.
            playerDiceHolder.GetDrawDiceAmountWithOmensModifiers();
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            OmenRemovedNoStartOfBattle(ref drawAdditionalDieOmenAction);
        }

        public void OmenRemovedNoStartOfBattle(ref Func<int> externalOmenAction)
        {
            // Removal needs the exact delegate stored at registration, which is why the caller's
            // field is passed back in.
            startBattleStartEndTurnOmensHandler.DrawAdditionalDieOmenActions.Remove(externalOmenAction);
        }

        public override string OmenConvertedDescription()
        {
            string descriptionWithoutDrawDice = base.OmenConvertedDescription();
            // A gain of dice is listed before the rest of the description and a loss after it.
            // Zero takes the else branch and appears last.
            if (additionalDieAmount > 0)
            {
                return GetDrawAdditionalDieDescription(additionalDieAmount) + "\n" + descriptionWithoutDrawDice;
            }
            else
            {
                return descriptionWithoutDrawDice + "\n" + GetDrawAdditionalDieDescription(additionalDieAmount);
            }
        }

        public string GetDrawAdditionalDieDescription(int externalAdditionalDieAmount)
        {
            // Mathf.Abs lets one number fill both templates: -2 selects the subtract template with
            // 2, 2 selects the add template with 2, and 0 selects subtract with 0.
            return (externalAdditionalDieAmount > 0 ? 
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAddDie() : 
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSubtractDie()).Smart(Mathf.Abs(externalAdditionalDieAmount));
        }
    }
}
