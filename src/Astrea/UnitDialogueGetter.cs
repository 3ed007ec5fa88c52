/*
 * Base class exposing a read-only UnitDialogue that each subclass fills in its own way.
 */
using UnityEngine;

namespace Astrea
{
    public class UnitDialogueGetter : MonoBehaviour
    {
        protected UnitDialogue unitDialogue;

        public UnitDialogue UnitDialogue { get => unitDialogue; }
    }
}
