/*
 * A battle effect asset that checks its amount each time it is applied or increased. When the
 * amount reaches the configured threshold, it activates the omen with corruptAmount, flags the
 * effect on the owner and removes it, then plays the second SFX and VFX. Below the threshold it
 * only plays the first SFX and VFX. Initialize forwards to EffectIncreased, so the first
 * application goes through the same check.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedAstriumEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedAstrium Effect")]
    public class CorruptedAstriumEffect : Effect
    {
        [Header("Corrupted Astrium")]
        [SerializeField] private int amountToTriggerCorruptedAstrium;
        [SerializeField] private OmenLogic omenLogic;
        [SerializeField] private int corruptAmount;
        [SerializeField] private BattleActions.CorruptAction corruptAction;
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return localizationManager.GetLocalizedWhenReachEffectActivateBaseFormatted(amountToTriggerCorruptedAstrium.ToString(), this, corruptAction.GetActionDescription(corruptAmount), amountToTriggerCorruptedAstrium.ToString());
        }
        
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // The test uses the effectAmount passed in: with a threshold of 5, an amount of 5
            // triggers the omen and 4 only plays the basic feedback.
            if (effectAmount >= amountToTriggerCorruptedAstrium)
            {
                UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
                omenLogic.ActivateOmen(null, corruptAmount, null, null, CorruptionPurifyModifierEnum.NONE, false);
                // The effect is flagged on the owner and then removed, and this happens after the
                // omen has already been activated.
                unitEffects.IsEffectActive(this, true, true);
                unitEffects.IsEffectActiveRemoveEffect(this, false);
                PlaySecondEffectActivationSFX();
                SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 3);
            }
            else
            {
                PlayEffectActivationSFX();
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 3);
            }
        }
    }
}
