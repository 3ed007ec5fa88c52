/*
 * In Start, takes the UnitDialogue from the object held by the player object reference; it is null
 * before Start runs.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class PlayerUnitDialogueGetter : UnitDialogueGetter
    {
        [Header("Player Game Object Reference")]
        [SerializeField]
        private GameObjectReference playerGameObjectReference;

        private void Start()
        {
            unitDialogue = playerGameObjectReference.value.GetComponent<UnitDialogue>();
        }
    }
}
