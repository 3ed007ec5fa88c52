/*
 * Extends the shared dice activation for a companion unit. Before the dice spawn, a basic or boost
 * die whose first face holds a ChaoticAction takes the faces of a randomly picked die. Action
 * value modifiers are then refreshed and the base spawn runs. Playing the activation animation
 * raises a flag, plays sound and a VFX, and starts two coroutines in parallel. The second
 * coroutine clears the flag shortly after the inherited attack animation time. GetSeaRequiemAmount
 * counts enabled, spawned dice that carry a given action.
 */
using System.Collections;
using System.Collections.Generic;
using GalreNia;
using UnityEngine;


namespace Astrea
{
    using BattleActions;

    public class CompanionAbility : UnitsDiceActivation
    {
        [Header("VFX")]
        [SerializeField]
        private GameObject sentinelUsingDiceVFX;
        /// <summary>
        /// Stays true from PlayActivationAnimation until attackAnimationDuration + 0.1 seconds
        /// later. Outside code can only read it, through the property below.
        /// </summary>
        private bool playActivationAnimationEnqueued;
        private CompanionInitializer companionInitializer;
        public bool PlayActivationAnimationEnqueued => playActivationAnimationEnqueued;

        private void Awake()
        {
            // Cached once in Awake. PlayActivationAnimation reads its SFX data, so the component
            // must sit on the same GameObject.
            companionInitializer = GetComponent<CompanionInitializer>();
        }
        public void RestoreDiceToDefaultState()
        {
            // The boost die is reset only inside this branch. If the basic die was never spawned,
            // neither die is touched, even when a boost die exists.
            if (BasicDiceSpawned)
            {
                ResetDice(ref basicDice, basicDiceInstance);
                if (boosted && BoostDiceSpawned)
                {
                    ResetDice(ref boostDice, boostDiceInstance);
                }
            }
        }
        public override void Spawn3DDice(System.Action afterRollingAction)
        {
            // Only face 0 is checked, so the die needs at least one face. A ChaoticAction on any
            // other face leaves the die unchanged.
            DiceFace firstDiceFaceBasicDice = basicDice.GetDiceFaces()[0];
            if (firstDiceFaceBasicDice.BattleAction is ChaoticAction)
            {
                // The face's ActionValue picks the random die. Its faces are copied onto
                // basicDice, so the same die object keeps its identity but rolls the new faces.
                var chaoticDice = (firstDiceFaceBasicDice.BattleAction as ChaoticAction).GetRandomDice(firstDiceFaceBasicDice.ActionValue).InstantiateScriptableObjectTryingToCopyDiceFacesModded();
                basicDice.SetDiceFaces(chaoticDice.GetDiceFaces());
            }
            if (boosted)
            {
                DiceFace firstDiceFaceEmpowerDice = boostDice.GetDiceFaces()[0];
                if (firstDiceFaceEmpowerDice.BattleAction is ChaoticAction)
                {
                    var chaoticDice = (firstDiceFaceEmpowerDice.BattleAction as ChaoticAction).GetRandomDice(firstDiceFaceEmpowerDice.ActionValue).InstantiateScriptableObjectTryingToCopyDiceFacesModded();
                    boostDice.SetDiceFaces(chaoticDice.GetDiceFaces());
                }
            }

            // This runs after any face swap so modifiers apply to the replacement faces. It also
            // runs before the base spawn rolls them.
            UpdateActionValueModifier();
            base.Spawn3DDice(afterRollingAction);
        }
        public void PlayActivationAnimation()
        {
            playActivationAnimationEnqueued = true;

            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(companionInitializer.CompanionSFXData.UsingDice);
            ReferenceSingleton<VFXHandler>.Instance.SpawnVFX(sentinelUsingDiceVFX, transform.position, 5f);
            StartCoroutine(ActivationAnimation());
            StartCoroutine(CompanionActivationAnimation());
        }
        IEnumerator CompanionActivationAnimation()
        {
            // The extra 0.1 s keeps the flag set until just after the attack animation should have
            // finished.
            yield return new WaitForSeconds(attackAnimationDuration + 0.1f);
            playActivationAnimationEnqueued = false;
        }

        /// <summary>
        /// Example: basic die enabled with the action, boosted, boost die enabled with the action
        /// gives 2. If not boosted, the result is at most 1. If the basic die is not spawned, it is
        /// 0.
        /// </summary>
        public int GetSeaRequiemAmount(BattleAction seaRequiemAction)
        {
            int seaRequiemAmount = 0;
            if (BasicDiceSpawned)
            {
                if (basicDiceInstance.ActionEnabled && basicDice.DiceHasAction(seaRequiemAction))
                {
                    seaRequiemAmount++;
                }
                if (boosted && BoostDiceSpawned)
                {
                    if (boostDiceInstance.ActionEnabled && boostDice.DiceHasAction(seaRequiemAction))
                    {
                        seaRequiemAmount++;
                    }
                }
            }
            return seaRequiemAmount;
        }
    }
}
