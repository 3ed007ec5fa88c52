/*
 * Turns dodges into card draws during the player's turn and into an omen boost at other times. On
 * the player's turn, the first activation queues a draw coroutine and switches to the actions
 * queue state. Further activations before the coroutine runs only raise drawAmount, so several
 * dodges become one draw of their combined count. Outside the player's turn, each activation
 * triggers one boost through the player omen logic. The amount passed in is returned unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Serialization;

namespace Astrea
{
    /// <summary>
    /// This class represents the Hurricane Active Effect.
    /// Hurricane Active Effect -> after Dodging, draws cards from corruption deck.
    /// </summary>
    [CreateAssetMenu(fileName = "HurricaneActiveEffect", menuName = "Data/Battle/Effects/Austra/HurricaneActive Effect")]
    public class HurricaneActiveEffect : Effect
    {
        #region FIELDS

        /// <summary>
        /// Pending draw count kept on the asset between the first activation and the queued
        /// coroutine. It is reset by Initialize and after drawing.
        /// </summary>
        [System.NonSerialized]
        private int drawAmount = 0;
        
        [SerializeField]
        private BattleActions.DrawAction drawAction;
        [SerializeField]
        private OmenLogic omenLogic;

        [SerializeField]
        private BattleActions.DefaultEffectAction boostEffectAction;
        [SerializeField]
        private OmenLogic playerOmenLogic;

        #endregion
        #region GETTERS && SETTERS
        
        public string GetDrawActionDescription()
        {
            // Amount 1 matches the single draw added per dodge in ActivateEffect.
            return drawAction.GetActionDescription(1).LowercaseFirst();
        }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), GetDrawActionDescription());
        }
        
        #endregion

        #region EFFECT METHODS
        
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            drawAmount = 0;
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            TurnManager turnManager = ReferenceSingleton<TurnManager>.Instance;
            if (turnManager.CurrentTurn == turnManager.PlayerTurn)
            {
                // Example: three dodges before the coroutine runs leave drawAmount at 3 and queue
                // one draw of 3.
                if (drawAmount == 0)
                {
                    GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
                    gameStateManager.ActionsQueueState.EnqueueAction(HurricaneDodgeActivate());
                        
                    gameStateManager.SetActionsQueueState();
                }
                
                drawAmount++;
            }
            else
            {
                playerOmenLogic.ActivateOmen(boostEffectAction, 1);
            }

            return amount;
        }

        private IEnumerator HurricaneDodgeActivate()
        {
            // Draw
            omenLogic.ActivateOmen(drawAction, drawAmount);

            // Reset after drawing, so the next dodge queues a new coroutine.
            drawAmount = 0;
            yield return new WaitForEndOfFrame();
        }
        #endregion
    }
}
