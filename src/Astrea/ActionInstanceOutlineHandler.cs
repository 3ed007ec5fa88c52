/*
 * Drives an action instance's outline feedback: it decides from the face's battle action data
 * whether the action must be used, shakes a chosen transform, and plays a brightness animation on
 * end-turn hover. Subclasses supply the look by overriding ToggleOutline and
 * PlayActionBrightnessAnimation. The ActionFace, enabled, owner and dragging values are read live
 * from the ActionInstance on each access, so that reference must be assigned before any method
 * runs. Shake and the hover handlers share shakeCoroutine and originalLocalPosition.
 */
namespace Astrea
{
    using UnityEngine;
    using DG.Tweening;
    
    public class ActionInstanceOutlineHandler : MonoBehaviour 
    {
        
        [Header("Shake")] 
        [SerializeField] private float shakeAmount;
        [SerializeField] private float shakeDuration;
        [SerializeField] private Transform transformToShake;
        [Header("Components")]
        [SerializeField] protected ActionInstance actionInstance;
        
        /// <summary>
        /// Cached result of the last UpdateOutlineAndMustUse call; stays false until that runs.
        /// </summary>
        protected bool mustUse;
        protected ActionFace actionFace { get { return actionInstance.ActionFace; } }
        public bool actionEnabled { get { return actionInstance.ActionEnabled; } }
        protected DiceOwnerEnum diceOwnerEnum { get { return actionInstance.DiceOwnerEnum; } }
        protected bool dragging { get { return actionInstance.Dragging; } }
        public bool MustUse
        {
          get { return mustUse; } 
        }
        
        protected Coroutine shakeCoroutine = null;
        /// <summary>
        /// Rest position captured when a shake starts from idle, and restored if a new shake
        /// interrupts a running one.
        /// </summary>
        private Vector3 originalLocalPosition = Vector3.zero;

        public virtual void UpdateOutlineAndMustUse()
        {
            if (actionFace.BattleAction.BaseBattleActionData.HasMandatoryBattleActionInteractionEnum())
            {
                mustUse = true;
            }
            else
            {
                mustUse = false;
            }
        }

        public void StopShakeCoroutine()
        {
          if (shakeCoroutine != null)
          {
            // StopAllCoroutines ends every coroutine on this component, so a subclass brightness
            // animation stops too.
            StopAllCoroutines();
            shakeCoroutine = null;
            transformToShake.localPosition = Vector3.zero;
          }
        }
        public void Shake()
        {
            if (actionInstance.Discarding) return;
            // Restarting mid-shake first puts the transform back at the saved rest position, so
            // the offset reached so far isn't captured as the new rest position.
            if (shakeCoroutine != null)
            {
                StopCoroutine(shakeCoroutine);
                transformToShake.localPosition = originalLocalPosition;
            }
            else
            {
                originalLocalPosition = transformToShake.localPosition;
            }

            // The completion callback clears the handle, so the next call from idle records a
            // fresh rest position.
            shakeCoroutine = StartCoroutine(CoroutineUtility.ShakeRoutineEnumerator(transformToShake,
                shakeDuration, shakeAmount, () => { shakeCoroutine = null; }));
        }
          
        
        public void OnMouseOverEndTurnMustUse()
        {
          if (diceOwnerEnum == DiceOwnerEnum.ENEMY) return;
          // Only must-use actions react here; enemy dice and dragged or disabled actions are
          // ignored.
          if (mustUse == true && dragging == false && actionEnabled)
          {
            PlayActionBrightnessAnimation();
          }
        }
        
        
        public void OnMouseOverEndTurn()
        {
          if (diceOwnerEnum == DiceOwnerEnum.ENEMY) return;
          // Any enabled action whose battle action has DiceActionLogic reacts, unless it is an
          // enemy die or being dragged.
          if (actionEnabled && actionFace.BattleAction.DiceActionLogic != null && dragging == false)
          {
            PlayActionBrightnessAnimation();
          }
        }
        
        public virtual void ToggleOutline(bool toggle, bool animation = true) { }
        protected virtual void PlayActionBrightnessAnimation() { }
    }
}
