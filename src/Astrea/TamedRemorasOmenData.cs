/*
 * Fills a single action slot on the Cellarius handler. When given an amount, it adds the area
 * purify/corrupt effect with that amount to the active corrupted animal with the lowest corruption
 * and plays feedback. With no active animals, or no lowest one found, it does nothing. Removal
 * empties the slot.
 */
using System;
using UnityEngine;
using Localization = UnityEngine.Localization;
namespace Astrea
{
    [CreateAssetMenu(fileName = "TamedRemorasOmenData",
    menuName = "Data/Battle/Omens System/Omen Data/Cellarius/TamedRemoras Omen Data")]
    public class TamedRemorasOmenData : OmenData
    {
        [Header("Tamed Remoras")]
        [SerializeField]
        private CellariusOmensHandler cellariusOmensHandler;


        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;

        [SerializeField]
        private AreaPurifyCorruptEffect areaPurifyCorruptEffect;


        [NonSerialized]
        private System.Action<int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = effectAmount =>
            {
                if(currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
                {
                    Debug.Log("TAMED REMORAS");
                    var lowestCorrupted = currentCorruptedAnimals.GetEnemyWithLowestCorruption();

                    // Unity's implicit bool conversion makes a null or destroyed object fail this
                    // check, so AddEffect is never called on a missing unit.
                    if (!lowestCorrupted)
                    {
                        return;
                    }

                    Debug.Log(lowestCorrupted, lowestCorrupted);

                    lowestCorrupted.GetComponent<UnitEffects>().AddEffect(areaPurifyCorruptEffect, effectAmount);
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                }
            };


            cellariusOmensHandler.TamedRemorasOmenAction = omenAction;
        }

        public override void OmenRemoved()
        {
            cellariusOmensHandler.TamedRemorasOmenAction = null;
        }
    }
}
