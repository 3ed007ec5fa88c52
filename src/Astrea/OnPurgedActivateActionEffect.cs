/*
 * Fires when its owner is defeated. Activation queues a routine on the companion-and-enemy-defeat
 * queue, which runs only if at least one corrupted animal is still active. That routine flashes
 * the icon, plays VFX, waits, and activates the main battle action for the stack amount, then
 * optionally a second action for a fixed amount. Second VFX are spawned on each action's targets
 * just before that action runs. Blighted-soul mode adds an extra description line and, from battle
 * turn 2, hides the owner's corruption display at Initialize. OptionalActivateEffect gives callers
 * a separate owner-positioned VFX and SFX.
 */
using Astrea.BattleActions;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "OnPurgedActivateActionEffect", menuName = "Data/Battle/Effects/Enemy/OnPurgedActivateAction Effect")]
    public class OnPurgedActivateActionEffect : Effect
    {
        /// <summary>
        /// Pause before the action when VFX is disabled, in seconds.
        /// </summary>
        private const float beforeActivatingActionDelay = 0.2f;
        [Header("Action")]
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField]
        private BattleAction battleAction;
        public BattleAction BattleAction => battleAction;
        [SerializeField]
        private bool enableSecondBattleAction;
        [SerializeField]
        [ShowIf(nameof(enableSecondBattleAction))]
        private BattleAction secondBattleAction;
        [SerializeField]
        [ShowIf(nameof(enableSecondBattleAction))]
        private int secondBattleActionAmount;
        [Header("VFX")]
        [SerializeField]
        [ShowIf("enableVFX")]
        private float vfxDelay = 0f;
        [SerializeField]
        [ShowIf("enableVFX")]
        private float beforeVFXDelay = 0f;
        [Header("Blighted Soul")]
        [SerializeField]
        private bool blightedSoul;
        public bool BlightedSoul => blightedSoul;
        [SerializeField]
        [ShowIf("blightedSoul")]
        private PlayerRunData playerRunData;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // NO_VALUE is turned into -1 before it is passed to the action's description.
            if (amount == EffectsValues.NO_VALUE)
            {
                amount = -1;
            }
            if (enableSecondBattleAction)
            {
                // The first action's text goes into the "when enemy defeated" template,
                // lower-cased at the start and with its last character trimmed, so it can be
                // embedded in the larger sentence.
                string firstAction = Smart.Format(localizationManager.GetLocalizedWhenEnemyDefeatedBase(), battleAction.GetActionDescription(amount).LowercaseFirst().RemoveLast());
                DefaultEffectAction defaultEffectAction = secondBattleAction as DefaultEffectAction;
                // Placeholders: {0} is the first action sentence, {1} is secondBattleActionAmount
                // and {2} is the second action's effect name, read through DefaultEffectAction.
                return Smart.Format(GetLocalizedDescription(), firstAction, secondBattleActionAmount, defaultEffectAction.Effect.GetEffectName())
                    + AppendedDescription();
            }
            return Smart.Format(localizationManager.GetLocalizedWhenEnemyDefeatedBase(), battleAction.GetActionDescription(amount).LowercaseFirst()) + AppendedDescription();
        }

        protected override string AppendedDescription()
        {
            string appendedDescription = "";
            if (blightedSoul)
            {
                // Blighted soul adds a line that runs the asset's own description through the
                // "can't see meter" template.
                appendedDescription = "\n" + localizationManager.GetLocalizedAfterFirstCantSeeMeterBase(GetLocalizedDescription());
            }
            return base.AppendedDescription() + appendedDescription;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // Uses the defeat-specific queue so the action runs as part of defeat handling.
            gameStateManager.ActionsQueueState.EnqueueCompanionAndEnemyDefeatAction(ActivateEffectCoroutine(effectAmount, effectOwner));
            gameStateManager.SetActionsQueueState();
            return effectAmount;
        }

        private IEnumerator ActivateEffectCoroutine(int effectAmount, GameObject effectOwner)
        {
            // With no corrupted animals left active, the routine does nothing, so the defeat
            // action is skipped, for example after the last enemy falls.
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count >= 1)
            {
                yield return new WaitForSeconds(IsVFXEnabled() ? beforeVFXDelay : 0f);
                effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 6f);
                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }
                // Waits vfxDelay with VFX on, otherwise the fixed 0.2 seconds.
                yield return new WaitForSeconds(IsVFXEnabled() ? vfxDelay : beforeActivatingActionDelay);
                if (IsSecondVFXEnabled())
                {
                    // Targets are read before the action runs so each one gets its secondary VFX
                    // first.
                    List<GameObject> targets = battleAction.enemyActionLogic.GetActionTargets();
                    for (int i = 0; i < targets.Count; i++)
                    {
                        SpawnSecondVFX(GetVFXOwnerPosition(targets[i]), 3f);
                    }
                }
                // The main action uses the effect's stack amount; the second action below always
                // uses secondBattleActionAmount.
                battleAction.enemyActionLogic.ActivateAction(battleAction, effectAmount);
                if (enableSecondBattleAction)
                {
                    if (IsSecondVFXEnabled())
                    {
                        List<GameObject> targets = secondBattleAction.enemyActionLogic.GetActionTargets();
                        for (int i = 0; i < targets.Count; i++)
                        {
                            SpawnSecondVFX(GetVFXOwnerPosition(targets[i]), 3f);
                        }
                    }
                    secondBattleAction.enemyActionLogic.ActivateAction(secondBattleAction, secondBattleActionAmount);
                }
            }
        }

        /// <summary>
        /// Exists for a specific VFX location that the first ActivateEffect can't have.
        /// </summary>
        public override int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
        {
            SpawnSecondVFX(GetVFXOwnerPosition(effectOwner));
            PlaySecondEffectActivationSFX();
            return effectAmount;
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Hiding requires blighted-soul mode plus the same battle-exists and turn-2-or-later
            // conditions as ObscureEffect.
            if(blightedSoul && playerRunData.CurrentTurnAreaTurnsBattles.Count > 0 && playerRunData.CurrentBattle.BattleTurnCounter >= 2)
            {
                effectOwner.GetComponent<CorruptedAnimalEffects>().ToggleHideCorruption(true);
            }
        }
    }
}
