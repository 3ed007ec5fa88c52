/*
 * Doubles whichever of the listed effects a target already has, by reading each effect's current
 * amount and adding that amount again. An entry the target lacks can instead trigger a fallback
 * effect action with a fixed amount. Either outcome can also add a fortify effect using
 * fortifyAmount. fortifyAmount is a field written by CastTargetAmount and read later by both the
 * immediate and the delayed paths. With VFX enabled and a delay set, the work is queued as a
 * coroutine on the actions queue state. Otherwise it runs at once between the no-interaction and
 * choose-action states.
 */
using System.Collections;
using UnityEngine;
using GalreNia.Events;
using NaughtyAttributes;
using GalreNia;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DoubleEffectsAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/Double Effect Action")]
    public class DoubleEffectsAction : BattleAction
    {
        [Header("Effects")]
        [SerializeField] private Effect[] actionDoubleEffects;
        [SerializeField] private bool enableNothingToDoubleEffectAction;
        [SerializeField, ShowIf("enableNothingToDoubleEffectAction")] private DefaultEffectAction nothingToDoubleEffectAction;
        [SerializeField, ShowIf("enableNothingToDoubleEffectAction")] private int nothingToDoubleEffectActionAmount;
        [SerializeField] private bool playerTarget;
        [SerializeField] private bool enemyTarget;
        [SerializeField] private bool fortify;
        [SerializeField, ShowIf("fortify")] private Effect fortifyEffect;
        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay;
        [SerializeField, ShowIf("enableVFXDelay")] private float vfxDelay;
        [SerializeField] private bool enableScreenShake;
        [SerializeField, ShowIf("enableScreenShake")] private float screenShakePower = 0.2f;
        [SerializeField, ShowIf("enableScreenShake")] private float screenShakeDuration = 0.2f;
        [SerializeField, ShowIf("enableScreenShake")] private FloatFloatEvent OnScreenShake;
        [SerializeField] private bool disableGainingEffectVFXAndSFX;
        /// <summary>
        /// Set only by CastTargetAmount. A direct CastTarget call uses whatever value the last
        /// CastTargetAmount left; it starts at 0.
        /// </summary>
        private int fortifyAmount;

        public DefaultEffectAction NothingToDoubleEffectAction => nothingToDoubleEffectAction;
        public int NothingToDoubleEffectActionAmount => nothingToDoubleEffectActionAmount;
        public bool PlayerTarget => playerTarget;
        public bool EnemyTarget => enemyTarget;
        public bool Fortify => fortify;

        public override void CastTarget(GameObject target, GameObject source)
        {
            // The delayed path is only used when VFX is globally enabled and this asset enables a
            // delay; otherwise the same work runs synchronously.
            if (VFXHandler.Instance.IsVFXEnabled() && enableVFXDelay)
            {
                GameStateManager.Instance.ActionsQueueState.EnqueueAction(CastTargetVFXDelay(target, source));
                GameStateManager.Instance.SetActionsQueueState();
            }
            else
            {
                GameStateManager.Instance.TryEnterNoInteractionState();

                UnitEffects unitEffects = target.GetComponent<UnitEffects>();

                for (int i = 0; i < actionDoubleEffects.Length; i++)
                {
                    // Every entry is checked, and the amount found is added to the effect that
                    // was checked.
                    int effectAmount = unitEffects.IsEffectActiveGetAmount(actionDoubleEffects[i], false);

                    if (effectAmount > 0)
                    {
                        // Worked example: if the target holds 3 of the effect, 3 is passed to
                        // AddEffect for that same effect.
                        bool vfxEnabled = IsVFXEnabled();
                        if (vfxEnabled)
                            PlaySFX();
                        SpawnVFX(GetVFXOwnerPosition(target), 4f);
                        // With this flag set, AddEffect's sixth argument gets !vfxEnabled, so gain
                        // VFX/SFX play only when this action's own VFX did not.
                        if (disableGainingEffectVFXAndSFX)
                            unitEffects.AddEffect(actionDoubleEffects[i], effectAmount, true, true, null, !vfxEnabled);
                        else
                            unitEffects.AddEffect(actionDoubleEffects[i], effectAmount, true, true, null);
                        if(fortify)
                            unitEffects.AddEffect(fortifyEffect, fortifyAmount, true, true, null);
                        if(enableScreenShake)
                            OnScreenShake.Raise(screenShakePower, screenShakeDuration);
                    }
                    else if(enableNothingToDoubleEffectAction)
                    {
                        // The fallback runs once per missing entry. Its own state switches nest
                        // inside this loop's no-interaction state.
                        nothingToDoubleEffectAction.CastTargetAmount(target, nothingToDoubleEffectActionAmount, source);
                        if (fortify)
                            unitEffects.AddEffect(fortifyEffect, fortifyAmount, true, true, null);
                    }
                }

                GameStateManager.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
            }
            
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // The incoming amount only sizes the fortify effect; the doubled amounts come from the
            // target itself.
            fortifyAmount = amount;
            CastTarget(target, source);
        }

        private IEnumerator CastTargetVFXDelay(GameObject target, GameObject source)
        {
            UnitEffects unitEffects = target.GetComponent<UnitEffects>();

            for (int i = 0; i < actionDoubleEffects.Length; i++)
            {
                int effectAmount = unitEffects.IsEffectActiveGetAmount(actionDoubleEffects[i], false);

                if (effectAmount > 0)
                {
                    bool vfxEnabled = IsVFXEnabled();
                    if (vfxEnabled)
                        PlaySFX();
                    SpawnVFX(GetVFXOwnerPosition(target), 4f);
                    // The wait comes after each doubled effect's VFX, so several matching entries
                    // each add their own delay in sequence.
                    yield return new WaitForSeconds(vfxDelay);
                    if (disableGainingEffectVFXAndSFX)
                        unitEffects.AddEffect(actionDoubleEffects[i], effectAmount, true, true, null, !vfxEnabled);
                    else
                        unitEffects.AddEffect(actionDoubleEffects[i], effectAmount, true, true, null);
                    if (fortify)
                        unitEffects.AddEffect(fortifyEffect, fortifyAmount, true, true, null);
                    if(enableScreenShake)
                        OnScreenShake.Raise(screenShakePower, screenShakeDuration);
                }
                else if (enableNothingToDoubleEffectAction)
                {
                    nothingToDoubleEffectAction.CastTargetAmount(target, nothingToDoubleEffectActionAmount, source);
                    if (fortify)
                        unitEffects.AddEffect(fortifyEffect, fortifyAmount, true, true, null);
                }
            }
        }
    }
}
