/*
 * Six frames after Start, takes the UnitDialogue from the active corrupted animal at the
 * configured index. Until then UnitDialogue is null, and the index must be within
 * activeCorruptedAnimals at that moment.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class CorruptedAnimalUnitDialogueGetter : UnitDialogueGetter
    {
        [Header("Current Corrupted Animals")]
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField]
        private int corruptedAnimalsIndex;

        private void Start()
        {
            this.InvokeAfterMultipleFrames(6, () => 
            unitDialogue = currentCorruptedAnimals.activeCorruptedAnimals[corruptedAnimalsIndex].GetComponent<UnitDialogue>());
        }
    }
}
