/*
 * Holds whatever UnitDialogue a caller passes to Initialize, and stays null until then.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class InjectedUnitDialogueGetter : UnitDialogueGetter
    {
        public void Initialize(UnitDialogue unitDialogue)
        {
            this.unitDialogue = unitDialogue;
        }
    }
}
