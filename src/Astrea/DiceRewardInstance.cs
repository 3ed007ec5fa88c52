using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// One die card of a dice reward or of the epic shop. Confirming the selected card sends its
    /// die on; in the shop the price is charged first and the card is marked picked.
    /// </summary>
    public class DiceRewardInstance : RewardButton
    {
        [Header("Components")]
        [SerializeField] private DicePreview dicePreview;
        [SerializeField] private GameObject diceClicker;

        [Header("Events")]
        [SerializeField] private DiceEvent OnDiceRewardChosen;

        [Header("Shop")]
        [SerializeField] private bool shop;
        [SerializeField, ShowIf("shop")] private ShopItemInstance shopItemInstance;
        [SerializeField, ShowIf("shop")] private GameObject[] gameObjectsToHideWhenBought;

        private Dice dice;
        private bool dicePicked;

        public Dice Dice => dice;
        public bool DicePicked => dicePicked;
        public ShopItemInstance ShopItemInstance => shopItemInstance;

        public void Initialize(Dice dice, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            this.dice = dice;
            dicePicked = false;
            selected = false;
            SetOutlineBrightness(0f);

            if (diceClicker)
            {
                diceClicker.SetActive(true);
            }

            if (shop)
            {
                ToggleGameObjectToHideWhenBought(true);
            }

            dicePreview.Populate(dice, true, compendiumItemState);
        }

        public void ToggleGameObjectToHideWhenBought(bool value)
        {
            for (int i = 0; i < gameObjectsToHideWhenBought.Length; i++)
            {
                gameObjectsToHideWhenBought[i].SetActive(value);
            }
        }

        public void StoreDice3DSpawned()
        {
            dicePreview.StoreDice3DSpawned();
        }

        public override void OnConfirmRewardButtonPressed()
        {
            SetOutlineBrightness(0f);

            // A picked card stays picked, so a second confirm never hands the same die out again.
            if (selected && !dicePicked && dice != null)
            {
                selected = false;
                dicePicked = true;

                if (diceClicker)
                {
                    diceClicker.SetActive(false);
                }

                if (shop)
                {
                    ToggleGameObjectToHideWhenBought(false);
                    shopItemInstance.ConfirmShopItemButtonPressed();
                }

                OnDiceRewardChosen.Raise(dice);
            }

            // Every shop card refreshes its price, since the gold may have changed.
            if (shop)
            {
                shopItemInstance.ConfirmShopItemButtonPressedUpdateCosts();
            }
        }

        public void OnSkipRewardButtonPressed()
        {
            SetOutlineBrightness(0f);
        }

        public void OnCloseShopButtonPressed()
        {
            SetOutlineBrightness(0f);
        }
    }
}
