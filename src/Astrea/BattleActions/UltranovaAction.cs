/*
 * An area-only action that forwards the targets, amount and source unchanged to its purify
 * action's area cast, which applies one modified amount to every target.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "UltranovaAction", menuName = "Data/Battle/Battle Actions/Orion/Ultranova Action")]

    public class UltranovaAction : BattleAction
    {
        [SerializeField]
        private PurifyAction purifyAction;
        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            purifyAction.AreaCastTargetAmount(targets, amount, source);
        }
    }
}
