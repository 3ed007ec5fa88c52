/*
 * Schedules a start-of-turn action that purifies one randomly picked active corrupted animal by
 * the effect amount, with an optional fire trail flying from the owner to the target.
 * ActivateEffect inserts the coroutine into the actions queue and then switches the game state to
 * that queue state. The coroutine does nothing if no corrupted animals are active or the owner is
 * defeated.
 */
using Astrea.BattleActions;
using GalreNia;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AutoTurretEffect", menuName = "Data/Battle/Effects/AutoTurret Effect")]
    public class AutoTurretEffect : Effect
    {
        /// <summary>
        /// The coroutine reads activeCorruptedAnimals only when it runs, not when the effect
        /// activates, so animals added or purged in between are taken into account.
        /// </summary>
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("VFX Animation")]
        [SerializeField] private float vfxDelay;
        [SerializeField] private AnimationCurve fireTrailAnimationCurve;

        [Header("Description")]
        [SerializeField] private BattleAction battleAction;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            var conditionActivation = localizationManager.GetLocalizedAtTheStartOfItsTurn(true);

            var effect = battleAction.GetActionDescription(amount);

            // No separator is added between the two parts, so any space must come from the
            // localized condition string.
            return conditionActivation + effect.LowercaseFirst() + AppendedDescription();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Inserted as the next start-of-turn action rather than appended at the end; the state
            // switch below makes the queue state process it.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.InsertAsNextStartOfTurnAction(AutoTurretCoroutine(effectAmount, effectOwner));

            // send game state to battle leo control so that it can check the current state and know what has to be done
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);

            // Returned unchanged, unlike BoostEffect, which returns one less per activation.
            return effectAmount;
        }

        private IEnumerator AutoTurretCoroutine(int effectAmount, GameObject effectOwner)
        {
            List<GameObject> units = currentCorruptedAnimals.activeCorruptedAnimals;

            // if the list is not empty, get a random unit and purify it
            if (units.Count > 0 && !effectOwner.GetComponent<CorruptionStats>().IsDefeated())
            {
                SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 3);

                PlayEffectActivationSFX();

                effectOwner.GetComponent<UnitEffects>().IsEffectActive(this);

                yield return new WaitForSeconds(0.4f);

                // choose a random corrupted animal
                var corruptionsStats = ListExtensions.PickRandom(units, true).GetComponent<CorruptionStats>();

                // With VFX off, the trail is skipped and purification follows right after the 0.4
                // s pause.
                if (IsVFXEnabled())
                {
                    // get the fire trail
                    var trailVFX = GetVFX(GetVFXOwnerPosition(effectOwner), 0);

                    // spawn the fire
                    var startPosition = trailVFX.transform.position;
                    // Both positions are captured once, so the trail heads to where the target
                    // stood at launch.
                    var targetPosition = GetVFXOwnerPosition(corruptionsStats.gameObject);

                    SpawnThirdVFX(GetVFXOwnerPosition(effectOwner), 3);

                    // Purification waits for the flight to finish; Vector3.Lerp clamps v to 0..1,
                    // so curve values outside that range are held at the endpoints.
                    yield return ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(CoroutineUtility.CurveRoutine(vfxDelay, fireTrailAnimationCurve, (t, v) =>
                    {
                        trailVFX.transform.position = Vector3.Lerp(startPosition, targetPosition, v);
                    }));

                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(trailVFX, 3f);

                    SpawnThirdVFX(GetVFXOwnerPosition(corruptionsStats.gameObject), 3);
                }

                corruptionsStats.Purify(effectAmount);

                yield return new WaitForSeconds(0.6f);
            }
        }
    }
}
