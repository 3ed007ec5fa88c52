using Astrea.BattleActions;
using DG.Tweening;
using GalreNia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HealbotEffect", menuName = "Data/Battle/Effects/Hevelius/Healbot Effect")]
    public class HealbotEffect : Effect
    {
        [Header("Description")]
        [SerializeField] private BattleAction battleAction;
        [SerializeField] private BattleActionToRandomEnemyOmenLogic battleActionToRandomEnemyOmenLogic;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            var conditionActivation = localizationManager.GetLocalizedAtTheEndOfYourTurn(true);
            var effect = battleAction.GetActionDescription(amount);

            // The localized description is placed on its own line between the action text and the
            // appended text.
            return conditionActivation + effect + "\n" + GetLocalizedDescription() + AppendedDescription();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            /*
             * Void Companion Fix: The VFX was showing before the previous spell animation. Problem with Affliction Relief and/or Healbot(Could affect Question Mark ?).
             * Now, all actions after the original first action are specified to be added inside the Action Queue if they are not.
             * We've added the attributes "forcefullyActivateUntilAllHaveFinished" and "forcefullyActivateAsNextStartOfTurnAction" to be able to still enqueue actions all actions after the reference action.
             */
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfflictionReliefHealbotForcefulStreamAction(HealbotCoroutine(effectAmount, effectOwner));

            // send game state to battle leo control so that it can check the current state and know what has to be done
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);

            return effectAmount;
        }

        private IEnumerator HealbotCoroutine(int effectAmount, GameObject effectOwner)
        {
            yield return new WaitForSeconds(0.3f);

            // PlaySFX
            PlayEffectActivationSFX();

            // spawn the first fx
            SpawnVFX(GetVFXOwnerPosition(effectOwner), 0);

            if (IsVFXEnabled())
            {
                // spawn the second fx on the owner with a local real position
                var secondVFX = GetThirdVFX(GetVFXOwnerPosition(effectOwner));

                // the bubble is positioned differently according to the owner
                int eulerAngle = effectOwner.GetComponent<CompanionInitializer>().PositioningIndex == 0 ? -170 : 10;

                // rotate to a better position for the animation (animation can't change its position)
                secondVFX.transform.GetFirstChild().SetLocalEulerAnglesZ(eulerAngle);
            }

            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this);

            // apply effect
            var playerGameObject = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject;

            // The heal always targets the player, whoever owns the effect. The amount is returned
            // unchanged, so the effect never counts down here.
            playerGameObject.GetComponent<CorruptionStats>().Purify(effectAmount, null, CorruptionPurifyModifierEnum.HEALBOT, false);

            // spawn the last fx
            SpawnSecondVFX(GetVFXOwnerPosition(playerGameObject));

            yield return new WaitForSeconds(0.5f);
        }

        // exports

        public void PurificationExceedDealRandomEnemyPurification(int purificationAmount)
        {
            // Lets callers forward a purification amount to a random enemy through the omen logic.
            battleActionToRandomEnemyOmenLogic.ActivateOmen(null, purificationAmount, null, null);
        }
    }
}
