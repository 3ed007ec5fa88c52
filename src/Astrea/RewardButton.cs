using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Base of a reward or shop card the player selects with a press and then confirms with the
    /// panel's confirm button. Only one card is selected at a time; the selected one has its
    /// outline lit.
    /// </summary>
    public abstract class RewardButton : MonoBehaviour, IPointerDownHandler
    {
        [Header("Reward Button")]
        [SerializeField] protected Image outlineImage;
        [SerializeField] private float selectedOutlineBrightness = 1f;
        [Tooltip("The answer to a press that selects the card (in a shop, the shopkeeper's price line).")]
        [SerializeField] private UnityEvent onRewardButtonPressed = new UnityEvent();

        protected bool selected;

        /// <summary>
        /// Selects this card and clears every other selected card, hidden ones too (a card of the
        /// sentinel shop's other view would otherwise be bought again by the next confirm).
        /// A sold shop card, whose price tag is hidden, takes no press.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            ShopItemInstance shopItemInstance = GetComponent<ShopItemInstance>();
            if (shopItemInstance && !shopItemInstance.IsShopItemInstanceActive)
            {
                return;
            }

            RewardButton[] rewardButtons = FindObjectsOfType<RewardButton>(true);
            for (int i = 0; i < rewardButtons.Length; i++)
            {
                if (rewardButtons[i] != this && rewardButtons[i].selected)
                {
                    rewardButtons[i].selected = false;
                    rewardButtons[i].SetOutlineBrightness(0f);
                }
            }

            selected = true;
            SetOutlineBrightness(selectedOutlineBrightness);
            onRewardButtonPressed.Invoke();
        }

        /// <summary>
        /// Runs on every card when the confirm button is pressed; each card checks selected itself.
        /// </summary>
        public abstract void OnConfirmRewardButtonPressed();

        public void SetOutlineBrightness(float brightness)
        {
            if (outlineImage)
            {
                outlineImage.SetAlpha(brightness);
            }
        }
    }
}
