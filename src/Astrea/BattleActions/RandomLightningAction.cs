/*
 * Lands a number of lightning hits on a list of units, each on a random unit, and corrupts or
 * purifies that unit depending on the corrupt flag. The public Cast methods arm a safe critical
 * omen, enqueue the DefaultCast coroutine on the game's action queue and switch to the queue
 * state. The DelayToStart variants first run a callback and wait a set time. Inside the loop,
 * electrostatic-field units draw hits, meteor-rain options trigger player effects, and flags
 * decide whether VFX, SFX and the per-hit delay come before or after each hit. The loop can end
 * early; the omen is then deactivated before the final callback.
 */
using GalreNia;
using GalreNia.Variables;
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    public class RandomLightningAction : LightningAction
    {
        [Header("Action Specifics")]
        [SerializeField] private bool corrupt;

        [SerializeField, ShowIf("corrupt")]
        private CorruptAction corruptAction;

        [SerializeField, HideIf("corrupt")]
        private PurifyAction purifyAction;

        /// <summary>
        /// Turns on the meteor extras: the meteor shield wait, the sky piercer and charging
        /// antennas player effects, and the second VFX for sources that are not the player side.
        /// </summary>
        [SerializeField]
        private bool meteorRain;

        [SerializeField, ShowIf("meteorRain")]
        private PlayerDiceHolder playerDiceHolder;

        [SerializeField, ShowIf("meteorRain")]
        private GameObjectReference playerGameObjectReference;

        /// <summary>
        /// When set, units with an electrostatic field do not attract hits.
        /// </summary>
        [SerializeField]
        private bool ignoreElectrostaticField;

        [Header("Units")]
        [SerializeField, HideIf("corrupt")]
        protected CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("VFX")]
        [SerializeField] private bool spawnVFXAndDelayBetweenPurifyCorruptEarly;

        [Header("SFX")]
        [SerializeField] private bool playSFXEvenWithoutVFXEnabled;
        [SerializeField] private bool enableDelayToSFX;
        [SerializeField, ShowIf("enableDelayToSFX")] private float delayToSFX;

        public bool Corrupt { get => corrupt; }

        /// <summary>
        /// Uses the inherited CorruptPurifyAmountWithModifier as the per-hit amount;
        /// CastVariableAndTimesAmount is the same but takes the amount from the caller.
        /// </summary>
        public void CastVariableTimes(int timesAmount, List<GameObject> units, GameObject source, Action afterLightningAction = null, Action rightAfterLastLightningAction = null)
        {
            ActivateSafeCriticalOmen(source);

            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction
                (DefaultCast(timesAmount, CorruptPurifyAmountWithModifier, units, source, afterLightningAction, rightAfterLastLightningAction));

            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }
        
        /// <summary>
        /// The callback and the delay sit inside the enqueued coroutine, so neither runs until that
        /// coroutine first advances.
        /// </summary>
        public void CastVariableTimesWithDelayToStart(int timesAmount, List<GameObject> units, GameObject source, float delayToStartCorruptedLightningAction, 
            Action afterLightningAction = null, Action rightAfterLastLightningAction = null, Action beforeDelayAction = null)
        {
            ActivateSafeCriticalOmen(source);

            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction
                (DefaultCastWithDelayToStart(timesAmount, CorruptPurifyAmountWithModifier, units, source, delayToStartCorruptedLightningAction, 
                afterLightningAction, rightAfterLastLightningAction, beforeDelayAction));

            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        public void CastVariableAndTimesAmount(int timesAmount, int purifyCorruptAmount, List<GameObject> units, GameObject source, Action afterLightningAction = null, Action rightAfterLastLightningAction = null)
        {
            ActivateSafeCriticalOmen(source);

            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction
                (DefaultCast(timesAmount, purifyCorruptAmount, units, source, afterLightningAction, rightAfterLastLightningAction));

            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }
        
        public void CastVariableAndTimesAmountWithActionAndDelayToStart(int timesAmount, int purifyCorruptAmount, List<GameObject> units, GameObject source, 
            float delayToStartCorruptedLightningAction, Action afterLightningAction = null, Action rightAfterLastLightningAction = null, Action beforeDelayAction = null)
        {
            ActivateSafeCriticalOmen(source);

            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction
                (DefaultCastWithDelayToStart(timesAmount, purifyCorruptAmount, units, source, delayToStartCorruptedLightningAction, 
                afterLightningAction, rightAfterLastLightningAction, beforeDelayAction));

            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        protected IEnumerator DefaultCast(int timesAmount, int purifyCorruptAmount, List<GameObject> units, GameObject source, 
            Action afterLightningAction = null, Action rightAfterLastLightningAction = null)
        {
            // For meteor rain from the player or companions with austra set, waits 1.5 seconds if
            // the omens handler's meteor shield check returns true.
            if (austra && meteorRain && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source) && austraOmensHandler.PlayerHaveActivateMeteorShieldOmenAndActivateIt())
                yield return new WaitForSeconds(1.5f);

            yield return new WaitForEndOfFrame();
            
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            // The electrostatic-field scan runs once before the loop, and only for player-side
            // sources.
            bool isAnyTargetWithElectrostaticField = false;
            GameObject unitWithElectrostaticField = null;
            if (!ignoreElectrostaticField && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
            {
                unitWithElectrostaticField = CheckTargetWithElectrostaticField(units, source);
                if(unitWithElectrostaticField)
                    isAnyTargetWithElectrostaticField = true;
            }

            for (int i = 0; i < timesAmount; i++)
            {
                // A fresh random unit is picked each hit; the branches below may replace it with
                // an electrostatic-field unit.
                GameObject target = units.PickRandom(true);

                if (corrupt)
                {
                    // In corrupt mode the field unit found before the loop takes each hit while it
                    // still exists, without rescanning.
                    if (isAnyTargetWithElectrostaticField && unitWithElectrostaticField)
                        target = unitWithElectrostaticField;

                    if (meteorRain && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
                        playerGameObjectReference.value.GetComponent<PlayerEffects>().IsPlayerSkyPiercerActivateIt();

                    if (spawnVFXAndDelayBetweenPurifyCorruptEarly && IsVFXEnabled())
                    {
                        if (meteorRain)
                        {
                            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
                                SpawnVFX(GetVFXOwnerPosition(target), 3);
                            else
                                SpawnSecondVFX(GetVFXOwnerPosition(target), 3);
                        }
                        else
                            SpawnVFX(GetVFXOwnerPosition(target), 3);

                        if (enableDelayToSFX)
                            ReferenceSingleton<CoroutineHandler>.Instance.Invoke(delayToSFX, () => { PlaySFX(); });
                        else
                            PlaySFX();

                        // On the final hit this callback fires before the delay and before that
                        // hit's corrupt lands.
                        if (i == timesAmount - 1)
                            rightAfterLastLightningAction?.Invoke();

                        yield return new WaitForSeconds(DelayBetweenCorruptPurify);
                    }
                    else if (playSFXEvenWithoutVFXEnabled)
                        PlaySFX();

                    corruptAction.CastTargetAmountXTime(target, purifyCorruptAmount, source);

                    if (meteorRain && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
                        playerGameObjectReference.value.GetComponent<PlayerEffects>().IsPlayerChargingAntennasActivateIt(target);
                }
                else
                {
                    // In purify mode the first hit reuses the unit found before the loop; later
                    // hits rescan, and once none has the field, the flag clears and hits stay
                    // random.
                    if (isAnyTargetWithElectrostaticField)
                    {
                        if (i > 0)
                        {
                            unitWithElectrostaticField = CheckTargetWithElectrostaticField(units, source);
                            if (unitWithElectrostaticField)
                                target = unitWithElectrostaticField;
                            else
                                isAnyTargetWithElectrostaticField = false;
                        }
                        else
                            target = unitWithElectrostaticField;
                    }

                    purifyAction.CastTargetAmountXTime(target, purifyCorruptAmount, source);
                }

                // The early flag only delays effects here when VFX are off or when purifying,
                // because the VFX-on corrupt branch above already waited. In that case the SFX
                // and VFX follow the purify.
                if (spawnVFXAndDelayBetweenPurifyCorruptEarly)
                {
                    if (!IsVFXEnabled() || !corrupt)
                    {
                        PlaySFX();
                        SpawnVFX(GetVFXOwnerPosition(target), 3);

                        if (i == timesAmount - 1)
                            rightAfterLastLightningAction?.Invoke();

                        yield return new WaitForSeconds(DelayBetweenCorruptPurify);
                    }
                }
                else
                {
                    // Default timing: the effect and sound follow the purify or corrupt, then the
                    // per-hit delay. SpawnVFX is called whatever IsVFXEnabled returns, but the
                    // sound plays only when VFX is on or the SFX flag is set.
                    SpawnVFX(GetVFXOwnerPosition(target), 3);

                    if(IsVFXEnabled() || playSFXEvenWithoutVFXEnabled)
                        PlaySFX();

                    if (i == timesAmount - 1)
                        rightAfterLastLightningAction?.Invoke();

                    yield return new WaitForSeconds(DelayBetweenCorruptPurify);
                }


                // Purifying stops once the battle's corrupted-animal list is empty; e.g. with 5
                // hits, an empty list after hit 2 ends the loop there.
                if (!corrupt && currentCorruptedAnimals.activeCorruptedAnimals.Count == 0)
                    break;

                // Defeated targets are removed from the caller's own list, so later picks skip
                // them and the caller sees the shorter list; an empty list ends the loop.
                if (IsTargetDefeated(target))
                {
                    units.Remove(target);
                    if (units.Count == 0)
                        break;
                }
            }

            // Runs however the loop ended, whether by count, no corrupted animals left or no units
            // left, before afterLightningAction.
            DeactivateSafeCriticalOmen();

            afterLightningAction?.Invoke();
        }

        protected IEnumerator DefaultCastWithDelayToStart(int timesAmount, int purifyCorruptAmount, List<GameObject> units, GameObject source, 
            float delayToStartCorruptedLightningAction, Action afterLightningAction = null, Action rightAfterLastLightningAction = null, Action beforeDelayAction = null)
        {
            // Invoked when the coroutine starts, before the wait.
            beforeDelayAction?.Invoke();
            
            yield return new WaitForSeconds(delayToStartCorruptedLightningAction);
            
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run
                    (DefaultCast(timesAmount, purifyCorruptAmount, units, source, afterLightningAction, rightAfterLastLightningAction));   
        }
        
        /// <summary>
        /// Each unit in the list must carry a CorruptionStats component.
        /// </summary>
        private bool IsTargetDefeated(GameObject target)
        {
            return target.GetComponent<CorruptionStats>().IsDefeated();
        }

        /// <summary>
        /// Returns the first unit in list order whose UnitEffects reports an electrostatic field,
        /// or null when none does.
        /// </summary>
        private GameObject CheckTargetWithElectrostaticField(List<GameObject> units, GameObject source)
        {
            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].GetComponent<UnitEffects>().IsElectrostaticField())
                {
                    return units[i];
                }
            }

            return null;
        }
    }
}
