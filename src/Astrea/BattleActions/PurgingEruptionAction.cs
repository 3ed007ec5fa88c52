/*
 * Applies a configured effect to the target, then purifies it through a purified-lightning action.
 * The lightning count is the target's active affliction amount. With VFX on, the purify is
 * enqueued as a coroutine on the game's action queue. That coroutine starts the release sound and
 * a first effect at the target, waits vfxDelay, and casts with callbacks that add the second
 * effect and clean up. Without VFX it casts at once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PurgingEruptionAction", menuName = "Data/Battle/Battle Actions/Sothis/PurgingEruption Action")]
    public class PurgingEruptionAction : BattleAction
    {
        [Header("Apply Effect")]
        [SerializeField] private DefaultEffectAction effectAction;
        [SerializeField] private int effectAmount;
        
        [Header("Purified Lightning Action")]
        [SerializeField] private PurifiedLightningAction purifiedLightningAction;
        
        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        public DefaultEffectAction EffectAction => effectAction;
        public int EffectAmount => effectAmount;
        public PurifyAction PurifyAction => purifyAction;

        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            // The effect is applied first and synchronously, so if it changes the target's
            // affliction amount, the purify counts the new value.
            effectAction.CastTargetAmount(target, effectAmount, source);

            if (IsVFXEnabled())
            {
                // Enqueuing and then switching to the queue state runs the purify later; the
                // return keeps the immediate path from also casting.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXDelay(target, purifyAmount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }

            int amount = target.GetComponent<UnitEffects>().IsAfflictionActiveGetAmount();
            purifiedLightningAction.SingleTargetCastDefault(target, amount, purifyAmount, source);
        }

        private IEnumerator VFXDelay(GameObject target, int purifyAmount, GameObject source)
        {
            PlaySFXWithParameter("release", 0);

            GameObject vfx = GetVFX(GetVFXOwnerPosition(target));

            vfx.GetComponent<ParticleEmissionController>().SetActive(true);
            yield return new WaitForSeconds(vfxDelay);

            // The affliction amount is read after the wait, not when the action was cast.
            int amount = target.GetComponent<UnitEffects>().IsAfflictionActiveGetAmount();
            purifiedLightningAction.SingleTargetCastDefault(target, amount, purifyAmount, source,
                
                () => 
                {
                    PlaySFX();
                    SpawnSecondVFX(GetVFXOwnerPosition(target), 3);
                },

                null,

                () =>
                {
                    SetSFXWithParameter("release", 1, true);

                    vfx.GetComponent<ParticleEmissionController>().SetActive(false);
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 3);
                });
        }
    }
}
