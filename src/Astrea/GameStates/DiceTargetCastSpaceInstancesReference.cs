/*
 * A shared asset holding the ordered dice target cast spaces. The joystick action uses their list
 * order to pick the leftmost empty slot and as each slot's horizontal index.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Astrea.GameStates {
    [CreateAssetMenu(fileName = nameof(DiceTargetCastSpaceInstancesReference), menuName = "Variables References/" + nameof(DiceTargetCastSpaceInstancesReference))]
    public class DiceTargetCastSpaceInstancesReference : ScriptableObject
    {
        public List<DiceTargetCastSpaceInstance> diceTargetCastSpaceInstances = new List<DiceTargetCastSpaceInstance>();
    }
}
