/*
 * Corrupts a target by the gap between six and the player's current corruption, which is read from
 * the CorruptionStats component on a referenced player object. With VFX enabled, the corruption is
 * deferred: a coroutine is queued on the game state manager's actions queue and the manager is
 * switched into that state. The coroutine plays the sound, waits, spawns the effect at the target,
 * waits again and then casts. Without VFX, the wrapped corrupt action runs at once.
 */
using System.Collections;
using System.Collections.Generic;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CorruptedAnchorAction", menuName = "Data/Battle/Battle Actions/Enemy/CorruptedAnchor Action")]
    public class CorruptedAnchorAction : BattleAction
    {
        [Header("Purify Action")]
        [SerializeField] private CorruptAction corruptAction;
        
        [Header("Player Game Object")]
        [SerializeField] private GameObjectReference playerGameObjectReference;

        [Header("VFX")] 
        [SerializeField] private float corruptedAnchorVFXDelay;
        [SerializeField] private float sfxDelay;
       
        public CorruptAction CorruptAction => corruptAction;
        

        private float GetPlayerCurrentCorruption()
        {
            return playerGameObjectReference.value.GetComponent<CorruptionStats>().CurrentCorruption;
        }

        public int GetCurrentCorruptionAmount()
        {
            // The cast truncates the float, so 2.7 corruption gives 6 - 2 = 4, and corruption
            // above six gives a negative amount.
            return 6 - (int)GetPlayerCurrentCorruption();
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            if (IsVFXEnabled())
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CorruptedAnchorVFX(target, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                corruptAction.CastTargetAmount(target, GetCurrentCorruptionAmount(), source);
            }
        }
        
        private IEnumerator CorruptedAnchorVFX(GameObject target, GameObject source)
        {
            PlaySFX();
            yield return new WaitForSeconds(sfxDelay);
            SpawnVFX(GetVFXOwnerPosition(target), 5f);
            yield return new WaitForSeconds(corruptedAnchorVFXDelay);
            // The amount is computed only after both delays, so it reflects the player's
            // corruption at that moment rather than when the cast was requested.
            corruptAction.CastTargetAmount(target, GetCurrentCorruptionAmount(), source);
        }
    }
}
