/*
 * Purifies a corrupted unit by a percentage of its current corruption, or by the infinity purify
 * value when its corruption is infinite. With VFX enabled, CastTarget queues a coroutine that
 * plays the sound, waits sfxDelay, spawns the effect, waits anchorJudgementVFXDelay and then
 * purifies. Without VFX it purifies at once. Both paths end in PurifyCorruptedAnimal, which also
 * runs the auto-cancel check.
 */
namespace Astrea.BattleActions
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [CreateAssetMenu(fileName = "AnchorJudgementAction", menuName = "Data/Battle/Battle Actions/Cellarius/AnchorJudgement Action")]
    /// <summary>
    /// Used by Cellarius
    /// Purify corruption amount or by percent
    /// </summary>
    public class AnchorJudgementAction : BattleAction
    {
        [Header("Anchor Judgement")]
        [SerializeField] private PurifyAction purifyAction;
        /// <summary>
        /// A whole-number percent of the target's current corruption, so 25 purifies a quarter of
        /// it.
        /// </summary>
        [SerializeField] private int corruptionPercentToPurify;
        [SerializeField] private float anchorJudgementVFXDelay;
        [SerializeField] private float sfxDelay;

        public PurifyAction PurifyAction { get => this.purifyAction; }
        public int CorruptionPercentToPurify { get => this.corruptionPercentToPurify; }

        public override void CastTarget(
            GameObject corruptedAnimal,
            GameObject source
        )
        {
            if (this.IsVFXEnabled())
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(
                    this.AnchorJudgementVFX(corruptedAnimal, source));

                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();

                return;
            }

            PurifyCorruptedAnimal(corruptedAnimal, source);
        }

        private IEnumerator AnchorJudgementVFX(GameObject corruptedAnimal, GameObject source)
        {
            this.PlaySFX();

            yield return new WaitForSeconds(this.sfxDelay);

            this.SpawnVFX(this.GetVFXOwnerPosition(corruptedAnimal), 5);

            yield return new WaitForSeconds(this.anchorJudgementVFXDelay);

            PurifyCorruptedAnimal(corruptedAnimal, source);
        }

        private void PurifyCorruptedAnimal(GameObject corruptedAnimal, GameObject source)
        {
            CorruptedAnimalCorruptionStats corruptedAnimalCorruption =
                corruptedAnimal.GetComponent<CorruptedAnimalCorruptionStats>();

            // Infinite corruption skips the percent math and the purify action. It calls the
            // component's Purify directly with the infinity value and a dedicated modifier, then
            // decreases the player's minimize effect if that effect is active.
            if (corruptedAnimalCorruption.InfinityCorruption)
            {
                corruptedAnimalCorruption.Purify(
                    EffectsValues.INFINITY_PURIFY,
                    source,
                    CorruptionPurifyModifierEnum.ANCHORJUDGEMENTINFINITY,
                    false);

                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.
                    GetComponent<PlayerEffects>().IsMinimizeEffectActiveAndDecreaseEffect();
            }
            else
            {
                // The product is divided by 100f, so fractions survive until the cast below. For
                // example, 37 corruption at 25 percent gives 9.25, which the int cast truncates to
                // 9. Zero corruption or a zero percent purifies 0.
                float purifyAmount = corruptedAnimalCorruption.CurrentCorruption * this.corruptionPercentToPurify / 100f;

                this.purifyAction.CastTargetAmount(
                    corruptedAnimal,
                    (int)purifyAmount,
                    source
                );
            }

            this.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
    }
}
