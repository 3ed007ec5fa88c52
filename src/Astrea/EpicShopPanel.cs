using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Astrea
{
    /// <summary>
    /// The epic shop: epic dice and star blessings for star shards, on top of the fixed items of
    /// every shop. The stock is drawn from the shop's seeded random state, so it repeats after a
    /// reload and a reroll continues the same sequence.
    /// </summary>
    public class EpicShopPanel : ShopPanel
    {
        [Header("Epic Dice")]
        [SerializeField] private DiceRewardInstance[] epicDiceRewardInstances;
        [SerializeField] private ShopItem epicDiceShopItem;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;
        [SerializeField] private DiceTier epicDiceTier;
        [SerializeField] private PlayerDiceInventoryData playerAllDice;

        [Header("Star Blessings")]
        [SerializeField] private OmenRewardInstance[] omenRewardInstances;
        [SerializeField] private ShopItem blessingShopItem;
        [SerializeField] private OmenReward omenReward;

        private readonly List<Dice> justShuffledEpicDice = new List<Dice>();

        public override void Initialize(GenericShop genericShop)
        {
            // A repeat visit keeps the stock; only input and the fade are redone.
            if (initialized)
            {
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    Toggle3DDiceSpawned(true);
                });
                InitializeJoystick();
                fadeCanvasGroup.Fade(true);
                return;
            }

            base.Initialize(genericShop);

            justShuffledEpicDice.Clear();
            omenReward.JustShuffledOmenData.Clear();

            PopulateEpicShopItems();
            InitializeJoystick();
        }

        private void InitializeJoystick()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () => inputManager.InitializeEpicShopJoystickInput(this));
        }

        private void PopulateEpicShopItems()
        {
            Random.state = currentRandomState;

            List<Dice> epicDice = dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(epicDiceTier).diceList.Duplicate();
            epicDice.AddRange(dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(epicDiceTier).diceList);
            ReferenceSingleton<AssetsReference>.Instance.DiceReward.RemoveAustraAndChapterMutedDiceFromList(epicDice);

            // Dice shown before in this shop are left out while enough others remain.
            if (epicDice.Count - justShuffledEpicDice.Count >= epicDiceRewardInstances.Length)
            {
                epicDice.RemoveAll(dice => justShuffledEpicDice.Contains(dice));
            }

            List<Dice> epicDiceOffered = epicDice.PopRandom(Mathf.Min(epicDiceRewardInstances.Length, epicDice.Count));
            dicesRewardsListsList.DiceDiscovered(epicDiceOffered, false);
            justShuffledEpicDice.AddRange(epicDiceOffered);

            for (int i = 0; i < epicDiceRewardInstances.Length; i++)
            {
                epicDiceRewardInstances[i].StoreDice3DSpawned();

                bool active = i < epicDiceOffered.Count;
                epicDiceRewardInstances[i].gameObject.SetActive(active);
                if (active)
                {
                    epicDiceRewardInstances[i].ShopItemInstance.Initialize(epicDiceShopItem);
                    epicDiceRewardInstances[i].Initialize(epicDiceOffered[i]);
                }
            }

            // GetOmens leaves out the blessings just shown, then forgets them; they are kept here
            // so the next reroll leaves them out too.
            List<OmenData> omenDatas = omenReward.GetOmens(omenRewardInstances.Length);
            omenReward.JustShuffledOmenData = omenDatas.Duplicate();

            for (int i = 0; i < omenRewardInstances.Length; i++)
            {
                bool active = i < omenDatas.Count;
                omenRewardInstances[i].gameObject.SetActive(active);
                if (active)
                {
                    omenRewardInstances[i].ShopItemInstance.Initialize(blessingShopItem);
                    omenRewardInstances[i].Initialize(omenDatas[i]);
                }
            }

            currentRandomState = Random.state;
        }

        public override void OnShuffleRandomShopItems()
        {
            PopulateEpicShopItems();
        }

        /// <summary>
        /// Hooked to the dice cards' chosen event; the price was charged by the card.
        /// </summary>
        public void OnEpicDiceBought(Dice dice)
        {
            playerAllDice.IncreaseDiceAmount(dice, 1);
        }

        /// <summary>
        /// Raised while a bought blessing plays its gain effect: the shop fades out and back in.
        /// </summary>
        public void OnFadeEpicShopCanvas(bool fadeIn)
        {
            fadeCanvasGroup.Fade(fadeIn);
            Toggle3DDiceSpawned(fadeIn);
        }

        public override void OnCloseShopButtonPressed()
        {
            Toggle3DDiceSpawned(false);
            base.OnCloseShopButtonPressed();
        }

        private void Toggle3DDiceSpawned(bool value)
        {
            for (int i = 0; i < epicDiceRewardInstances.Length; i++)
            {
                DiceRewardInstance diceRewardInstance = epicDiceRewardInstances[i];
                diceRewardInstance.StoreDice3DSpawned();

                if (value && diceRewardInstance.gameObject.activeSelf && !diceRewardInstance.DicePicked && diceRewardInstance.Dice != null)
                {
                    diceRewardInstance.Initialize(diceRewardInstance.Dice);
                }
            }
        }
    }
}
