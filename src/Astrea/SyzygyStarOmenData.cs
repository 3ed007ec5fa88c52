/*
 * Omen that extends the increase-purify-received omen with a callback for purified enemies: it
 * activates the omen on that enemy and then plays feedback. The callback is set on the purify
 * handler before the base setup and cleared before the base teardown.
 */
using GalreNia.Variables;
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SyzygyStarOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/SyzygyStar Omen Data")]
    public class SyzygyStarOmenData : IncreasePurifyReceivedByEnemiesOmenData
    {

        public override void Initialize(OmenInstance omenInstance)
        {
            Action<GameObject> omenAction = (enemy) =>
            {
                ActivateOmen(enemy);
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
            // A single-slot callback, so this replaces any previous one; a local is enough because
            // removal just sets it to null.
            purifyOmensHandler.OnEnemyPurifiedSyzygyStarDealCorruptionOmenAction = omenAction;


            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            purifyOmensHandler.OnEnemyPurifiedSyzygyStarDealCorruptionOmenAction = null;

            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            // ActionValue fills the raw description, which follows the base purify-increase text
            // on a new line.
            return GetIncreasePurifyReceivedByEnemiesLocalizedString() + "\n" + Smart.Format(
                GetOmenRawLocalizedDescription(), ActionValue);
        }
    }
}
