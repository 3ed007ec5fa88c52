/*
 * Animates a pooled die preview from where it was placed to the button of its target bag, then
 * returns itself to the pool. Initialize must come before StartAnimation. It stores the bag that
 * picks the target and the inventory whose counter is refreshed on landing, and it fills the
 * preview. AnimationEnded updates the counter, returns the preview's 3D die and pools the object,
 * whether the move ran or was skipped.
 */
using DG.Tweening;
using FMODUnity;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Pooled animation of a die flying from where it was gained to the button of the bag it goes
    /// to. It only shows the move: callers put the die in the bag themselves, and the bag's counter
    /// is refreshed when the die lands.
    /// </summary>
    public class ReceiveDiceAnimation : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private DicePreview dicePreview;

        [Header("Bag Buttons")]
        [SerializeField] private TransformReference dicePoolButtonTransformReference;
        [SerializeField] private TransformReference drawPoolButtonTransformReference;
        [SerializeField] private TransformReference discardPoolButtonTransformReference;

        [Header("Animation")]
        [SerializeField] private float moveDuration = 0.5f;
        [SerializeField] private Ease moveEase = Ease.InOutQuad;

        [Header("SFX")]
        [SerializeField] private EventReference receiveDiceSFX;

        private BagEnum bagEnum;
        private Dice dice;
        private PlayerDiceInventoryData playerDiceInventoryData;
        private int amount;

        /// <summary>
        /// Keeps the arguments for StartAnimation and AnimationEnded. The preview is filled only
        /// when one is assigned.
        /// </summary>
        public void Initialize(BagEnum bagEnum, Dice dice, PlayerDiceInventoryData playerDiceInventoryData, int amount, bool diceReward, CompendiumItemState compendiumItemState)
        {
            this.bagEnum = bagEnum;
            this.dice = dice;
            this.playerDiceInventoryData = playerDiceInventoryData;
            this.amount = amount;

            if (dicePreview)
            {
                dicePreview.Populate(dice, diceReward, compendiumItemState);
            }
        }

        /// <summary>
        /// Callers that play their own sound pass false.
        /// </summary>
        public void StartAnimation(bool playSFX = true)
        {
            if (playSFX)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(receiveDiceSFX);
            }

            // Without a target button, the move is skipped and the ending runs at once, so the
            // object still goes back to the pool.
            Transform target = GetBagTransform();
            if (target == null)
            {
                AnimationEnded();
                return;
            }

            // Tweens left on a reused pooled object are killed so that only this move calls
            // AnimationEnded.
            transform.DOKill();
            transform.DOMove(target.position, moveDuration).SetEase(moveEase).OnComplete(AnimationEnded);
        }

        private Transform GetBagTransform()
        {
            TransformReference transformReference;
            // BagEnum values other than DrawPool and Discard fly to the dice pool button.
            switch (bagEnum)
            {
                case BagEnum.DrawPool:
                    transformReference = drawPoolButtonTransformReference;
                    break;
                case BagEnum.Discard:
                    transformReference = discardPoolButtonTransformReference;
                    break;
                default:
                    transformReference = dicePoolButtonTransformReference;
                    break;
            }

            return transformReference != null ? transformReference.value : null;
        }

        private void AnimationEnded()
        {
            // The inventory counter updates only now, when the die reaches the button.
            if (playerDiceInventoryData)
            {
                playerDiceInventoryData.UpdateDicePoolText();
            }

            if (dicePreview)
            {
                dicePreview.StoreDice3DSpawned();
            }

            // After this the object belongs to the pool and must be initialized again before
            // reuse.
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
        }
    }
}
