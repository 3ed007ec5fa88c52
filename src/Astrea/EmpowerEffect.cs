/*
 * Applies the effect's amount to the owner as an action-value modifier for the configured
 * interaction type. Gaining, increasing and decreasing all call ActivateEffect with the new
 * amount, so the modifier follows the current total. Removal passes a zero-value modifier,
 * releases this effect's looping VFX through the base, and for doom also releases the looping VFX
 * registered under the outbreak effect.
 */
using NaughtyAttributes;
using GalreNia;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EmpowerEffect", menuName = "Data/Battle/Effects/Empower Effect")]
    public class EmpowerEffect : Effect
    {
        [Header("Interaction Type")]
        [SerializeField] BattleActionInteractionEnum battleActionInteractionEnum;
        [SerializeField] bool doom;
        [ShowIf("doom")]
        [SerializeField] OutbreakEffect outbreakEffect;
        [SerializeField] bool waitFewFramesToApply;

        public BattleActionInteractionEnum BattleActionInteractionEnum => battleActionInteractionEnum;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            ActivateEffect(effectAmount, effectOwner);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            ActivateEffect(effectAmount, effectOwner);
        }

        public override void EffectDecreased(int effectAmount, GameObject effectOwner)
        {
            ActivateEffect(effectAmount, effectOwner);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Built as a lambda so the same call can run now or one frame later; effectAmount and
            // effectOwner are captured when it is created.
            UnityEngine.Events.UnityAction toggleActionValueModifierAction = () =>
            effectOwner.GetComponent<UnitEffects>().ToggleActionValueModifier(new ActionValueModifier(effectAmount, battleActionInteractionEnum));
			
            if (waitFewFramesToApply)
            {
                // When deferred, the amount is still returned at once, before the modifier has
                // been applied.
                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, toggleActionValueModifierAction);
            }else
            {
                toggleActionValueModifierAction();
            }

            return effectAmount;
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            // A zero-value modifier of the same interaction type is passed when the effect is
            // removed.
            effectOwner.GetComponent<UnitEffects>().ToggleActionValueModifier(new ActionValueModifier(0, battleActionInteractionEnum));
            base.RemoveEffect(effectAmount, effectOwner);

            if (doom)
            {
                // The lookup uses outbreakEffect, not this effect, so the outbreak's looping VFX
                // is switched off and pooled here; 2 is passed to StoreObject.
                var vfxHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, outbreakEffect);
                if(vfxHolder != null)
                {
                    var vfxInstance = vfxHolder.VFXInstance;
                    vfxInstance.GetComponent<ParticleEmissionController>().SetActive(false);
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfxInstance, 2);
                }
            }
        }

        public override void OnRemoveEffectEndOfBattle(int effectAmount, GameObject effectOwner)
        {
            // End-of-battle removal takes the same path, so the modifier is reset there too.
            RemoveEffect(effectAmount, effectOwner);
        }
    }
}
