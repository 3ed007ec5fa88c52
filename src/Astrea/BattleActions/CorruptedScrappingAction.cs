/*
 * Scraps the minion with the lowest corruption that is not the corruption source. It defeats that
 * minion at once and activates an omen with the configured battle action, at an amount equal to
 * the minion's corruption times the cast amount. When VFX is enabled, the omen waits behind the
 * sound and VFX.
 */
using UnityEngine;
using UnityEngine.Events;
using GalreNia;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CorruptedScrappingAction", menuName = "Data/Battle/Battle Actions/Enemy/CorruptedScrapping Action")]
    public class CorruptedScrappingAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField]
        CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField]
        BattleAction battleAction;

        [SerializeField]
        OmenLogic omenLogic;

        [SerializeField]
        float startVfxDelay;
        [SerializeField]
        float activateEffectVfxDelay;

        public BattleAction BattleAction => battleAction;

        /// <summary>
        /// Example: a minion at corruption 6 cast with amount 3 gives 18. When no eligible minion
        /// exists, nothing happens.
        /// </summary>
        public override void CastAmount(int amount, GameObject source) {
            GameObject minionToScrap = currentCorruptedAnimals.GetEnemyWithLowestCorruptionNotCorruptionSource();
            if (minionToScrap == null) {
                return;
            }

            CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats = minionToScrap.GetComponent<CorruptedAnimalCorruptionStats>();
            // Computed before the minion is defeated, so the amount uses its corruption at the
            // moment of the cast; the (int) cast applies to the corruption alone, before
            // multiplying.
            int actionAmount = (int)corruptedAnimalCorruptionStats.CurrentCorruption * amount;

            // VFX path: the SFX and VFX play at the minion's position after startVfxDelay, then
            // the omen fires activateEffectVfxDelay later. The return stops the immediate
            // activation below from also running.
            if (IsVFXEnabled()) {
                minionToScrap.GetComponent<CorruptedAnimalCorruptionStats>().InstantlyDefeatEnemy(false);

                ReferenceSingleton<CoroutineHandler>.Instance.Invoke(startVfxDelay, () => {
                    PlaySFX();
                    SpawnVFX(GetVFXOwnerPosition(minionToScrap), 5);

                    ReferenceSingleton<CoroutineHandler>.Instance.Invoke(activateEffectVfxDelay, () => {
                        omenLogic.ActivateOmen(battleAction, actionAmount, null, source);
                    });
                });
                return;
            }else {
                // Without VFX, the minion is defeated and the omen fires within the same call.
                minionToScrap.GetComponent<CorruptedAnimalCorruptionStats>().InstantlyDefeatEnemy(false);
            }

            omenLogic.ActivateOmen(battleAction, actionAmount, null, source);
        }

    }
}
