/*
 * Omen that turns corruption an enemy blocked into a further effect on that enemy. Initialize
 * installs a callback on the shared Hevelius handler and OmenRemoved clears it. The description is
 * built from the on-corrupt-enemy chant followed by a "for each" phrase that joins the logic's
 * description with the raw omen text.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DetonationCoilOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/DetonationCoilOmenData")]
    public class DetonationCoilOmenData : OnPlayerCorruptEnemyOmenData
    {
        [SerializeField] HeveliusOmensHandler heveliusOmensHandler;

        public override void Initialize(OmenInstance omenInstance)
        {
            // The handler holds a single callback, so this assignment replaces any callback set
            // there before; it receives the enemy and the amount of corruption it blocked.
            heveliusOmensHandler.OnEnemyCorruptionBlockedAction = (enemyTarget, corruptionBlockedAmount) =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                // The effect scales with the blocked amount: for example, 3 blocked with
                // ActionValue 2 activates the logic with 6 on that enemy.
                OmenLogic.ActivateOmen(null, corruptionBlockedAmount * ActionValue, enemyTarget);
            };
        }

        public override void OmenRemoved()
        {
            heveliusOmensHandler.OnEnemyCorruptionBlockedAction = null;
        }

        public override string OmenConvertedDescription()
        {
            string descriptions = OmenLogic.GetLocalizedOmenLogicDescription(BattleAction, ActionValue);

            return GetOnCorruptEnemyDescription()
                + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()
                + Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedForEach(), 
                 descriptions.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(),
                 GetOmenRawLocalizedDescription());
        }
    }
}
