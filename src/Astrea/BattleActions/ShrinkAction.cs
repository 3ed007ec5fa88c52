/*
 * Lowers the max over-corruption of one or several corrupted animals by passing the negated cast
 * amount. It returns to the choose-action state only during the player's turn, so casts during
 * other turns leave the state alone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ShrinkAction", menuName = "Data/Battle/Battle Actions/Orion/Shrink Action")]
    public class ShrinkAction : BattleAction
    {
        /// <summary>
        /// The same amount is applied to each target, and the state changes once after the loop. An
        /// empty list only performs the state check.
        /// </summary>
        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].GetComponent<CorruptedAnimalCorruptionStats>().ModifyMaxOverCorruption(-amount);
            }

            if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.PlayerTurn)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetChooseActionState();
            }
        }
        
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            target.GetComponent<CorruptedAnimalCorruptionStats>().ModifyMaxOverCorruption(-amount);
            
            if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.PlayerTurn)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetChooseActionState();
            }
        }
    }
}
