/*
 * Grants an effect whose amount is half the player's astrium, rounded up. First, though, it grants
 * one astrium when the target is below 9. The description variant adds that pending point to the
 * count, so the shown number matches what a cast yields. With VFX on, the cast is queued behind a
 * VFX, SFX and delay.
 */
using System.Collections;
using UnityEngine;
using NaughtyAttributes;
using GalreNia;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "GainEffectBasedOnAstriumAction", menuName = "Data/Battle/Battle Actions/Orion/GainEffectBasedOnAstrium Action")]
    public class GainEffectBasedOnAstriumAction : BattleAction
    {
        [Header("Gain Effect Based On Asrtium Action")]
        [SerializeField] private AstriumEffect astriumEffect;
        [SerializeField] private DefaultEffectAction gainAstriumAction;
        [SerializeField] private DefaultEffectAction gainEffectAction;
        [SerializeField] private float vfxDelay = 0.5f;
        public DefaultEffectAction GainEffectAction => gainEffectAction;

        public int GetEffectAmount(bool description)
        {
            int astriumAmount = BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsEffectActiveGetAmount(astriumEffect, false);
            bool fortifyAstrium = false;
            if (description && astriumAmount < 9)
                fortifyAstrium = true;
            // Example: 4 astrium for a description gives ceil(5 / 2) = 3. At 9, no point is added
            // and ceil(9 / 2) = 5.
            return Mathf.CeilToInt((astriumAmount + (fortifyAstrium ? 1 : 0)) / 2f);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            if (VFXHandler.Instance.IsVFXEnabled())
            {
                GameStateManager.Instance.ActionsQueueState.EnqueueAction(CastTargetDelay(target, source));
                GameStateManager.Instance.SetActionsQueueState();
            }
            else
                DefaultCast(target, source);
        }
        private IEnumerator CastTargetDelay(GameObject target, GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(target), 3f);
            PlaySFX();

            yield return new WaitForSeconds(vfxDelay);

            DefaultCast(target, source);
        }
        private void DefaultCast(GameObject target, GameObject source)
        {
            // This check reads the target's astrium, while GetEffectAmount reads the player's.
            if (target.GetComponent<UnitEffects>().IsEffectActiveGetAmount(astriumEffect, false) < 9)
                gainAstriumAction.CastTargetAmount(target, 1, source);
            // Runs after the astrium gain, so the amount reflects the new count if the gain is
            // already applied by then, matching the description's +1.
            gainEffectAction.CastTargetAmount(target, GetEffectAmount(false), source);

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
    }
}
