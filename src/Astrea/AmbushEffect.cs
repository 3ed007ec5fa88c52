/*
 * Builds the ambush description by joining a localized start-of-battle phrase with text saying the
 * enemy owner receives the hidden effect from the configured corrupted-animal list.
 */
using GalreNia.Events;
using NaughtyAttributes;
using GalreNia;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AmbushEffect", menuName = "Data/Battle/Effects/Ambush Effect")]
    public class AmbushEffect : Effect
    {
        [Header("Ambush Effect")]
        [SerializeField] CorruptedAnimalEffectsList corruptedAnimalEffectsList;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            var atTheStartOfTheBattle = localizationManager.GetLocalizedAtTheStartOfTheBattle(true);
            // The hidden effect is shown with EffectsValues.INFINITY as its amount, and the joined
            // text fills the description's first placeholder.
            var effectCorruptedAnimalWillReceive = localizationManager.GetLocalizedEnemyEffectOwnerReceiveEffectFormatted(corruptedAnimalEffectsList.HiddenEffect, EffectsValues.INFINITY);
            return Smart.Format(GetLocalizedDescription(), atTheStartOfTheBattle + effectCorruptedAnimalWillReceive);
        }
    }
}
