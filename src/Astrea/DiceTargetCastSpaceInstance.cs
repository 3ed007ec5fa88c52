/*
 * One pooled slot that accepts a single dice for the current choose-dice action. Dropping a dice
 * reports it to the action and enables the cast button. Removing it reports the deselection and
 * may disable the button again. The cast and cancel paths release any held dice and return the
 * slot to the pool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Astrea.BattleActions;
using GalreNia.Events;
using GalreNia.Variables;

namespace Astrea
{
    public class DiceTargetCastSpaceInstance : MonoBehaviour
    {
        #region Serialized Fields
        
        [Header("Components")]
        [SerializeField] private Image dicePlacementImage;

        [Header("Action Instance Reference")] 
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        [Header("Events")]
        [SerializeField] private BoolEvent OnToggleCastButton;
        #endregion

        #region Public Functions

        #region Initialize

        /// <summary>
        /// The slot is reused from the pool, so each time it is enabled it is reset to empty and
        /// able to receive drops again.
        /// </summary>
        private void OnEnable()
        {
            dicePlacementImage.raycastTarget = true;
            diceInstance = null;
        }


        #endregion

        /// <summary>
        /// A fixed offset of (0.25, 0.1, 0) exposed to callers; nothing in this class applies it.
        /// </summary>
        public Vector3 DiceOffset => diceOffset;
        public bool AlreadyHaveADiceInstance => diceInstance != null;

        #region Action Drop and Removed

        /// <summary>
        /// Callers can pass false to keep the dice where it already is; otherwise InputManager
        /// works out its spot from this slot. After the drop, raycasts are turned off on the
        /// placement image, so no second dice can land here until the dice is removed.
        /// </summary>
        public void ActionDrop(DiceInstance diceInstance, bool setDiceInstancePosition = true)
        {
            var chooseDiceAction = (actionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction);
            this.diceInstance = diceInstance;
            
            if(setDiceInstancePosition)
                diceInstance.transform.position = ReferenceSingleton<InputManager>.Instance.GetDiceOnTargetCastSpacePositionAdjustment(transform.position, true);

            diceInstance.DicePlacedOnDiceTargetCastSpace(this);
            chooseDiceAction.DiceSelected(diceInstance);
            dicePlacementImage.raycastTarget = false;
            OnToggleCastButton.Raise(true);
        }

        /// <summary>
        /// The slot reopens for drops even when the action reference is null; in that case only a
        /// log line is written. The held dice is cleared in every case. The action decides whether
        /// losing this dice turns the cast button off.
        /// </summary>
        public void ActionRemoved(DiceInstance diceInstance) 
        {
            dicePlacementImage.raycastTarget = true;
            
            var actionInstance = actionInstanceReference.Value;
            if (actionInstance != null)
            {
                var chooseDiceAction = (actionInstance.ActionFace.BattleAction as ChooseDiceAction);
                
                Debug.Log("ACTION REMOVED: chooseDiceAction" + chooseDiceAction);
                
                chooseDiceAction.DiceDeselected(diceInstance);

                if(chooseDiceAction.DiceDeselectedTurnOffCastButton())
                    OnToggleCastButton.Raise(false);
            }
            else
            {
                Debug.Log("----- actionInstance form actionInstanceReference is NULL -----");
            }

            this.diceInstance = null;
        }
        #endregion
        #endregion

        #region OnCancelDiceTargetCastSpaceInstance

        /// <summary>
        /// Unlinks the held dice from this slot, if there is one, and then returns the slot to the
        /// pool.
        /// </summary>
        public void OnStoreDiceTargetCastSpaceInstance()
        {
            if(diceInstance != null)
                diceInstance.ResetDiceTargetCastSpaceInstance();
            
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
        }
        
        /// <summary>
        /// A held dice is deselected from the action and sent back to its original position before
        /// the slot is stored. An empty slot is just stored.
        /// </summary>
        public void OnCancelDiceTargetCastSpaceInstance()
        {
            if (diceInstance != null)
            {
                (actionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction).DiceDeselected(diceInstance);
                diceInstance.GoBackToOriginalPositionAnimation(false, null);
            }
            
            OnStoreDiceTargetCastSpaceInstance();
        }

        #endregion

        /// <summary>
        /// The single dice in this slot, or null when the slot is empty.
        /// </summary>
        private DiceInstance diceInstance;
        private Vector3 diceOffset = new Vector3(0.25f,0.1f,0f);    
    }
}
