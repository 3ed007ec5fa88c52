/*
 * Adds a callback to the Austra handler's shared dodge list that answers an enemy dodge at once.
 * When the dodging unit has CorruptedAnimalCorruptionStats, it is purified by ActionValue with no
 * source, feedback plays, and the dodge effect is removed from it entirely. Other dodging units
 * are ignored, and no turn is checked.
 */
using System;
using UnityEngine;
using Localization = UnityEngine.Localization;
namespace Astrea
{
    [CreateAssetMenu(fileName = "DrifterCatcherOmenData",
    menuName = "Data/Battle/Omens System/Omen Data/Austra/DrifterCatcherOmenData")]
    public class DrifterCatcherOmenData : OmenData
    {
        [Header("Convert Omen")]
        [SerializeField]
        protected AustraOmensHandler austraOmensHandler;

        [SerializeField]
        private DodgeEffect dodgeEffect;

        /// <summary>
        /// Kept so OmenRemoved can remove the same delegate instance from the shared list.
        /// </summary>
        private Action<GameObject> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = unitThatDodged =>
            {
                CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats = unitThatDodged.GetComponent<CorruptedAnimalCorruptionStats>();

                if(corruptedAnimalCorruptionStats != null)
                {
                    corruptedAnimalCorruptionStats.Purify(ActionValue, null);

                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    unitThatDodged.GetComponent<UnitEffects>().IsEffectActiveRemoveEffect(dodgeEffect);
                }

            };

            austraOmensHandler.OnDodgeOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            austraOmensHandler.OnDodgeOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            // The sentence is the logic description with its last character dropped, followed by
            // the localized text for the enemy losing the dodge effect.
            return Localization.SmartFormat.Smart.Format(GetOmenRawLocalizedDescription(),
                GetLocalizedOmenLogicDescription().RemoveLast(),
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThenEnemyLoseAllEffect(dodgeEffect));
        }
    }
}
