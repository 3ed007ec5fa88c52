/*
 * Corrupts a target by a given amount, then arms the caster's over-corruption with that amount
 * plus a fixed bonus. When VFX is enabled, the work is queued as a coroutine on the actions queue.
 * The coroutine spawns an effect at the caster, waits, spawns a second effect on the player and
 * then runs the same cast step as the non-VFX path.
 */
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DevourAction", menuName = "Data/Battle/Battle Actions/Enemy/Devour Action")]
    public class DevourAction : BattleAction
    {
        [Header("Devour")]
        [SerializeField] private CorruptAction corruptAction;
        [SerializeField] private int devourIncreaseAmount;

        [Header("VFX")] 
        [SerializeField] private float VFXDelay;

        public CorruptAction CorruptAction => corruptAction;
        public int DevourIncreaseAmount => devourIncreaseAmount;


        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (IsVFXEnabled())
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(target, amount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                DefaultCast(target, amount, source);
            }
        }
        
        private IEnumerator VFXCoroutine(GameObject target, int amount, GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(source), 4f);
            yield return new WaitForSeconds(VFXDelay);
            SpawnSecondVFXOnPlayerPosition(4f);
            DefaultCast(target, amount, source); 
        }
        
        private void DefaultCast(GameObject target, int amount, GameObject source)
        {
            corruptAction.CastTargetAmount(target, amount, source);

            // For example, an amount of 3 with devourIncreaseAmount 2 stores an over-corruption of
            // 5 on the source.
            int overCorruptionAmount = amount + devourIncreaseAmount;
            OverCorruptionAction overCorruptionAction = new OverCorruptionAction(this, overCorruptionAmount); 
            // The source, not the target, must carry CorruptedAnimalCorruptionStats, because the
            // over-corruption is set up on the caster.
            source.GetComponent<CorruptedAnimalCorruptionStats>().CorruptedAnimalOverCorruption.Initialize(overCorruptionAction);            
        }
    }
}
