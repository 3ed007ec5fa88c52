/*
 * Codex of Burdens pairs a rune hook with an extra-die draw. Initialize gives PlayerCurrentRunes a
 * callback that marks the omen used, plays its feedback and disables all runes. It then uses the
 * referenced DrawAdditionalDieOmenData asset to register a draw-die delegate without that asset's
 * start-of-battle part. Finally it adds the instance to the start-of-turn restart list.
 * OmenRemoved reverses each registration and drops the stored instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Astrea.BattleActions;
using GalreNia.Events;
using Rewired.Utils.Libraries.TinyJson;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CodexOfBurdensOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/CodexOfBurdensOmenData")]
    public class CodexOfBurdensOmenData : OmenData
    {
        [SerializeField]
        private DrawAdditionalDieOmenData drawAdditionalDieOmenData;
        [SerializeField]
        private PlayerCurrentRunes playerCurrentRunes;
        [SerializeField]
        private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        [SerializeField]
        private OmenDescriptionIDReferences omenDescriptionIDReferences;
        [Header("CodexOfBurdensOmenData Omen")]
        [SerializeField]
        private int additionalDieAmount = 1;
        [NonSerialized]
        private OmenInstance omenInstance;
        /// <summary>
        /// Holds the delegate created by InitializeNoStartOfBattle, so OmenRemoved can remove that
        /// same reference.
        /// </summary>
        [NonSerialized]
        private Func<int> drawAdditionalDieOmenAction;
        public override void Initialize(OmenInstance omenInstance)
        {
            playerCurrentRunes.SetCodexOfBurdenOmenAction(true, () => {
                ToggleAlreadyUsed(true);
                omenInstance.EnqueueOmenFeedbackAndPlay();
                playerCurrentRunes.DisableAllRunes();
                });
            // The ref argument receives the new delegate. The amount passed is this asset's own
            // additionalDieAmount, not the helper asset's.
            drawAdditionalDieOmenData.InitializeNoStartOfBattle(omenInstance, additionalDieAmount, ref drawAdditionalDieOmenAction);
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Add(omenInstance);
            this.omenInstance = omenInstance;
        }

        public override void OmenRemoved()
        {
            playerCurrentRunes.SetCodexOfBurdenOmenAction(false, null);
            drawAdditionalDieOmenData.OmenRemovedNoStartOfBattle(ref drawAdditionalDieOmenAction);
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Remove(omenInstance);
            omenInstance = null;
        }

        public override string OmenConvertedDescription()
        {
            string specificOmenDescription = base.OmenConvertedDescription();
            // The die line always comes first here, whatever the sign of additionalDieAmount.
            return drawAdditionalDieOmenData.GetDrawAdditionalDieDescription(additionalDieAmount) + "\n" + specificOmenDescription;
        }
    }
}
