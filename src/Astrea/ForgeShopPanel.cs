/*
 * Fills the forge shop's dice-face slots with priced rewards drawn from the shop's random item
 * list, by tier price, and redraws them on shuffle. Initialize builds the offer only on its first
 * call; later calls just re-enable joystick input and fade the panel in. PopulateForgeShopItems
 * resumes the shared random sequence from currentRandomState and saves it back afterwards. It also
 * excludes every reward shown earlier in the same visit through justShuffledForgeDiceRewards,
 * which only the first Initialize clears. Closing the shop switches the particle effect off.
 */
using Doozy.Engine;
using System.Collections.Generic;
using UnityEngine;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine.Localization.Components;
using UnityEngine.EventSystems;

namespace Astrea
{
    public class ForgeShopPanel : ShopPanel
    {
        #region Variables
        #region Inspector
        [Header("Forge Shop Components")]
        [SerializeField] private DiceFaceInstance2DForgeShop[] diceFaceInstance2DForgeShops;
        [SerializeField] private ParticleEmissionController particleEmissionController;
        [SerializeField] private PlayerData playerData;
        #endregion

        #region Private
        /// <summary>
        /// Tier membership is an exact RawCost match: a reward priced 100 is tier one, 150 tier two
        /// and 200 tier three, and a reward at any other price is never offered.
        /// </summary>
        private int forgeActionTierOnePrice = 100;
        private int forgeActionTierOneAmount = 1;
        private int forgeActionTierTwoPrice = 150;
        private int forgeActionTierTwoAmount = 1;
        private int forgeActionTierThreePrice = 200;
        /// <summary>
        /// Target size of the tier-three draw; the draw is topped back up to this count after extra
        /// character-specific dice are trimmed.
        /// </summary>
        private int forgeActionNeutralTierThreeAmount = 3;
        /// <summary>
        /// At most this many character-specific dice may stay in the tier-three draw.
        /// </summary>
        private int forgeActionCharacterSpecificTierThreeMaximumAmount = 1;
        /// <summary>
        /// Rewards already offered during this visit; it grows with each shuffle, so a shuffle
        /// never repeats an earlier offer.
        /// </summary>
        private List<ShopItem> justShuffledForgeDiceRewards = new List<ShopItem>();
        #endregion
        #endregion Variables

        #region Properties
        public DiceFaceInstance2DForgeShop[] DiceFaceInstance2DForgeShops => diceFaceInstance2DForgeShops;
        #endregion Properties

        #region Methods
        #region Public

