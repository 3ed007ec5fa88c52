/*
 * A battle effect asset that raises the orb-moving event with its amount on each activation, then
 * switches to the actions queue state. When conjureStartTurn is set, OptionalActivateEffect flags
 * the effect and casts the conjure action once. The description then puts that start-of-enemy-turn
 * line before the play-a-virtue line. The revolution action is used only to build text.
 */
using Astrea.BattleActions;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Serialization;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DismalCycleEffect", menuName = "Data/Battle/Effects/Enemy/DismalCycle Effect")]
    public class DismalCycleEffect : Effect
    {
        [SerializeField] private IntEvent OnMoveOrbsEvil;
        
        [Header("Conjure Start of Turn")]
        [SerializeField] private bool conjureStartTurn;
        /// <summary>
        /// Read and shown in the inspector only when conjureStartTurn is set.
        /// </summary>
        [SerializeField] [ShowIf("conjureStartTurn")] private ConjureAction corruptedConjureAction;
        
        [Header("Description")]
        [SerializeField] MoveOrbsAction corruptedRevolutionAction;

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            string description = Smart.Format(localizationManager.GetLocalizedWheneverPlayAVirtue(), corruptedRevolutionAction.GetActionDescription(amount));

            if (conjureStartTurn)
            {
                string startOfEnemyTurn = Smart.Format(localizationManager.GetLocalizedAtTheStartOfEnemiesTurn(), corruptedConjureAction.GetActionDescription(1));
                return startOfEnemyTurn + "\n" + description;
            }
            
            return description;
        }
        
        public override int ActivateEffect(int effectAmount, UnityEngine.GameObject effectOwner)
        {
            OnMoveOrbsEvil.Raise(effectAmount);
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            return effectAmount;
        }
        
        public override int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
        {
            if (conjureStartTurn)
            {
                effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
                corruptedConjureAction.CastAmount(1, effectOwner);
            }
            return effectAmount;
        }
    }
}
