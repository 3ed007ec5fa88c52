/*
 * Summons sentinels at activation unless exactly three corrupted animals are active. The summon
 * runs as a coroutine queued after the current action: it flashes the effect icon, raises the
 * spawn event, waits one second and then casts the create-anomaly action. Switching the game state
 * to the actions queue is what lets the queued coroutine run.
 */
using Astrea.BattleActions;
using GalreNia.Events;
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "FabricateSentinelsEffect", menuName = "Data/Battle/Effects/Enemy/FabricateSentinels Effect")]
    public class FabricateSentinelsEffect : Effect
    {
        [Header("Spawn Minion Action")]
        [SerializeField]
        private CreateAnomalyAction createAnomalyAction;
        [SerializeField]
        private VoidEvent OnSpawnSentinels;
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // The description is filled with the localized end-of-enemies'-turn phrase, and the
            // shared appended text is added after it.
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedAtTheEndOfEnemiesTurn(false)) + AppendedDescription();
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            // With exactly three corrupted animals active, nothing spawns and the stack is
            // returned unchanged.
            if(currentCorruptedAnimals.activeCorruptedAnimals.Count == 3)
            {
                return amount;
            }

            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // The coroutine is queued after the action in progress, so the summon does not
            // interrupt it.
            gameStateManager.ActionsQueueState.EnqueueAfterAction(CallBotsCoroutine(effectOwner));
            gameStateManager.SetState(gameStateManager.ActionsQueueState, false, false);
            return amount;
        }

        private IEnumerator CallBotsCoroutine(GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
            OnSpawnSentinels.Raise();
            // The one-second gap separates the spawn event's feedback from the actual spawn cast.
            yield return new WaitForSeconds(1.0f);
            createAnomalyAction.Cast(null);
        }
    }
}
