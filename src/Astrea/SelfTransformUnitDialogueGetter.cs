/*
 * Reads the UnitDialogue on its own object in Awake, so it is set before any Start runs.
 */
using UnityEngine;

namespace Astrea
{
    public class SelfTransformUnitDialogueGetter : UnitDialogueGetter
    {
        private void Awake()
        {
            unitDialogue = GetComponent<UnitDialogue>();
        }
    }
}
