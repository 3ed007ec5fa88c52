/*
 * Enemy action that turns a dice-count purify counter into a burst of random lightning. CastAmount
 * treats purifyCorruptAction as a RandomAllTargetsLightningAction and passes it
 * PurifyCounter(false) together with the cast amount. With VFX enabled it also hands over
 * callbacks that start and stop a pooled looping VFX and its sound, plus
 * delayToStartCorruptedLightningAction as the start delay.
 */
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MadnessSurgeAction", menuName = "Data/Battle/Battle Actions/Enemy/MadnessSurge Action")]
    public class MadnessSurgeAction : PurifyCorruptDiceAmountBasedAction
    {
        [Header("Madness Surge")]
        [SerializeField] float delayToStartCorruptedLightningAction;

        [Header("Description")]
        [SerializeField] BattleAction corruptAction;

        public BattleAction CorruptAction => corruptAction;

        /// <summary>
        /// Always castable, overriding the base rule that the computed purify must exceed 0.
        /// </summary>
        public override bool CheckConditionToBeCasted(int actionValue)
        {
            return true;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // Precondition: purifyCorruptAction must be a RandomAllTargetsLightningAction, since
            // both branches call it through this reference.
            RandomAllTargetsLightningAction lightningAction = purifyCorruptAction as RandomAllTargetsLightningAction;
            if (IsVFXEnabled())
            {
                GameObject vfx = GetVFX();
                ParticleEmissionController particleEmissionController = vfx.GetComponent<ParticleEmissionController>();
                // Emission starts off and is only enabled by the TurnOnVfx callback, which also
                // rewinds the particles and starts the loop sound.
                particleEmissionController.SetActive(false);

                void TurnOnVfx()
                {
                    particleEmissionController.SetActive(true);
                    particleEmissionController.RewindParticles();
                    PlayLoopableSFX();
                }

                void TurnOffVfx()
                {
                    particleEmissionController.SetActive(false);
                    // Returns the VFX to the pool and stops the loop sound started in TurnOnVfx.
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 2f);
                    StopLoopableSFX();
                }

                lightningAction.CastVariableAndTimesAmountWithActionAndDelayToStart(PurifyCounter(false), amount, source, delayToStartCorruptedLightningAction, TurnOffVfx, null, TurnOnVfx);
            }
            else
            {
                lightningAction.CastVariableAndTimesAmount(PurifyCounter(false), amount, source);
            }
        }
    }
}
