/*
 * Purifies a target through a purified-lightning action whose count is the player's current
 * corruption, truncated to an int. With VFX on, the work is enqueued as a coroutine. The coroutine
 * plays the sound and an effect at the player, waits vfxDelay, then casts and spawns a second
 * effect at the target. Without VFX it casts at once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SharkRuptureAction", menuName = "Data/Battle/Battle Actions/Cellarius/SharkRupture Action")]
    public class SharkRuptureAction : BattleAction
    {
        [Header("Purify Action")]
        [SerializeField] private PurifiedLightningAction purifiedLightningAction;

        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        public PurifiedLightningAction PurifiedLightningAction => purifiedLightningAction;
        public PurifyAction PurifyAction => purifyAction;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Needs at least 1 corruption after truncation; e.g. 0.5 truncates to 0 and blocks the
            // cast.
            return GetPlayerCurrentCorruption() > 0;
        }

        public int GetPlayerCurrentCorruption()
        {
            return (int)ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<CorruptionStats>().CurrentCorruption;
        }

        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {          
            if (IsVFXEnabled())
            {
                // Enqueuing switches to the queue state, and the return stops the immediate cast
                // from also running.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXDelay(target, purifyAmount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }

            purifiedLightningAction.SingleTargetCastDefault(target, GetPlayerCurrentCorruption(), purifyAmount, source);       
        }

        private IEnumerator VFXDelay(GameObject target, int purifyAmount, GameObject source)
        {
            PlaySFX();

            SpawnVFXOnPlayerPosition(3);
            yield return new WaitForSeconds(vfxDelay);

            // Corruption is read again after the delay, so a change during the wait alters the
            // count.
            purifiedLightningAction.SingleTargetCastDefault(target, GetPlayerCurrentCorruption(), purifyAmount, source,
                ()=> { SpawnSecondVFX(GetVFXOwnerPosition(target), 3); });
        }
    }
}
