/*
 * Adds a callback to the Sothis handler's
 * OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions list. Each time the handler
 * invokes it, the callback queues feedback and activates this omen's effect. The delegate is
 * stored so that OmenRemoved removes the exact entry it added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPlayerCorruptAfflictionEnemyOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/OnPlayerCorruptAfflictionEnemy Omen Data")]
    public class OnPlayerCorruptAfflictionEnemyOmenData : OmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("On Player Corrupt Affliction Enemy Omen Data")]
        [SerializeField] protected SothisOmensHandler sothisOmensHandler;
        //-------------------------------------------------------------------------------
        private const string corruptAfflictionEnemyChantID = "CorruptAfflictionEnemyChant";
        /// <summary>
        /// Rebuilt on each Initialize; the field always holds the latest one, which is the one
        /// removal targets.
        /// </summary>
        private Action<int> omenAction;

        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (int corruptAfflictionAmount) =>
            {
                // Feedback is queued before the effect runs, and this happens on every invocation.
                omenInstance.EnqueueOmenFeedbackAndPlay();
                ActivateOmen(null);
            };
            sothisOmensHandler.OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions.Add(omenAction);
        }


        public override void OmenRemoved()
        {
            // Matches the stored delegate object, so only this omen's entry leaves the list.
            sothisOmensHandler.OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            // Joins the CorruptAfflictionEnemyChant string, a localized space and the base
            // description.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(corruptAfflictionEnemyChantID) + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + base.OmenConvertedDescription();
        }
        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
