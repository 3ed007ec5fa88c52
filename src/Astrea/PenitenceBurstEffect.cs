/*
 * When triggered, spawns a VFX on each active corrupted animal, plays the activation sound, fires
 * omenLogic with this effect's amount and no action or source, and spawns a VFX on the player. Its
 * description reuses GainOtherEffectEffect's Karma trigger template with the purify action text.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PenitenceBurstEffect", menuName = "Data/Battle/Effects/Orion/PenitenceBurst Effect")]
    public class PenitenceBurstEffect : Effect
    {
        [Header("Penitence Burst")]
        [SerializeField] OmenLogic omenLogic;
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Description")]
        [SerializeField] BattleActions.PurifyAction purifyAction;

        [SerializeField] GainOtherEffectEffect gainOtherEffectEffect;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // NO_VALUE becomes -1. Unlike GainOtherEffectEffect, the action text is not lowercased
            // here.
            return gainOtherEffectEffect.GetKarmaActivatedBaseDescription(purifyAction.GetActionDescription(amount == EffectsValues.NO_VALUE ? -1 : amount)) + AppendedDescription();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                // Spawned before the omen fires, on the animals active at that moment.
                SpawnSecondVFX(GetVFXOwnerPosition(currentCorruptedAnimals.activeCorruptedAnimals[i]), 3f);
            }

            PlayEffectActivationSFX();
            // The null action and source leave the omen logic to decide what is cast.
            omenLogic.ActivateOmen(null, effectAmount, null, null, CorruptionPurifyModifierEnum.NONE, false);
            SpawnVFXOnPlayerPosition(3f);

            return effectAmount; // Penitence Burst does not need to increase its amount at the moment cast because is only a simple purify all effect
        }
    }
}
