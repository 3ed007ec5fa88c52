/*
 * Scraps a target companion. It locks player interaction, instantly defeats the companion through
 * its corruption stats, and then activates the stored battle action through the omen logic. The
 * activation waits for the battle handler's corruption-update frame delay plus one frame. Both
 * cast entry points follow this path: one scales an incoming amount, and the other derives a value
 * or passes none. The base cast condition needs only one active companion, and subclasses reuse
 * IsAnyCompanionAlive in their own checks.
 */
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenuAttribute(fileName = "CompanionScrappingAction", menuName = "Data/Battle/Battle Actions/Hevelius/CompanionScrapping Action")]
    public class CompanionScrappingAction : BattleAction
    {
        [Header("Sacrifice Companion Action")]
        [SerializeField] private CurrentCompanions currentCompanions;
        /// <summary>
        /// The action that is activated through the omen after the companion is scrapped.
        /// </summary>
        [SerializeField] protected BattleAction battleAction;
        [SerializeField] private OmenLogic omenLogic;
        /// <summary>
        /// When true, the remaining corruption headroom (max minus current) feeds the activated
        /// action's value.
        /// </summary>
        [SerializeField] private bool useCompanionCurrentCorruptionAsAmount = false;
        [SerializeField] private bool energizedScrapping = false;
        /// <summary>
        /// When true, the target is flagged so that its next repair restores its previous effects.
        /// </summary>
        [SerializeField] private bool restorePreviousEffects = false;

        public BattleAction BattleAction => battleAction;
        public bool EnergizedScrapping => energizedScrapping;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return IsAnyCompanionAlive();
        }

        protected bool IsAnyCompanionAlive()
        {
            return currentCompanions.ActiveCompanions.Count > 0;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // Interaction is locked before the companion is defeated, and the lock stays in place
            // through the delayed activation below.
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState, false, false);

            if (restorePreviousEffects)
            {
                target.GetComponent<CompanionEffects>().SetNextTimeRepairedRestorePreviousEffects(true);
            }

            CompanionCorruptionStats stats = target.GetComponent<CompanionCorruptionStats>();
            if (useCompanionCurrentCorruptionAsAmount)
            {
                // Both stats are truncated to int before subtracting, and the whole difference
                // multiplies the amount. For example, amount 2 with max 10 and current 7 gives 2 *
                // 3 = 6.
                amount *= (int)stats.MaxCorruption - (int)stats.CurrentCorruption;
            }

            // Corruption is read above, before this call, so the derived value comes from the
            // stats as they were before scrapping.
            stats.InstantlyDefeatCompanionScrapping(this);

            // The amount computed above is captured by the delegate and used one frame after the
            // corruption-update delay has passed.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, delegate
            {
                omenLogic.ActivateOmen(battleAction, amount, target, source, CorruptionPurifyModifierEnum.NONE, false);
                CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            });
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState, false, false);

            CompanionCorruptionStats stats = target.GetComponent<CompanionCorruptionStats>();

            // Without the corruption option, the action receives EffectsValues.NO_VALUE instead of
            // an amount.
            int actionValue = EffectsValues.NO_VALUE;
            if (useCompanionCurrentCorruptionAsAmount)
            {
                actionValue = (int)stats.MaxCorruption - (int)stats.CurrentCorruption;
            }

            stats.InstantlyDefeatCompanionScrapping(this);

            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, delegate
            {
                omenLogic.ActivateOmen(battleAction, actionValue, target, source, CorruptionPurifyModifierEnum.NONE, false);
                CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            });
        }

        public void SpawnScrappingVFX(GameObject target)
        {
            // The sound plays only when VFX are enabled, but the effect is spawned either way.
            if (IsVFXEnabled())
            {
                PlaySFX();
            }
            SpawnVFX(GetVFXOwnerPosition(target), 4f);
        }
    }
}
