using System.Linq;
using Astrea;
using GalreNia.Variables;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A forge offer bought in the run's forge charges its price and forges its face on
    // the die the player picks; an offer above the gold can't be bought. The duplicate item copies
    // the die picked in the pool, again at a second pick.
    public class ShopTests
    {
        [Fact]
        public void TheForgeSellsAFaceForItsPriceAndRefusesOneAboveTheGold()
        {
            PlayerData playerData = AtTheForge();

            // An offer of 200 is refused: the shopkeeper shows no Buy.
            TestGame.Type("click ForgeOffer1");
            Assert.Null(Commands.Find("Buy"));

            // The offer of 100, forged on the first face of the last die shown.
            TestGame.Type("click ForgeOffer5", "click Buy", "click ForgeFace1", "click ConfirmForge");
            Assert.Equal(50, playerData.CurrentGold);
            DiceFace offered = Resources.Load<ForgeDiceRewardReference>("Variables/ForgeDiceRewardReference").Value.DiceFace;
            PlayerDiceInventoryData pool = Resources.Load<PlayerDiceInventoryData>("Player/DicePool");
            Assert.Equal(5, pool.GetDicesAmount());
            DiceFace forged = pool.InventoryItems.Select(item => item.dice.GetDiceFaces(false)[0]).Single(face => face.KeepChanges);
            Assert.Equal(offered.BattleAction, forged.BattleAction);
            Assert.Equal(offered.ActionValue, forged.ActionValue);
        }

        // The forge's duplicate: the clicked die's card, confirmed, gives one more of that die.
        [Fact]
        public void TheForgeDuplicatesTheDieClickedInThePool()
        {
            PlayerData playerData = AtTheForge();
            TestGame.Type("click DuplicateDie", "click Buy", "click Crescent", "click ConfirmDuplicate");
            Assert.Equal(70, playerData.CurrentGold);
            PlayerDiceInventoryData pool = Resources.Load<PlayerDiceInventoryData>("Player/DicePool");
            Assert.Equal(6, pool.GetDicesAmount());
            Assert.Equal(3, pool.InventoryItems.Single(item => item.dice.name == "CrescentDie").amount);

            // A second pick, as at a later forge, reopens the pool with its confirm.
            Resources.Load<DuplicateDiceReward>("Shops/DuplicateDiceReward").GetReward(null);
            TestGame.Type("click Crescent", "click ConfirmDuplicate");
            Assert.Equal(4, pool.InventoryItems.Single(item => item.dice.name == "CrescentDie").amount);
        }

        // A sold card takes no second press. The new sentinel bought at the first
        // sentinel shop, clicked again, shows no Buy and costs nothing more; it is the sentinel
        // beside the player in place of the one it replaced.
        [Fact]
        public void ASentinelBoughtIsNotSoldTwice()
        {
            PlayerData playerData = AtTheShop("SentinelShopReward", 0);
            while (Commands.Find("DialogueInput") != null) TestGame.Type("click DialogueInput");
            TestGame.Type("click NewSentinel1", "click Buy", "click SentinelPreview2", "click NewSentinel1");
            Assert.Null(Commands.Find("Buy"));
            Assert.Equal(125, playerData.CurrentGold);
            CurrentCompanions sentinels = Resources.Load<CurrentCompanions>("Player/CurrentCompanions");
            Assert.Equal(sentinels.RuntimeCompanions, sentinels.ActiveCompanions.Select(s => s.GetComponent<CompanionInitializer>().RuntimeCompanion));
        }

        // With both sentinel slots taken, Buy asks in the sentinels' preview panel which
        // sentinel goes; the price is paid once the first is picked, and it is the one replaced.
        [Fact]
        public void WithBothSlotsTakenTheSentinelPickedIsTheOneReplaced()
        {
            PlayerData playerData = AtTheShop("SentinelShopReward", 0);
            while (Commands.Find("DialogueInput") != null) TestGame.Type("click DialogueInput");
            CurrentCompanions sentinels = Resources.Load<CurrentCompanions>("Player/CurrentCompanions");
            RuntimeCompanion kept = sentinels.RuntimeCompanions[1];
            TestGame.Type("click NewSentinel1", "click Buy");
            Assert.Equal(150, playerData.CurrentGold);

            TestGame.Type("click SentinelPreview1");
            Assert.Equal(125, playerData.CurrentGold);
            Assert.Same(Commands.Find("NewSentinel1").GetComponent<CompanionRewardInstance>().RuntimeCompanion, sentinels.RuntimeCompanions[0]);
            Assert.Same(kept, sentinels.RuntimeCompanions[1]);
        }

        // In the Keyboard or Joystick controls the arrows move over the forge's cards, four
        // to the right is the offer of 100, and Return buys it and forges it (the first die's first
        // face, confirmed) as a click does.
        [Fact]
        public void InKeyboardOrJoystickControlsAForgeOfferReachedWithTheArrowsIsBought()
        {
            PlayerData playerData = AtTheShop("ForgeShopReward", 2, keys: true);
            TestGame.Type("key RightArrow", "key RightArrow", "key RightArrow", "key RightArrow", "key Return", "key Return", "key Return", "key Return");
            Assert.Equal(50, playerData.CurrentGold);
            PlayerDiceInventoryData pool = Resources.Load<PlayerDiceInventoryData>("Player/DicePool");
            Assert.Single(pool.InventoryItems, item => item.dice.GetDiceFaces(false)[0].KeepChanges);
        }

        // In the Keyboard or Joystick controls, the sentinel shop left with a click on
        // Leave turns its key driver off, as Leave by key does.
        [Fact]
        public void InKeyboardOrJoystickControlsAShopLeftWithAClickTurnsItsKeysOff()
        {
            AtTheShop("SentinelShopReward", 0, keys: true);
            while (Commands.Find("DialogueInput") != null) TestGame.Type("click DialogueInput");
            SentinelShopJoystickInput driver = ReferenceSingleton<InputManager>.Instance.SentinelShopJoystickInput;
            Assert.True(driver.enabled);

            TestGame.Type("click LeaveShop");
            Assert.False(driver.enabled);
        }

        // A new run's forge of the third area (the run moved on as after each area's boss), pressed
        // on the map with 150 gold to spend.
        static PlayerData AtTheForge() => AtTheShop("ForgeShopReward", 2);

        static PlayerData AtTheShop(string shop, int areasOn, bool keys = false)
        {
            TestGame.StartRun();
            // The Controls setting's Keyboard or Joystick.
            if (keys) ReferenceSingleton<InputManager>.Instance.ChangeToKeyboardOrJoystick();
            MapHandler mapHandler = Resources.Load<MapHandler>("Map/MapHandler");
            for (int i = 0; i < areasOn; i++) mapHandler.ResetMapToNewArea();
            int level = mapHandler.Map.MapLevels.FindIndex(l => l.NodeDatas.Any(n => n.Reward == shop));
            int node = mapHandler.Map.MapLevels[level].NodeDatas.FindIndex(n => n.Reward == shop);
            PlayerData playerData = Resources.Load<PlayerData>("Player/PlayerData");
            playerData.CurrentGold = 150;
            mapHandler.NodePressed(node, level);
            EngineHost.RunUntilIdle();
            return playerData;
        }
    }
}