        public override void Initialize(GenericShop genericShop)
        {
            if (initialized)
            {
                InitializeJoystick();

                fadeCanvasGroup.Fade(true);
                return;
            }

            base.Initialize(genericShop);

            // Only the first build of a visit clears the exclusion list; shuffles keep adding to
            // it.
            justShuffledForgeDiceRewards.Clear();

            PopulateForgeShopItems();

            particleEmissionController.SetActive(true);

            InitializeJoystick();
        }
        private void InitializeJoystick()
        {
            inputManager.InitializeForgeShopJoystickInput(this);
        }
        private void PopulateForgeShopItems()
        {
            // Restoring the saved state makes each population continue one random sequence rather
            // than depend on whatever else used Random since the last draw.
            Random.state = currentRandomState;

            List<ShopItem> forgeDiceRewards = genericShop.RandomShopItems.DuplicateAsList();
            // Drops everything already shown this visit, so the tier lists shrink with every
            // shuffle.
            forgeDiceRewards.RemoveAll((item) => justShuffledForgeDiceRewards.Contains(item));

            List<ShopItem> forgeDiceRewardsTierOne = forgeDiceRewards.Duplicate();
            // A reward stays in tier one only if its RawCost equals the tier-one price and it is
            // either not character-bound or bound to the current character; the non-short-circuit
            // | evaluates both sides.
            forgeDiceRewardsTierOne.RemoveAll((item) => {
                ForgeDiceReward forgeDiceReward = (ForgeDiceReward)item.Reward;
                bool removeCharacterDice = false;
                if (forgeDiceReward.EnableCharacter && playerData.CurrentCharacter != forgeDiceReward.Character)
                {
                    removeCharacterDice = true;
                }
                return item.RawCost != forgeActionTierOnePrice | removeCharacterDice; });

            
            
            List<ShopItem> forgeDiceRewardsTierTwo = forgeDiceRewards.Duplicate();
            forgeDiceRewardsTierTwo.RemoveAll((item) =>
            {
                ForgeDiceReward forgeDiceReward = (ForgeDiceReward)item.Reward;
                bool removeCharacterDice = false;
                if (forgeDiceReward.EnableCharacter && playerData.CurrentCharacter != forgeDiceReward.Character)
                {
                    removeCharacterDice = true;
                }
                return item.RawCost != forgeActionTierTwoPrice | removeCharacterDice;
            });

            
            
            List<ShopItem> forgeDiceRewardsTierThree = forgeDiceRewards.Duplicate();
            forgeDiceRewardsTierThree.RemoveAll((item) =>
            {
                ForgeDiceReward forgeDiceReward = (ForgeDiceReward)item.Reward;
                bool removeCharacterDice = false;
                if (forgeDiceReward.EnableCharacter && playerData.CurrentCharacter != forgeDiceReward.Character)
                {
                    removeCharacterDice = true;
                }
                return item.RawCost != forgeActionTierThreePrice | removeCharacterDice;
            });

            // Popping from the largest list of reward for forge, which is tier 3 in this case, so we have better room to delete a maximum and still have valid draws
            List<ShopItem> forgeDiceRewardsTierThreePool = forgeDiceRewardsTierThree.PopRandom(forgeActionNeutralTierThreeAmount);

            int characterSpecificDiceRewardsTierThreCounter = 0;
            // Scanning backwards lets RemoveAt drop an entry without shifting the ones still to be
            // visited. Example: for [character, neutral, character] the last entry counts as 1,
            // the neutral is skipped, and the first counts as 2, so it is removed and the counter
            // steps back to 1, leaving two entries.
            for (int i = forgeDiceRewardsTierThreePool.Count - 1; i >= 0; i--)
            {
                // We want to control the maximum amount of nonglobal dice reward we have in one forge
                if(((ForgeDiceReward)forgeDiceRewardsTierThreePool[i].Reward).EnableCharacter)
                {
                    characterSpecificDiceRewardsTierThreCounter++;
                    if(characterSpecificDiceRewardsTierThreCounter > forgeActionCharacterSpecificTierThreeMaximumAmount)
                    {
                        forgeDiceRewardsTierThreePool.RemoveAt(i);   
                        characterSpecificDiceRewardsTierThreCounter--;
                    }
                }
            }

            // Re-pop to have equal amount of dice again
            if (forgeDiceRewardsTierThreePool.Count < forgeActionNeutralTierThreeAmount)
            {
                // The top-up draws only neutral dice, so it cannot push the character-specific
                // count back over its maximum; in the example above one neutral die is added to
                // reach three.
                forgeDiceRewardsTierThree.RemoveAll((item) => ((ForgeDiceReward)item.Reward).EnableCharacter);
                forgeDiceRewardsTierThreePool.AddRange(forgeDiceRewardsTierThree.PopRandom(forgeActionNeutralTierThreeAmount - forgeDiceRewardsTierThreePool.Count));
            }

            // This is the same list object as the tier-three pool, so tier two and tier one are
            // appended after the tier-three entries and fill the later slots.
            List<ShopItem> forgeDiceRewardsToShow = forgeDiceRewardsTierThreePool;
            forgeDiceRewardsToShow.AddRange(forgeDiceRewardsTierTwo.PickRandom(forgeActionTierTwoAmount));
            forgeDiceRewardsToShow.AddRange(forgeDiceRewardsTierOne.PickRandom(forgeActionTierOneAmount));

            // Recorded before display so the next shuffle excludes all of them.
            justShuffledForgeDiceRewards.AddRange(forgeDiceRewardsToShow);

            for (int i = 0; i < forgeDiceRewardsToShow.Count; i++)
            {
                // Each slot receives both the shop item and that reward's die face, matched by
                // index.
                diceFaceInstance2DForgeShops[i].GetComponent<ShopItemInstance>().Initialize(forgeDiceRewardsToShow[i]);

                ForgeDiceReward forgeDiceReward = (ForgeDiceReward)forgeDiceRewardsToShow[i].Reward;
                diceFaceInstance2DForgeShops[i].InitializeShop(forgeDiceReward.DiceFace);
            }

            // Saved so the next population resumes from here.
            currentRandomState = Random.state;
        }
        public override void OnCloseShopButtonPressed()
        {
            // Particles are switched off before the base close logic runs; only the first
            // Initialize of a visit turns them back on.
            particleEmissionController.SetActive(false);
            base.OnCloseShopButtonPressed();
        }
        public override void OnShuffleRandomShopItems()
        {
            // Repopulates without clearing the exclusion list.
            PopulateForgeShopItems();
        }

        #endregion Public

        #endregion Methods
    }
}
