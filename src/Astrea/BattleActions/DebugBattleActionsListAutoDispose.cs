/*
 * Debug asset holding an inspector-filled list of battle actions, with no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DebugBattleActionsListAutoDispose", menuName = "Debug/Battle Actions/Debug Auto Dispose Battle Actions List")]
    public class DebugBattleActionsListAutoDispose : ScriptableObject
    {
        [Header("Battle Actions")]
        public List<BattleAction> battleActions = new List<BattleAction>();
    }
}
