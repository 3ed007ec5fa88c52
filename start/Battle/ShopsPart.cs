// The battle scene's shops: a shop node's reward (GenericShop) takes the shop scenery
// (ShopScenarioProps, the shopkeeper climbing out of his hole) and then one of the three shop
// panels from the pool: the sentinel shop, the forge and the epic shop, each with its offer cards,
// the shopkeeper's price line, the Buy button it shows when the gold is enough, Reroll and Leave.
// Also the forge's dice pool canvas (pick the face to change) with its confirm canvas, the pool
// canvases of the destroy and duplicate items, the sentinel shop's first-visit tutorial and the
// shops' joystick drivers. The prefabs are set on the data assets that name them, as their fields
// would hold in the editor.
using System.Collections.Generic;
using System.Linq;
using Astrea;
using DG.Tweening;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Void = GalreNia.Events.Void;

namespace Start
{
    /// <summary>
    /// Builds the shop panels, the shop scenery and the forge, destroy and duplicate pool canvases,
    /// pools each prefab once, and sets it on the data assets by field name. Every shop panel
    /// builder calls PanelRoot first and FinishPanel last. The pool canvases and the shop cards all
    /// build their die cards through DieCard.
    /// </summary>
    public static class ShopsPart
    {
        // Cards of each panel, as many as the panels' code fills.
        const int ForgeOffers = 5, EpicDice = 3, Blessings = 2, NewSentinels = 2, SentinelSlots = 2;

        // The effect a forged face plays, made once per build.
        static GameObject forgeVFX;

        /// <summary>
        /// The order matters. forgeVFX must exist before ForgeDicePoolCanvasPrefab runs, because
        /// every forge face built there copies the static field's value at that moment. The three
        /// shop drivers are made before the loop that hooks their close listener.
        /// </summary>
        public static void Build()
        {
            // The joystick drivers InputManager hands the shops to (SceneKit.Wire sets its fields).
            Transform joystickInputs = SceneKit.Make("ShopsJoystickInput").transform;
            // The three shop drivers share one ShopsJoystickInput holder, and the loop below
            // reaches them through it.
            SceneKit.Make<ForgeShopJoystickInput>("ForgeShopJoystickInput", joystickInputs);
            SceneKit.Make<EpicShopJoystickInput>("EpicShopJoystickInput", joystickInputs);
            SceneKit.Make<SentinelShopJoystickInput>("SentinelShopJoystickInput", joystickInputs);
            // A shop left with a click turns its driver off, as Leave by key does before its click.
            foreach (ShopJoystickInput driver in joystickInputs.GetComponentsInChildren<ShopJoystickInput>(true))
                SceneParts.Listen<VoidListener, UnityVoidEvent>(driver.gameObject, "Events/OnCloseShopButtonPressed").AddListener(_ => { if (driver.enabled) driver.DisableShopRewardJoystickInput(); });
            // These two preview drivers are made after the loop, so the close listener above is
            // never added to them.
            SceneKit.Make<ShopRewardDicePreviewJoystickInput>("ShopRewardDicePreviewJoystickInput", joystickInputs);
            SceneKit.Make<ShopRewardCompanionPreviewJoystickInput>("ShopRewardCompanionPreviewJoystickInput", joystickInputs);

            // ScenePool supplies the pool that every prefab below is added to.
            PoolHandler pool = DiceCards.ScenePool();
            pool.AddPool(DiceCards.Dice3DPrefab());
            // Each Build replaces forgeVFX with a new effect prefab, and only faces built after
            // this line take the new one.
            forgeVFX = EngineHost.CreatePrefab("ForgeVFX");
            forgeVFX.AddComponent<ParticleSystem>();

            // The forge's pool canvas: every forge reward (the shop's offers and the rewards') opens it.
            GameObject forgeDicePoolCanvas = ForgeDicePoolCanvasPrefab(pool);
            // Every ForgeDiceReward asset, whether a shop offer or a battle reward, gets this same
            // canvas object.
            foreach (string path in SceneKit.AssetPaths(typeof(ForgeDiceReward)))
            {
                SceneKit.Asset<ForgeDiceReward>(path).Set("forgeDiceRewardPanelPrefab", forgeDicePoolCanvas);
            }
            // One card prefab serves both the destroy canvas and the duplicate canvas, and it is
            // pooled only once.
            GameObject poolCard = PoolDicePreviewPrefab();
            pool.AddPool(poolCard);
            DestroyDiceReward destroy = SceneKit.Asset<DestroyDiceReward>("Shops/DestroyDiceReward");
            // The kind string names the canvas, its objects and its events. For example, "Destroy"
            // makes DestroyDicePoolCanvas, listens on Events/OnShowDestroyDiceOnPoolCanvas and
            // Events/OnHideDestroyDiceOnPoolCanvas, and confirms through
            // Events/OnDestroyDiceConfirm. The asset's OnCancelDicePick becomes Back, and its
            // OnDiceConfirm receives the confirmed die.
            destroy.Set("dicePoolCanvasPrefab", DicePoolCanvasPrefab("Destroy", poolCard, destroy.OnCancelDicePick, destroy.OnDiceConfirm));
            DuplicateDiceReward duplicate = SceneKit.Asset<DuplicateDiceReward>("Shops/DuplicateDiceReward");
            duplicate.Set("dicePoolCanvasPrefab", DicePoolCanvasPrefab("Duplicate", poolCard, duplicate.OnCancelDicePick, duplicate.OnDiceConfirm));

            // One scenery prefab is pooled once and shared by all three shops.
            GameObject props = ScenarioPropsPrefab();
            pool.AddPool(props);
            // The keys are asset paths. Each panel is built when the dictionary is made, in the
            // order written: forge, epic, sentinel.
            Dictionary<string, GameObject> panels = new Dictionary<string, GameObject>
            {
                ["Shops/ForgeShop"] = ForgeShopPanelPrefab(),
                ["Shops/EpicShop"] = EpicShopPanelPrefab(),
                ["Shops/SentinelShop"] = SentinelShopPanelPrefab(),
            };
            // Each panel is pooled and set on its GenericShop asset together with the shared
            // scenery, so a shop node takes both from that one asset.
            foreach (KeyValuePair<string, GameObject> panel in panels)
            {
                pool.AddPool(panel.Value);
                SceneKit.Asset<GenericShop>(panel.Key)
                    .Set("genericShopPrefab", panel.Value)
                    .Set("shopScenarioPropsPrefab", props);
            }

            // The feedback canvas is published for the sentinel shop's tutorial, which raises it over
            // the HUD while it runs.
            GameObject feedbackCanvas = GameObject.Find("PurifyCorruptFeedbackCanvasTransformReference") ?? SceneKit.Make("PurifyCorruptFeedbackCanvas");
            // AssignCanvas publishes the canvas through the PurifyCorruptFeedbackCanvasReference
            // asset, the same asset the tutorial prefab reads. A Canvas already on the object is
            // kept; otherwise one is added.
            feedbackCanvas.AddComponent<AssignCanvas>()
                .Set("canvasReference", SceneKit.Asset<CanvasReference>("Variables/PurifyCorruptFeedbackCanvasReference"))
                .Set("canvas", feedbackCanvas.GetComponent<Canvas>() ?? feedbackCanvas.AddComponent<Canvas>());

            // A blessing bought in the epic shop joins the blessings panel of the HUD, which fades the
            // shop out while the blessing's effect plays.
            OmensPanel omensPanel = Object.FindObjectOfType<OmensPanel>(true);
            // Without an OmensPanel in the scene this wiring is skipped, and blessings bought in
            // the epic shop reach no HUD panel.
            if (omensPanel != null)
            {
                // The HUD panel raises OnFadeEpicShopCanvas, and the epic shop panel listens for
                // it with its own OnFadeEpicShopCanvas.
                omensPanel.Set("OnFadeEpicShopCanvas", SceneKit.Asset<BoolEvent>("Events/OnFadeEpicShopCanvas"));
                // Shop blessings arrive on OnOmenRewardChosenShop, the event the epic shop's
                // blessing cards raise. This keeps them apart from the battle reward's
                // OnOmenRewardChosen.
                SceneParts.Listen<OmenDataListener, UnityOmenDataEvent>(omensPanel.gameObject, "Events/OnOmenRewardChosenShop").AddListener(omensPanel.OnOmenRewardChosenShop);
            }
        }

        // ---- Scenery ----

        // The shop's scenery: the area's hole with its rope, the shopkeeper (the Antiquarian)
        // climbing out of it and his lines, and Saiph's.
        static GameObject ScenarioPropsPrefab()
        {
            // The props component holds all the scenery's parts. The shop's Leave and the map
            // toggle drive it through the two events at the end of this method.
            GameObject root = EngineHost.CreatePrefab("ShopScenarioProps");
            ShopScenarioProps props = root.AddComponent<ShopScenarioProps>();
            // The root holds two sceneries, the ShopScenery one and the AstreasHeartShopScenery
            // one. The props switch between them through their nonLevelFour and levelFour fields.
            GameObject nonLevelFour = SceneKit.Make("ShopScenery", root.transform);
            GameObject levelFour = SceneKit.Make("AstreasHeartShopScenery", root.transform, false);
            Transform startPosition = SceneKit.Make("AntiquarianStartPosition", root.transform).transform;
            // The start spot is 3 units below the final spot at the same x. The climb out of the
            // hole therefore moves the Antiquarian from (3, -3) up to (3, 0).
            startPosition.localPosition = new Vector3(3f, -3f, 0f);
            Transform finalPosition = SceneKit.Make("AntiquarianFinalPosition", root.transform).transform;
            finalPosition.localPosition = new Vector3(3f, 0f, 0f);

            GameObject antiquarian = SceneParts.Speaker("Antiquarian", root.transform);
            // The tween lasts one second. When it completes it calls
            // ComingOutOfHoleAnimationEnded, so whatever follows the climb waits for the tween.
            DOTweenAnimation comingOutOfHole = antiquarian.AddComponent<DOTweenAnimation>();
            comingOutOfHole.duration = 1f;
            comingOutOfHole.onComplete.AddListener(props.ComingOutOfHoleAnimationEnded);
            GameObject saiph = SceneParts.Speaker("Saiph", root.transform);

            // Both delays before going to the map are 1. Each of the three sprite arrays has three
            // slots. The sprite renderers and the mask all sit under the usual scenery object.
            props.Set("nonAstreasHeartDelayToGoToMap", 1f)
                .Set("astreasHeartDelayToGoToMap", 1f)
                .Set("holeSprites", new Sprite[3])
                .Set("holeRopeSprites", new Sprite[3])
                .Set("holeMaskSprites", new Sprite[3])
                .Set("mapHandler", SceneKit.Asset<MapHandler>("Map/MapHandler"))
                .Set("shopScenarioPropsSpriteRenderer", SceneKit.Make<SpriteRenderer>("Scenery", nonLevelFour.transform))
                .Set("holeSpriteRenderer", SceneKit.Make<SpriteRenderer>("Hole", nonLevelFour.transform))
                .Set("holeRopeSpriteRenderer", SceneKit.Make<SpriteRenderer>("HoleRope", nonLevelFour.transform))
                .Set("holeMaskSpriteMask", SceneKit.Make<SpriteMask>("HoleMask", nonLevelFour.transform))
                .Set("nonLevelFourScenarioProps", nonLevelFour)
                .Set("levelFourScenarioProps", levelFour)
                .Set("antiquarianTransform", antiquarian.transform)
                .Set("antiquarianFinalPosition", finalPosition)
                .Set("antiquarianStartPosition", startPosition)
                .Set("comingOutOfHoleDoTweenAnimation", comingOutOfHole)
                .Set("comingOutOfHoleStudioEventEmitter", antiquarian.AddComponent<FMODUnity.StudioEventEmitter>())
                .Set("comingOutOfHoleDialogueCaller", Caller(antiquarian, "Shops/Dialogue/AntiquarianGreeting"))
                .Set("antiquarianExitShopDialogueCaller", Caller(antiquarian, "Shops/Dialogue/AntiquarianGoodbye"))
                .Set("antiquarianEnterShopLevel4DialogueCaller", Caller(antiquarian, "Shops/Dialogue/AntiquarianGreeting"))
                .Set("antiquarianExitShopLevel4DialogueCaller", Caller(antiquarian, "Shops/Dialogue/AntiquarianGoodbye"))
                .Set("saiphEnterShopDialogueCaller", Caller(saiph, null))
                .Set("saiphExitShopDialogueCaller", Caller(saiph, null))
                .Set("saiphEnterShopLevel4DialogueCaller", Caller(saiph, null))
                .Set("saiphExitShopLevel4DialogueCaller", Caller(saiph, null));

            // Leave (on the pooled panel) closes the scenery too; it goes back to the pool once the
            // map shows.
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnCloseShopButtonPressed").AddListener(props.CloseShop);
            // StoreOnMap acts only when the bool is true, that is, when the map is being shown.
            SceneParts.Listen<BoolListener, UnityBoolEvent>(root, "Events/OnToggleMap").AddListener(props.StoreOnMap);
            return root;
        }

        /// <summary>
        /// Each call adds a new DialogueCaller, so one speaker carries several callers, each with
        /// its own dialogue. The getter is read from the speaker, so the speaker must already have
        /// a UnitDialogueGetter. A null path sets a null dialogue and looks up no asset.
        /// </summary>
        static DialogueCaller Caller(GameObject speaker, string dialogueData)
        {
            return speaker.AddComponent<DialogueCaller>()
                .Set("unitDialogueGetter", speaker.GetComponent<UnitDialogueGetter>())
                .Set("dialogueData", dialogueData == null ? null : SceneKit.Asset<DialogueData>(dialogueData));
        }

        // A dialogue box: its frames and the typed line.
        static DialogueBox DialogueBoxOf(Transform parent) => SceneParts.DialogueBox(SceneParts.Rect("DialogueBox", parent, false).gameObject);

        // ---- Shop panels ----

        // What every shop panel holds: its canvas, the shop's name, the shopkeeper's price line with
        // the Buy button it shows, and Leave. The cards are added by each shop; FinishPanel wires
        // Buy and Leave to them.
        static T PanelRoot<T>(string name, string titleKey, out DialogueAntiquarianShopUI shopkeeper) where T : ShopPanel
        {
            GameObject root = SceneParts.PanelRoot(name);
            // The root from PanelRoot already carries the Canvas and FadeCanvasGroup read back
            // here.
            Canvas canvas = root.GetComponent<Canvas>();
            FadeCanvasGroup fade = root.GetComponent<FadeCanvasGroup>();
            T panel = root.AddComponent<T>();
            // The shop's name is a label with the given text key. The save system and the map
            // handler are shared by all three panels.
            panel.Set("fadeCanvasGroup", fade)
                .Set("shopNameText", SceneParts.Label("ShopName", root.transform, titleKey))
                .Set("canvas", canvas)
                .Set("mainCameraReference", SceneKit.Asset<CameraReference>("Variables/MainCameraReference"))
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("mapHandler", SceneKit.Asset<MapHandler>("Map/MapHandler"));

            // Buy sits in the shopkeeper's speech bubble, so it goes away with his line.
            GameObject shopkeeperLine = SceneKit.Make("ShopkeeperLine", root.transform);
            // The dialogue box is built under a ShopkeeperLine child of the panel.
            DialogueBox dialogueBox = DialogueBoxOf(shopkeeperLine.transform);
            UnitDialogue unitDialogue = shopkeeperLine.AddComponent<UnitDialogue>()
                .Set("enableDialogueBoxGameObject", true)
                .Set("dialogueBoxGameObject", dialogueBox);
            // Find("Holder") expects the dialogue box to have a direct child named Holder, and the
            // Buy holder goes under it. FinishPanel puts Buy itself into this holder.
            GameObject buyHolder = SceneParts.Rect("BuyHolder", dialogueBox.transform.Find("Holder"), false).gameObject;
            // The out parameter is assigned here, before the return, as C# requires. Callers hand
            // it on to FinishPanel. The shopkeeper gets the confirm line, the no-money line and
            // the player data it reads the gold from.
            shopkeeper = shopkeeperLine.AddComponent<DialogueAntiquarianShopUI>()
                .Set("antiquarianShopUIConfirmDialogueData", SceneKit.Asset<DialogueData>("Shops/Dialogue/AntiquarianConfirm"))
                .Set("antiquarianShopUINoMoneyDialogueData", SceneKit.Asset<DialogueData>("Shops/Dialogue/AntiquarianNoMoney"))
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("unitDialogue", unitDialogue)
                .Set("confirmButtonHolder", buyHolder);
            return panel;
        }

        // Buy: every card's confirm (only the selected one buys) and the shopkeeper's; Leave: the
        // panel's close, every card's, the shopkeeper's and the scenery's (by event).
        static void FinishPanel(ShopPanel panel, DialogueAntiquarianShopUI shopkeeper)
        {
            Transform root = panel.transform;
            // Passing true includes inactive cards, such as the hidden sentinel upgrades, so they
            // are wired now too. Because this reads the cards already under the panel, FinishPanel
            // must run after a shop has added all its cards.
            List<UnityAction> confirms = root.GetComponentsInChildren<RewardButton>(true).Select(b => (UnityAction)b.OnConfirmRewardButtonPressed).ToList();
            // The shopkeeper's confirm goes after every card's confirm in Buy's list.
            confirms.Add(shopkeeper.OnConfirmRewardButtonPressed);
            // Buy's parent is read back from the shopkeeper's confirmButtonHolder field, which
            // PanelRoot set. Buy runs the actions in list order.
            ZoomableInstance buy = SceneParts.Zoomable<ZoomableInstance>("Buy", ((GameObject)SceneKit.Get(shopkeeper, "confirmButtonHolder")).transform, "Shop_Buy", confirms.ToArray());

            // Leave always closes the panel and the shopkeeper first, before any card.
            List<UnityAction> closes = new List<UnityAction> { panel.OnCloseShopButtonPressed, shopkeeper.OnCloseShopButtonPressed };
            foreach (RewardButton card in root.GetComponentsInChildren<RewardButton>(true))
            {
                // The shopkeeper answers the press that picks the card.
                ((UnityEvent)SceneKit.Get(card, "onRewardButtonPressed")).AddListener(card.GetComponent<ShopItemInstance>().ShowPriceLine);
                // Each card type closes through its own method. A RewardButton that matches none
                // of these cases adds no close.
                switch (card)
                {
                    case ShopItemRewardButton b: closes.Add(b.OnCloseShopButtonPressed); break;
                    case DiceRewardInstance b: closes.Add(b.OnCloseShopButtonPressed); break;
                    case OmenRewardInstance b: closes.Add(b.OnCloseShopButtonPressed); break;
                    case CompanionRewardButton b: closes.Add(b.OnCloseShopButtonPressed); break;
                }
            }
            // The OnCloseShopButtonPressed event is raised last, after the panel's and the cards'
            // closes. The scenery and the shop drivers listen for it.
            closes.Add(SceneKit.Asset<VoidEvent>("Events/OnCloseShopButtonPressed").Raise);
            // Leave uses the Shop_Leave text key and runs the closes in list order.
            ZoomableInstance leave = SceneParts.Zoomable<ZoomableInstance>("LeaveShop", root, "Shop_Leave", closes.ToArray());
            // The cards sit in rows 100 apart, where the keys find them by their places; Leave below.
            leave.transform.localPosition = new Vector3(0f, -300f, 0f);

            // The panel holds both Leave and Buy, so it can reach them.
            panel.Set("leaveButtonZoomableInstance", leave).Set("confirmButtonZoomableInstance", buy);
            // OnShuffleRandomShopItems is heard on the panel root and reaches the panel's Shuffle
            // response.
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root.gameObject, "Events/OnShuffleRandomShopItems").AddListener(panel.Shuffle);
            // WirePrefab runs last, after Buy, Leave and every listener exist.
            SceneKit.WirePrefab(root.gameObject);
        }

        // A card the player picks and then buys with Buy: its price tag (FinishPanel hands the pick
        // to the shopkeeper's line: the confirm and Buy when the gold is enough). A sold card shows
        // neither its price nor what it sold.
        static T Card<T>(T item, bool getReward, bool oneUseOnly, bool fixedItem, params GameObject[] soldVisuals) where T : ShopItemInstance
        {
            // The PriceTag child is made first, so later code that looks up "PriceTag" on the card
            // finds it.
            GameObject priceTag = SceneParts.Rect("PriceTag", item.transform).gameObject;
            // Prepend puts the price tag first in the hide list. A fixed item with its Name label
            // hides [PriceTag, Name]; a card given no visuals hides only [PriceTag].
            // iconAndTextRectTransform is the price tag's RectTransform for fixed items, and null
            // for the rest.
            item.Set("getReward", getReward)
                .Set("oneUseOnly", oneUseOnly)
                .Set("gameObjectsToHideWhenBought", soldVisuals.Prepend(priceTag).ToArray())
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("shopItemCostText", SceneKit.Make<TextMeshProUGUI>("Price", priceTag.transform))
                .Set("priceTagGameObject", priceTag)
                .Set("fixedShopItem", fixedItem)
                .Set("iconAndTextRectTransform", fixedItem ? (RectTransform)priceTag.transform : null);
            // Every card updates its own cost when OnUpdateCosts is raised.
            SceneParts.Listen<VoidListener, UnityVoidEvent>(item.gameObject, "Events/OnUpdateCosts").AddListener(item.UpdateCosts);
            return item;
        }

        // A card of a fixed item or a forge offer: picked and bought through ShopItemRewardButton.
        static ShopItemInstance ItemCard(GameObject card, bool getReward, bool oneUseOnly, bool fixedItem, params GameObject[] soldVisuals)
        {
            // The instance gets its price tag through Card. The button that picks and confirms it
            // is then added beside it.
            ShopItemInstance item = Card(card.AddComponent<ShopItemInstance>(), getReward, oneUseOnly, fixedItem, soldVisuals);
            // The button has its own outline and points at the card's instance.
            card.AddComponent<ShopItemRewardButton>()
                .Set("outlineImage", SceneKit.Make<Image>("Outline", card.transform))
                .Set("shopItemInstance", item);
            return item;
        }

        // A fixed item: its name, the card, and its pairing with the shop item asset.
        static FixedShopItem FixedItem(string name, Transform parent, string key, string shopItem, bool oneUseOnly)
        {
            // The card is made under parent and made zoomable before it is placed.
            ZoomableInstance card = Zoomable<RewardZoomableInstance>(SceneParts.Rect(name, parent).gameObject);
            // The child count is read after the card is added. The first fixed item lands at x 0,
            // the second at 100 and the third at 200. The Name label goes under the card, so it
            // does not change the count.
            card.transform.localPosition = new Vector3((parent.childCount - 1) * 100f, 0f, 0f);
            TextMeshProUGUI label = SceneParts.Label("Name", card.transform, key);
            // The pairing links the ShopItem asset with the card's instance. The card gives its
            // reward (getReward true) and is marked as a fixed item.
            return new FixedShopItem
            {
                shopItem = SceneKit.Asset<ShopItem>(shopItem),
                shopItemInstance = ItemCard(card.gameObject, true, oneUseOnly, true, label.gameObject),
            };
        }

        // -- The forge: five faces to forge (three of the dearest tier, one of each other), and
        // destroy, duplicate and reroll.
        static GameObject ForgeShopPanelPrefab()
        {
            ForgeShopPanel panel = PanelRoot<ForgeShopPanel>("ForgeShopPanel", "Shop_Forge", out DialogueAntiquarianShopUI shopkeeper);
            Transform offers = SceneParts.Rect("Offers", panel.transform);
            DiceFaceInstance2DForgeShop[] faces = new DiceFaceInstance2DForgeShop[ForgeOffers];
            for (int i = 0; i < faces.Length; i++)
            {
                // The five offers sit in one row, at x 0 to 400.
                GameObject card = SceneParts.Rect("ForgeOffer" + (i + 1), offers).gameObject;
                card.transform.localPosition = new Vector3(i * 100f, 0f, 0f);
                // Face must run before ItemCard. It makes the OneAction and DoubleAction children
                // that ItemCard's Find looks up, and a missing child would make .gameObject throw.
                faces[i] = Face<DiceFaceInstance2DForgeShop>(card);
                Zoomable<RewardZoomableInstance>(card);
                // getReward and oneUseOnly are true, so each offer gives its reward and sells
                // once. Selling hides both action displays along with the price tag.
                ItemCard(card, true, true, false, card.transform.Find("OneAction").gameObject, card.transform.Find("DoubleAction").gameObject);
            }

            Transform fixedItems = SceneParts.Rect("FixedItems", panel.transform);
            // The fixed items form a second row, at y -100 under the offers.
            fixedItems.localPosition = new Vector3(0f, -100f, 0f);
            // Destroy and duplicate sell once each. Reroll passes false for oneUseOnly, so it can
            // be bought again.
            FixedShopItem destroy = FixedItem("DestroyDie", fixedItems, "Shop_DestroyDie", "Shops/DestroyDiceShopItem", true);
            FixedShopItem duplicate = FixedItem("DuplicateDie", fixedItems, "Shop_DuplicateDie", "Shops/DuplicateDiceShopItem", true);
            FixedShopItem shuffle = FixedItem("Reroll", fixedItems, "Shop_Reroll", "Shops/ShuffleShopItem", false);

            // ForgeSparks starts with an empty particle list.
            ParticleEmissionController sparks = SceneKit.Make<ParticleEmissionController>("ForgeSparks", panel.transform)
                .Set("particleSystems", new ParticleSystem[0]);
            // The reroll card's transform and instance are handed to the panel apart from the
            // fixed item list.
            panel.Set("diceFaceInstance2DForgeShops", faces)
                .Set("particleEmissionController", sparks)
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("fixedShopItems", new[] { destroy, duplicate, shuffle })
                .Set("shuffleButtonTransform", shuffle.shopItemInstance.transform)
                .Set("shuffleShopItemInstance", shuffle.shopItemInstance);
            FinishPanel(panel, shopkeeper);
            return panel.gameObject;
        }

        // -- The epic shop: epic dice and star blessings, and reroll.
        static GameObject EpicShopPanelPrefab()
        {
            EpicShopPanel panel = PanelRoot<EpicShopPanel>("EpicShopPanel", "Shop_Epic", out DialogueAntiquarianShopUI shopkeeper);
            Transform diceHolder = SceneParts.Rect("EpicDice", panel.transform);
            DiceRewardInstance[] dice = new DiceRewardInstance[EpicDice];
            for (int i = 0; i < dice.Length; i++)
            {
                GameObject card = SceneParts.Rect("EpicDie" + (i + 1), diceHolder).gameObject;
                // The three dice sit in the top row, at x 0, 100 and 200.
                card.transform.localPosition = new Vector3(i * 100f, 0f, 0f);
                RewardZoomableInstance zoomable = Zoomable<RewardZoomableInstance>(card);
                DicePreview preview = DieCard(SceneParts.Rect("Die", card.transform).gameObject, false);
                GameObject clicker = SceneKit.Make("DiceClicker", card.transform);
                // getReward is false. The die is delivered by the DiceRewardInstance, which raises
                // OnEpicDiceRewardChosen, and the panel hears that event as OnEpicDiceBought.
                ShopItemInstance item = Card(card.AddComponent<ShopItemInstance>(), false, true, false);
                // The instance is marked as a shop card and linked to its price. Once sold, both
                // the price tag made by Card and the die preview are hidden.
                dice[i] = card.AddComponent<DiceRewardInstance>()
                    .Set("outlineImage", SceneKit.Make<Image>("Outline", card.transform))
                    .Set("dicePreview", preview)
                    .Set("diceClicker", clicker)
                    .Set("OnDiceRewardChosen", SceneKit.Asset<DiceEvent>("Events/OnEpicDiceRewardChosen"))
                    .Set("shop", true)
                    .Set("shopItemInstance", item)
                    .Set("gameObjectsToHideWhenBought", new[] { item.transform.Find("PriceTag").gameObject, preview.gameObject });
                // The zoom component is told that this is a shop die card and which instance it
                // shows.
                zoomable.Set("shop", true).Set("dice", true).Set("diceRewardInstance", dice[i]);
            }

            Transform blessingsHolder = SceneParts.Rect("Blessings", panel.transform);
            // The blessings row sits at y -100, and the reroll row below it at -200.
            blessingsHolder.localPosition = new Vector3(0f, -100f, 0f);
            OmenRewardInstance[] blessings = new OmenRewardInstance[Blessings];
            for (int i = 0; i < blessings.Length; i++)
            {
                GameObject card = SceneParts.Rect("Blessing" + (i + 1), blessingsHolder).gameObject;
                card.transform.localPosition = new Vector3(i * 100f, 0f, 0f);
                Zoomable<RewardZoomableInstance>(card);
                ShopItemInstance item = Card(card.AddComponent<ShopItemInstance>(), false, true, false);
                // These cards raise OnOmenRewardChosenShop, which the HUD's OmensPanel listens for
                // in Build. BlessingRewardCard made the Blessing child that the hide list looks
                // up.
                blessings[i] = SceneParts.BlessingRewardCard(card, "Events/OnOmenRewardChosenShop")
                    .Set("shop", true)
                    .Set("gameObjectsToHideWhenBought", new[] { item.transform.Find("PriceTag").gameObject, card.transform.Find("Blessing").gameObject })
                    .Set("shopItemInstance", item);
            }

            Transform fixedItems = SceneParts.Rect("FixedItems", panel.transform);
            fixedItems.localPosition = new Vector3(0f, -200f, 0f);
            FixedShopItem shuffle = FixedItem("Reroll", fixedItems, "Shop_Reroll", "Shops/ShuffleShopItem", false);
            // The panel gets the epic tier, the dice reward lists and its own OmenReward asset to
            // fill the cards with.
            panel.Set("epicDiceRewardInstances", dice)
                .Set("epicDiceShopItem", SceneKit.Asset<ShopItem>("Shops/EpicDiceShopItem"))
                .Set("dicesRewardsListsList", SceneKit.Asset<DicesRewardsListsList>("Lists/DicesRewardsListsList"))
                .Set("epicDiceTier", SceneKit.Asset<DiceTier>("Dice/Tiers/Epic"))
                .Set("playerAllDice", SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool"))
                .Set("omenRewardInstances", blessings)
                .Set("blessingShopItem", SceneKit.Asset<ShopItem>("Shops/BlessingShopItem"))
                .Set("omenReward", SceneKit.Asset<OmenReward>("Shops/EpicShopOmenReward"))
                .Set("fixedShopItems", new[] { shuffle })
                .Set("shuffleButtonTransform", shuffle.shopItemInstance.transform)
                .Set("shuffleShopItemInstance", shuffle.shopItemInstance);
            // A die chosen on this panel's cards comes back as OnEpicDiceBought.
            SceneParts.Listen<DiceListener, UnityDiceEvent>(panel.gameObject, "Events/OnEpicDiceRewardChosen").AddListener(panel.OnEpicDiceBought);
            SceneParts.Listen<BoolListener, UnityBoolEvent>(panel.gameObject, "Events/OnFadeEpicShopCanvas").AddListener(panel.OnFadeEpicShopCanvas);
            FinishPanel(panel, shopkeeper);
            return panel.gameObject;
        }

        // -- The sentinel shop: new sentinels, or (after Upgrades) the upgrade of each sentinel
        // the player has; the cards show the sentinel or its die.
        static GameObject SentinelShopPanelPrefab()
        {
            // The panel has two views, new sentinels and upgrades, switched by a button. The
            // purchase events are fanned out to the HUD's sentinel panels and to every card.
            SentinelShopPanel panel = PanelRoot<SentinelShopPanel>("SentinelShopPanel", "Shop_Sentinel", out DialogueAntiquarianShopUI shopkeeper);
            Transform newHolder = SceneParts.Rect("NewSentinels", panel.transform);
            CompanionRewardInstance[] newSentinels = new CompanionRewardInstance[NewSentinels];
            for (int i = 0; i < newSentinels.Length; i++)
            {
                // SentinelCard places each card by the holder's child count, so the two new
                // sentinels sit at x 0 and 100.
                newSentinels[i] = SentinelCard<NewSentinelShopItemInstance>("NewSentinel" + (i + 1), newHolder, false);
            }
            Transform upgradeHolder = SceneParts.Rect("SentinelUpgrades", panel.transform);
            CompanionRewardInstance[] upgrades = new CompanionRewardInstance[SentinelSlots];
            for (int i = 0; i < upgrades.Length; i++)
            {
                // Upgrade cards use SentinelUpgradeShopItemInstance and the upgrade card type.
                upgrades[i] = SentinelCard<SentinelUpgradeShopItemInstance>("SentinelUpgrade" + (i + 1), upgradeHolder, true);
                // The upgrade cards start hidden. FinishPanel still wires them, because it
                // searches inactive children too.
                upgrades[i].gameObject.SetActive(false);
            }

            Transform fixedItems = SceneParts.Rect("FixedItems", panel.transform);
            // Reroll sits at (0, -100) in this row. The two switch buttons are placed beside it,
            // at x 100 and 200.
            fixedItems.localPosition = new Vector3(0f, -100f, 0f);
            FixedShopItem shuffle = FixedItem("Reroll", fixedItems, "Shop_Reroll", "Shops/ShuffleShopItem", false);

            // Show the sentinels' dice or the sentinels, and switch between new sentinels and upgrades.
            MouseOverButtons showDice = Zoomable<MouseOverButtons>(SceneParts.Rect("ShowDice", panel.transform).gameObject);
            showDice.transform.localPosition = new Vector3(100f, -100f, 0f);
            // The show-dice Button is made here and handed to the switch component.
            Button showDiceButton = showDice.Add<Button>();
            // The switch component flips its text between the Shop_ShowDice and Shop_ShowSentinels
            // keys. It raises OnShowSentinels, which every sentinel card listens for below.
            SwitchBetweenDiceCompanionButton diceOrSentinel = showDice.Add<SwitchBetweenDiceCompanionButton>()
                .Set("showDiceID", "Shop_ShowDice")
                .Set("showSentinelID", "Shop_ShowSentinels")
                .Set("button", showDiceButton)
                .Set("buttonText", SceneParts.Label("Label", showDice.transform, "Shop_ShowDice"))
                .Set("buttonIconImage", SceneKit.Make<Image>("Icon", showDice.transform))
                .Set("mouseOverButtons", showDice)
                .Set("OnShowSentinelsEvent", SceneKit.Asset<BoolEvent>("Events/OnShowSentinels"));
            MouseOverButtons switchUpgrade = Zoomable<MouseOverButtons>(SceneParts.Rect("Upgrades", panel.transform).gameObject);
            switchUpgrade.transform.localPosition = new Vector3(200f, -100f, 0f);
            // The reroll card is handed to this switch as its shuffleSentinelButton.
            SwitchBetweenSentinelUpgradeAndNewSentinelButton upgradeOrNew = switchUpgrade.Add<SwitchBetweenSentinelUpgradeAndNewSentinelButton>()
                .Set("newSentinelID", "Shop_NewSentinels")
                .Set("sentinelUpgradeID", "Shop_SentinelUpgrades")
                .Set("buttonText", SceneParts.Label("Label", switchUpgrade.transform, "Shop_SentinelUpgrades"))
                .Set("buttonIconImage", SceneKit.Make<Image>("Icon", switchUpgrade.transform))
                .Set("mouseOverButtons", switchUpgrade)
                .Set("shuffleSentinelButton", shuffle.shopItemInstance.gameObject);
            Button switchUpgradeButton = switchUpgrade.Add<Button>();
            // The click runs in the order added: the panel switches views, the button's label
            // flips, and the shopkeeper's line answers, before the keys move over.
            switchUpgradeButton.onClick.AddListener(panel.OnSwitchBetweenSentinelUpgradeAndNewSentinelButtonPressed);
            switchUpgradeButton.onClick.AddListener(upgradeOrNew.Pressed);
            switchUpgradeButton.onClick.AddListener(shopkeeper.GetComponent<UnitDialogue>().OnSwitchBetweenSentinelUpgradeAndNewSentinelButtonPressed);
            // The keys move over the cards of the view now shown.
            switchUpgradeButton.onClick.AddListener(panel.KeysOnShownCards);

            // Saiph's lines of the first visit's tutorial.
            GameObject saiph = SceneParts.Speaker("Saiph", panel.transform);
            // The tutorial prefab is built here and held only in the panel's field; it is not
            // pooled.
            panel.Set("newCompanionRewardInstances", newSentinels)
                .Set("companionUpgradeRewardInstances", upgrades)
                .Set("companionReward", SceneKit.Asset<CompanionReward>("Rewards/CompanionReward"))
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("switchBetweenDiceCompanionButton", diceOrSentinel)
                .Set("switchBetweenSentinelUpgradeAndNewSentinelButton", upgradeOrNew)
                .Set("companionsListsList", SceneKit.Asset<CompanionsListsList>("Lists/CompanionsListsList"))
                .Set("currentCompanions", SceneKit.Asset<CurrentCompanions>("Player/CurrentCompanions"))
                .Set("sentinelShopTutorialHandlerPrefab", SentinelShopTutorialPrefab())
                .Set("saiphUnitDialogue", saiph.GetComponent<UnitDialogue>())
                .Set("OnSetBuyingSentinelEvent", SceneKit.Asset<ActionEvent>("Events/OnSetBuyingSentinel"))
                .Set("fixedShopItems", new[] { shuffle })
                .Set("shuffleButtonTransform", shuffle.shopItemInstance.transform)
                .Set("shuffleShopItemInstance", shuffle.shopItemInstance);

            // A bought sentinel joins the player's (in place of the one chosen in the sentinels'
            // preview panel when both slots are taken) and the sentinels beside the player are
            // spawned again from the run's list, and the cards' prices are shown again for the gold
            // left (the choice comes after Buy's refresh); an upgraded one is shown at its new price.
            CurrentCompanions currentCompanions = SceneKit.Asset<CurrentCompanions>("Player/CurrentCompanions");
            // One bought event feeds the sentinel panels, the stored list, the spawn, the reroll
            // cost and every card, in the order added.
            UnityRuntimeCompanionEvent bought = SceneParts.Listen<RuntimeCompanionListener, UnityRuntimeCompanionEvent>(panel.gameObject, "Events/OnSentinelShopCompanionBought");
            // The sentinels' preview panel is found with inactive objects included, and it hears
            // the purchase first.
            bought.AddListener(Object.FindObjectOfType<CompanionPreviewPanel>(true).OnSentinelShopCompanionBought);
            // StoreSentinels ignores the bought sentinel and stores the whole list, after the
            // preview panel has handled the purchase.
            bought.AddListener(currentCompanions.StoreSentinels);
            bought.AddListener(Object.FindObjectOfType<CompanionPanel>(true).SpawnSentinels);
            // The reroll card's cost is refreshed after the sentinels are stored and spawned.
            bought.AddListener(shuffle.shopItemInstance.UpdateCosts);
            SceneParts.Listen<RuntimeCompanionListener, UnityRuntimeCompanionEvent>(panel.gameObject, "Events/OnSentinelShopCompanionUpgraded").AddListener(panel.CompanionUpgraded);
            // Concat visits the new sentinel cards first and then the upgrades.
            foreach (CompanionRewardInstance card in newSentinels.Concat(upgrades))
            {
                // Every card follows OnShowSentinels, so one switch button toggles all the cards
                // between sentinel and die.
                SceneParts.Listen<BoolListener, UnityBoolEvent>(card.gameObject, "Events/OnShowSentinels").AddListener(card.ShowSentinel);
                // Each card's button hears every purchase, not only its own.
                bought.AddListener(card.GetComponent<CompanionRewardButton>().SentinelChosen);
            }
            foreach (CompanionRewardInstance card in upgrades)
            {
                // Only the upgrade cards update their price after an upgrade.
                SceneParts.Listen<RuntimeCompanionListener, UnityRuntimeCompanionEvent>(card.gameObject, "Events/OnSentinelShopCompanionUpgraded").AddListener(card.GetComponent<SentinelUpgradeShopItemInstance>().UpgradedPrice);
            }
            FinishPanel(panel, shopkeeper);
            return panel.gameObject;
        }

        // A sentinel card: the sentinel's name and level, the sentinel or its die, the price, and
        // the marks of a bought or maxed sentinel.
        static CompanionRewardInstance SentinelCard<T>(string name, Transform parent, bool upgrade) where T : ShopItemInstance
        {
            GameObject card = SceneParts.Rect(name, parent).gameObject;
            // The child count is read after the card is added: the first card sits at x 0 and the
            // second at 100.
            card.transform.localPosition = new Vector3((parent.childCount - 1) * 100f, 0f, 0f);
            RewardZoomableInstance zoomable = Zoomable<RewardZoomableInstance>(card);
            // The Sentinel child and the Die preview are the two things a card can show, and
            // ShowSentinel switches between them.
            GameObject sentinel = SceneKit.Make("Sentinel", card.transform);
            DicePreview preview = DieCard(SceneParts.Rect("Die", card.transform).gameObject, false);
            GameObject noCurrentLevelShadow = SceneKit.Make("NoCurrentLevelShadow", card.transform, false);
            // oneUseOnly is !upgrade, so a new sentinel sells once and an upgrade card can be
            // bought again. Set returns T, which keeps the noCurrentLevelShadow field on the same
            // chain.
            T item = Card(card.AddComponent<T>(), false, !upgrade, false).Set("noCurrentLevelShadow", noCurrentLevelShadow);
            // The card type comes from the upgrade flag. The instance raises the shop's bought and
            // upgraded events, not the battle reward's event.
            CompanionRewardInstance instance = card.AddComponent<CompanionRewardInstance>()
                .Set("companionRewardInstanceType", upgrade ? CompanionRewardInstanceType.COMPANIONUPGRADESHOP : CompanionRewardInstanceType.NEWCOMPANIONSHOP)
                .Set("companionGameObject", sentinel)
                .Set("dicePreview", preview)
                .Set("companionNameText", SceneKit.Make<TextMeshProUGUI>("Name", card.transform))
                .Set("companionLevelText", SceneKit.Make<TextMeshProUGUI>("Level", card.transform))
                .Set("gameObjectsToHideWhenBought", new[] { item.transform.Find("PriceTag").gameObject })
                .Set("sentinelPickedGameObject", SceneKit.Make("Bought", card.transform, false))
                .Set("maxLevelGameObject", SceneKit.Make("MaxLevel", card.transform, false))
                .Set("OnCompanionRewardChosen", SceneKit.Asset<RuntimeCompanionEvent>("Events/OnSentinelShopCompanionBought"))
                .Set("OnCompanionUpgraded", SceneKit.Asset<RuntimeCompanionEvent>("Events/OnSentinelShopCompanionUpgraded"));
            // The button is marked as a shop card, is linked to its price and knows whether it is
            // an upgrade card.
            card.AddComponent<CompanionRewardButton>()
                .Set("outlineImage", SceneKit.Make<Image>("Outline", card.transform))
                .Set("companionRewardInstance", instance)
                .Set("shop", true)
                .Set("shopItemInstance", item)
                .Set("companionUpgrade", upgrade);
            // dice is false, which marks this zoom component as a sentinel card rather than a die
            // card.
            zoomable.Set("shop", true).Set("dice", false).Set("companionRewardInstance", instance);
            return instance;
        }

        // The first visit's warning: Saiph's lines over a highlight that moves from the new
        // sentinels to their price and to the upgrades.
        static GameObject SentinelShopTutorialPrefab()
        {
            // Saiph's lines run through one DialogueHandler, with a highlight the handler moves as
            // the zoom moves.
            GameObject root = EngineHost.CreatePrefab("SentinelShopTutorialHandler");
            SentinelShopTutorialHandler tutorial = root.AddComponent<SentinelShopTutorialHandler>();
            InjectedUnitDialogueGetter saiph = root.AddComponent<InjectedUnitDialogueGetter>();
            DialogueHandler dialogueHandler = root.AddComponent<DialogueHandler>();
            // The three sequence paths and the three end callbacks are paired by index, so both
            // arrays must stay the same length; the dialogues array is sized from sequences.
            string[] sequences = { "Shops/Dialogue/SentinelShopTutorial1", "Shops/Dialogue/SentinelShopTutorial2", "Shops/Dialogue/SentinelShopTutorial3" };
            UnityAction[] ends = { tutorial.FirstDialogueSequenceEnded, tutorial.SecondDialogueSequenceEnded, tutorial.ThirdDialogueSequenceEnded };
            Dialogue[] dialogues = new Dialogue[sequences.Length];
            for (int i = 0; i < dialogues.Length; i++)
            {
                // A new UnityEvent for each dialogue makes each sequence's end call only its own
                // callback.
                UnityEvent ended = new UnityEvent();
                ended.AddListener(ends[i]);
                // Each dialogue ends its sequence and hides the box when it ends.
                dialogues[i] = new Dialogue()
                    .Set("unitDialogueGetter", saiph)
                    .Set("dialogueData", SceneKit.Asset<DialogueData>(sequences[i]))
                    .Set("hideDialogueBoxOnEnd", true)
                    .Set("endOfDialogueSequence", true)
                    .Set("OnDialogueSequenceEnded", ended);
            }
            // The handler plays the dialogues in array order.
            dialogueHandler.Set("dialogues", dialogues);

            // The player's press moves the lines on.
            Button next = SceneParts.Rect("DialogueInput", root.transform).gameObject.AddComponent<Button>();
            // A press on the DialogueInput button moves the handler on.
            next.onClick.AddListener(dialogueHandler.OnDialogueInputPressed);
            // The highlight takes the zoom's duration and curve. The tutorial reads the feedback
            // canvas that Build published.
            tutorial.Set("highlightSpriteRenderer", SceneKit.Make<SpriteRenderer>("Highlight", root.transform))
                .Set("highlightDurationReference", SceneKit.Asset<FloatReference>("Variables/ZoomDurationReference"))
                .Set("highlightCurveReference", SceneKit.Asset<AnimationCurveReference>("Variables/ZoomCurveReference"))
                .Set("dialogueHandler", dialogueHandler)
                .Set("saiphInjectedUnitDialogueGetter", saiph)
                .Set("purifyCorruptFeedbackCanvasReference", SceneKit.Asset<CanvasReference>("Variables/PurifyCorruptFeedbackCanvasReference"))
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("OnMovedToNewZoomableInstanceShopReward", SceneKit.Asset<ZoomableInstanceEvent>("Events/OnMovedToNewZoomableInstanceShopReward"));
            return root;
        }

        // ---- The forge's dice pool ----

        // The dice pool the player forges on: a card per die (six a page), each face a button;
        // the face to forge on top, Back, and the confirm canvas the chosen face opens.
        static GameObject ForgeDicePoolCanvasPrefab(PoolHandler pool)
        {
            // The canvas holds a ForgeDicePanel. The panel, its faces and the confirm canvas talk
            // through the face-chosen, confirm, cancel and hide events.
            GameObject root = SceneParts.PanelRoot("ForgeDicePoolCanvas");
            ForgeDicePoolCanvas canvas = root.AddComponent<ForgeDicePoolCanvas>();

            GameObject panelObject = SceneParts.Rect("ForgeDicePanel", root.transform).gameObject;
            // DicePoolHolders makes the places the pooled cards are put into.
            Transform holders = SceneParts.DicePoolHolders(panelObject.transform);
            GameObject faceToForge = SceneParts.Rect("FaceToForge", panelObject.transform).gameObject;
            // The card prefab is built and pooled here, which is why the method takes the pool.
            GameObject cardPrefab = ForgeDicePreviewPrefab();
            pool.AddPool(cardPrefab);

            ForgeDicePanel panel = panelObject.AddComponent<ForgeDicePanel>();
            // Previous, Next and Back call the panel's own paging and back methods.
            Button previous = SceneParts.MakeButton("Previous", panelObject.transform, "DicePool_Previous", panel.GoToPreviousPage);
            Button nextPage = SceneParts.MakeButton("Next", panelObject.transform, "DicePool_Next", panel.GoToNextPage);
            Button back = SceneParts.MakeButton("Back", panelObject.transform, "DicePool_Back", panel.OnBackForgeDicePanelButtonPressed);
            // The panel shows six cards a page. The confirm canvas prefab is built here, once for
            // each forge canvas.
            panel.Set("dicePreviewAmount", 6)
                .Set("enableConfirmCanvasPrefab", true)
                .Set("confirmCanvasPrefab", ConfirmForgeDiceCanvasPrefab())
                .Set("canGoBack", true)
                .Set("dicePreviewPrefab", cardPrefab)
                .Set("dicePreviewHolders", holders)
                .Set("poolNameText", SceneKit.Make<TextMeshProUGUI>("PoolName", panelObject.transform))
                .Set("previousButton", previous.gameObject)
                .Set("backButton", back)
                .Set("nextButton", nextPage.gameObject)
                .Set("pageCounterText", SceneKit.Make<TextMeshProUGUI>("Page", panelObject.transform))
                .Set("actionDescriptionActionOwnerReference", SceneKit.Asset<GameObjectReference>("Variables/ActionDescriptionActionOwnerReference"))
                .Set("dicePreviews", new DicePreview[0])
                .Set("zoomableDicePreviews", new ZoomableDicePreview[0])
                .Set("delayToHideDicePanel", SceneKit.Asset<FloatReference>("Variables/DelayToHideDicePanel"))
                .Set("playerAllDice", SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool"))
                .Set("playerAllDiceTemporary", SceneKit.Asset<PlayerDiceInventoryData>("Player/ForgeDicePoolTemporary"))
                .Set("OnHideForgeDiceOnPoolCanvas", SceneKit.Asset<VoidEvent>("Events/OnHideForgeDiceOnPoolCanvas"))
                .Set("OnShowForgeDiceOnPoolCanvas", SceneKit.Asset<PlayerDiceInventoryDataEvent>("Events/OnShowForgeDiceOnPoolCanvas"))
                .Set("forgeDiceRewardReference", SceneKit.Asset<ForgeDiceRewardReference>("Variables/ForgeDiceRewardReference"))
                .Set("mapHandler", SceneKit.Asset<MapHandler>("Map/MapHandler"))
                .Set("dicesmithingTimeAchievementData", SceneKit.Asset<AchievementData>("Achievements/DicesmithingTimeAchievementData"))
                .Set("diceFaceInstance2DTitle", Face<DiceFaceInstance2D>(faceToForge))
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("OnUpdateCosts", SceneKit.Asset<VoidEvent>("Events/OnUpdateCosts"));
            // The canvas component reaches the forge through the panel set here.
            canvas.Set("forgeDicePanel", panel);

            // All the forge's events are heard on the canvas root and routed to the panel.
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnForgeDiceReward").AddListener(panel.ForgeDiceReward);
            SceneParts.Listen<PlayerDiceInventoryDataListener, UnityPlayerDiceInventoryDataEvent>(root, "Events/OnShowForgeDiceOnPoolCanvas").AddListener(panel.OnShowPoolCanvas);
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnHideForgeDiceOnPoolCanvas").AddListener(panel.HideAllDicePanel);
            SceneParts.Listen<ListDiceListener, UnityListDiceEvent>(root, "Events/OnDiceFaceToForgeChosen").AddListener(panel.OnDiceFaceToForgeChosen);
            SceneParts.Listen<ListDiceListener, UnityListDiceEvent>(root, "Events/OnDiceFaceToForgeConfirm").AddListener(panel.OnDiceFaceToForgeConfirm);
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnCancelForge").AddListener(panel.CancelForge);
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnEscapePress").AddListener(panel.EscapePress);
            return root;
        }

        // A die's card of the forge's pool: its faces are buttons that choose the face to change.
        static GameObject ForgeDicePreviewPrefab()
        {
            GameObject card = EngineHost.CreatePrefab("ForgeDicePreview");
            // The RectTransform is added before DieCard builds the card's children under it.
            card.AddComponent<RectTransform>();
            // Passing true builds every face through ForgeDiceFace, so each face can be clicked to
            // choose it.
            DieCard(card, true);
            DiceCards.Zoomable<ZoomableDicePreview>(card);
            return card;
        }

        // A face of the forge's pool: a button that chooses it as the face to change.
        static DiceFaceInstance2DForge ForgeDiceFace(GameObject owner)
        {
            // The face copies forgeVFX when it is built, which is why Build creates the effect
            // first. The face shakes by 5 for 0.2 and plays the effect after a 0.2 delay.
            DiceFaceInstance2DForge face = Face<DiceFaceInstance2DForge>(owner)
                .Set("forgeDiceRewardReference", SceneKit.Asset<ForgeDiceRewardReference>("Variables/ForgeDiceRewardReference"))
                .Set("OnDiceFaceToForgeChosen", SceneKit.Asset<ListDiceEvent>("Events/OnDiceFaceToForgeChosen"))
                .Set("selectedTransformReference", SceneKit.Asset<TransformReference>("Variables/SelectedForgeFaceTransformReference"))
                .Set("shakeAmount", 5f)
                .Set("shakeDuration", 0.2f)
                .Set("forgeVFXPrefab", forgeVFX)
                .Set("delayToVFX", 0.2f);
            // A click raises the choice through the face's OnDiceFaceToForgeChosen event.
            owner.AddComponent<Button>().onClick.AddListener(face.OnDiceFaceChosen);
            // Every face also hears the choice of any face, as well as confirm, hide and cancel.
            SceneParts.Listen<ListDiceListener, UnityListDiceEvent>(owner, "Events/OnDiceFaceToForgeChosen").AddListener(face.OnDiceFaceToForgeChosenListener);
            SceneParts.Listen<ListDiceListener, UnityListDiceEvent>(owner, "Events/OnDiceFaceToForgeConfirm").AddListener(face.OnDiceFaceToForgeConfirm);
            SceneParts.Listen<VoidListener, UnityVoidEvent>(owner, "Events/OnHideForgeDiceOnPoolCanvas").AddListener(face.HideForgeDicePoolCanvas);
            SceneParts.Listen<VoidListener, UnityVoidEvent>(owner, "Events/OnCancelForge").AddListener(face.CancelForge);
            return face;
        }

        // The forge's confirm: the new face over the chosen one, ConfirmForge and CancelForge.
        static GameObject ConfirmForgeDiceCanvasPrefab()
        {
            GameObject root = SceneParts.PanelRoot("ConfirmForgeDiceCanvas");
            FadeCanvasGroup fade = root.GetComponent<FadeCanvasGroup>();
            ConfirmForgeDiceCanvas confirm = root.AddComponent<ConfirmForgeDiceCanvas>();
            RectTransform panel = SceneParts.Rect("ConfirmForgePanel", root.transform);
            GameObject newFace = SceneParts.Rect("NewFace", panel).gameObject;
            // Confirm and Cancel call the canvas's own buttons, with the Shop_ConfirmForge and
            // Shop_CancelForge keys.
            SceneParts.Zoomable<MouseOverButtons>("ConfirmForge", panel, "Shop_ConfirmForge", confirm.ConfirmButton);
            SceneParts.Zoomable<MouseOverButtons>("CancelForge", panel, "Shop_CancelForge", confirm.CancelButton);
            confirm.Set("fadeCanvasGroup", fade)
                .Set("OnCancelForge", SceneKit.Asset<VoidEvent>("Events/OnCancelForge"))
                .Set("OnDiceFaceToForgeConfirm", SceneKit.Asset<ListDiceEvent>("Events/OnDiceFaceToForgeConfirm"))
                .Set("diceFaceInstance", Face<DiceFaceInstance2D>(newFace))
                .Set("forgeDiceRewardReference", SceneKit.Asset<ForgeDiceRewardReference>("Variables/ForgeDiceRewardReference"))
                .Set("transformPanel", panel)
                .Set("selectedTransformReference", SceneKit.Asset<TransformReference>("Variables/SelectedForgeFaceTransformReference"))
                .Set("delayToHideDicePanel", SceneKit.Asset<FloatReference>("Variables/DelayToHideDicePanel"));
            // The canvas hears the chosen face, and its NewFace face shows the new face over it.
            SceneParts.Listen<ListDiceListener, UnityListDiceEvent>(root, "Events/OnDiceFaceToForgeChosen").AddListener(confirm.OnDiceFaceToForgeChosen);
            return root;
        }

        // ---- The pools of the destroy and duplicate items ----

        // The player's dice pool to pick the die to destroy (or duplicate) from: a card per die,
        // six a page, Back (nothing bought), and the confirm canvas of the picked die, whose
        // confirm hands the die to the reward.
        static GameObject DicePoolCanvasPrefab(string kind, GameObject cardPrefab, UnityAction onBack, UnityAction<Dice> onConfirm)
        {
            GameObject root = SceneParts.PanelRoot(kind + "DicePoolCanvas");
            GameObject panelObject = SceneParts.Rect(kind + "DicePanel", root.transform).gameObject;
            Transform holders = SceneParts.DicePoolHolders(panelObject.transform);

            // The component added is DestroyDuplicateForgeDicePoolPanel, used through its
            // DicePoolPanel type.
            DicePoolPanel panel = panelObject.AddComponent<DestroyDuplicateForgeDicePoolPanel>();
            Button previous = SceneParts.MakeButton("Previous", panelObject.transform, "DicePool_Previous", panel.GoToPreviousPage);
            Button nextPage = SceneParts.MakeButton("Next", panelObject.transform, "DicePool_Next", panel.GoToNextPage);
            // Back calls onBack, the reward asset's cancel, instead of a panel method.
            Button back = SceneParts.MakeButton("Back", panelObject.transform, "DicePool_Back", onBack);
            // The panel shows six cards a page and uses the confirm canvas built with the same
            // kind.
            panel.Set("dicePreviewAmount", 6)
                .Set("enableConfirmCanvasPrefab", true)
                .Set("confirmCanvasPrefab", ConfirmDiceCanvasPrefab(kind, onConfirm))
                .Set("enableConfirmCanvasBackgroundSprite", true)
                .Set("canGoBack", true)
                .Set("dicePreviewPrefab", cardPrefab)
                .Set("dicePreviewHolders", holders)
                .Set("poolNameText", SceneKit.Make<TextMeshProUGUI>("PoolName", panelObject.transform))
                .Set("previousButton", previous.gameObject)
                .Set("backButton", back)
                .Set("nextButton", nextPage.gameObject)
                .Set("pageCounterText", SceneKit.Make<TextMeshProUGUI>("Page", panelObject.transform))
                .Set("actionDescriptionActionOwnerReference", SceneKit.Asset<GameObjectReference>("Variables/ActionDescriptionActionOwnerReference"))
                .Set("dicePreviews", new DicePreview[0])
                .Set("zoomableDicePreviews", new ZoomableDicePreview[0]);

            // The events are named from kind, for example Events/OnShowDuplicateDiceOnPoolCanvas
            // for "Duplicate".
            SceneParts.Listen<PlayerDiceInventoryDataListener, UnityPlayerDiceInventoryDataEvent>(root, "Events/OnShow" + kind + "DiceOnPoolCanvas").AddListener(panel.OnShowPoolCanvas);
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnHide" + kind + "DiceOnPoolCanvas").AddListener(panel.HideAllDicePanel);
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnEscapePress").AddListener(panel.EscapePress);
            return root;
        }

        // The picked die shown big, Confirm and Cancel.
        static GameObject ConfirmDiceCanvasPrefab(string kind, UnityAction<Dice> onConfirm)
        {
            GameObject root = SceneParts.PanelRoot("Confirm" + kind + "DiceCanvas");
            FadeCanvasGroup fade = root.GetComponent<FadeCanvasGroup>();
            ConfirmDiceCanvas confirm = root.AddComponent<ConfirmDiceCanvas>();
            GameObject die = SceneParts.Rect("Die", root.transform).gameObject;
            // DieCard<DicePreviewConfirmDice> adds that component, and the Set below reads it back
            // with GetComponent.
            DieCard<DicePreviewConfirmDice>(die, false);
            SceneParts.Zoomable<MouseOverButtons>("Confirm" + kind, root.transform, "Shop_Confirm" + kind, confirm.ConfirmButton);
            SceneParts.Zoomable<MouseOverButtons>("Cancel" + kind, root.transform, "Shop_Cancel" + kind, confirm.CancelButton);
            confirm.Set("fadeCanvasGroup", fade)
                .Set("dicePreviewConfirmDice", die.GetComponent<DicePreviewConfirmDice>())
                .Set("backgroundImage", root.AddComponent<Image>())
                .Set("OnDiceConfirm", SceneKit.Asset<DiceEvent>("Events/On" + kind + "DiceConfirm"));
            // The canvas raises On{kind}DiceConfirm through its OnDiceConfirm field and listens
            // for the same event on its root, passing the die to onConfirm. For example, Duplicate
            // goes through Events/OnDuplicateDiceConfirm to DuplicateDiceReward.OnDiceConfirm.
            SceneParts.Listen<DiceListener, UnityDiceEvent>(root, "Events/On" + kind + "DiceConfirm").AddListener(onConfirm);
            return root;
        }

        // A die's card of those pools: clicked, it hands its die to the panel's confirm canvas.
        static GameObject PoolDicePreviewPrefab()
        {
            GameObject card = EngineHost.CreatePrefab("PoolDicePreview");
            card.AddComponent<RectTransform>();
            DicePreview preview = DieCard<DicePreview>(card, false);
            DiceCards.Zoomable<ZoomableDicePreview>(card);
            // A click calls ChooseDie, which finds the parent DicePoolPanel's confirm canvas.
            card.AddComponent<Button>().onClick.AddListener(preview.ChooseDie);
            return card;
        }

        // ---- Pieces ----

        // A 2D face (DiceFaceInstance2D or a subclass) on owner: one action's icon and value, or
        // two in the tier's frame, and the forge mark.
        static T Face<T>(GameObject owner) where T : DiceFaceInstance2D => DiceCards.Face<T>(owner, false);

        // A die's card (DicePreview) on owner: name, tier, its six faces (the forge's pool takes
        // faces that choose the face to change) and the spot its 3D die shows at.
        static DicePreview DieCard(GameObject owner, bool forge) => DieCard<DicePreview>(owner, forge);

        static T DieCard<T>(GameObject owner, bool forge) where T : DicePreview
        {
            Transform tier = SceneParts.Rect("Tier", owner.transform);
            Transform faces = SceneParts.Rect("Faces", owner.transform);
            // Every card has six faces, placed at x 0 to 500.
            DiceFaceInstance2D[] faceInstances = new DiceFaceInstance2D[6];
            for (int i = 0; i < faceInstances.Length; i++)
            {
                GameObject face = SceneParts.Rect((forge ? "ForgeFace" : "Face") + (i + 1), faces).gameObject;
                face.transform.localPosition = new Vector3(i * 100f, 0f, 0f);
                // Pool faces that choose the face to change are ForgeDiceFace faces; all others
                // are plain 2D faces.
                faceInstances[i] = forge ? ForgeDiceFace(face) : Face<DiceFaceInstance2D>(face);
            }
            // The tier text sits on the Tier child and its icon under it. The card's Image is
            // reused as the background, or added if there is none.
            return owner.AddComponent<T>()
                .Set("nameText", SceneKit.Make<TextMeshProUGUI>("Name", owner.transform))
                .Set("tierText", tier.gameObject.AddComponent<TextMeshProUGUI>())
                .Set("diceTierImage", SceneKit.Make<Image>("TierIcon", tier))
                .Set("background", owner.GetComponent<Image>() ?? owner.AddComponent<Image>())
                .Set("cardDetailHolder", SceneKit.Make("CardDetail", owner.transform).transform)
                .Set("diceFaceInstance2DPrefabHolder", faces)
                .Set("diceFaceInstance2Ds", faceInstances)
                .Set("dice3DSpawnPosition", SceneKit.Make("Dice3DPosition", owner.transform).transform)
                .Set("diceInstance3D", DiceCards.Dice3DPrefab());
        }

        /// <summary>
        /// Every zoom component here is made through DiceCards.Zoomable.
        /// </summary>
        static T Zoomable<T>(GameObject owner) where T : ZoomableInstance => DiceCards.Zoomable<T>(owner);

        // ---- The responses a scene wires: a component's method with the event's argument left
        // out or a fixed one added, bound to the component so a pooled copy calls its own. ----

        static void Shuffle(this ShopPanel panel, Void _) => panel.OnShuffleRandomShopItems();
        /// <summary>
        /// Takes the OnUpdateCosts event's Void argument, drops it and calls the card's
        /// OnUpdateCosts.
        /// </summary>
        static void UpdateCosts(this ShopItemInstance item, Void _) => item.OnUpdateCosts();
        static void CloseShop(this ShopScenarioProps props, Void _) => props.OnCloseShopButtonPressed();
        /// <summary>
        /// Only a true value, meaning the map is shown, puts the scenery away.
        /// </summary>
        static void StoreOnMap(this ShopScenarioProps props, bool mapShown) { if (mapShown) props.OnGoToMap(); }
        static void ForgeDiceReward(this ForgeDicePanel panel, Void _) => panel.OnForgeDiceReward();
        static void HideAllDicePanel(this DicePoolPanel panel, Void _) => panel.OnHideAllDicePanel();
        static void CancelForge(this ForgeDicePanel panel, Void _) => panel.OnCancelForge();
        static void EscapePress(this DicePoolPanel panel, Void _) => panel.OnEscapePress();
        static void HideForgeDicePoolCanvas(this DiceFaceInstance2DForge face, Void _) => face.OnHideForgeDicePoolCanvas();
        static void CancelForge(this DiceFaceInstance2DForge face, Void _) => face.OnCancelForge();
        /// <summary>
        /// Passing false is the switch's fixed argument for the upgrade button.
        /// </summary>
        static void Pressed(this SwitchBetweenSentinelUpgradeAndNewSentinelButton button) => button.SwitchBetweenDiceCompanionButtonPressed(false);
        /// <summary>
        /// A card is always toggled with the Discovered state.
        /// </summary>
        static void ShowSentinel(this CompanionRewardInstance card, bool showSentinel) => card.ToggleDiceAndCompanion(showSentinel, CompendiumItemState.Discovered);
        static void CompanionUpgraded(this SentinelShopPanel panel, RuntimeCompanion _) => panel.OnCompanionUpgraded();
        /// <summary>
        /// Hands the panel to the InputManager singleton, so the keys move over the cards of the
        /// view now shown.
        /// </summary>
        static void KeysOnShownCards(this SentinelShopPanel panel) => ReferenceSingleton<InputManager>.Instance.InitializeSentinelShopJoystickInput(panel);
        static void UpgradedPrice(this SentinelUpgradeShopItemInstance item, RuntimeCompanion _) => item.CompanionUpgradedUpdateValue();
        static void StoreSentinels(this CurrentCompanions sentinels, RuntimeCompanion _) => sentinels.StoreAllCompanions();
        static void SpawnSentinels(this CompanionPanel panel, RuntimeCompanion _) => panel.OnInitializeCompanions();
        /// <summary>
        /// Each purchase runs the card's OnConfirmCompanionPreviewButtonPressed, with the bought
        /// sentinel left out.
        /// </summary>
        static void SentinelChosen(this CompanionRewardButton card, RuntimeCompanion _) => card.OnConfirmCompanionPreviewButtonPressed();
        static void UpdateCosts(this ShopItemInstance item, RuntimeCompanion _) => item.OnUpdateCosts();

        // A pool card picked: the confirm canvas its panel took from the pool shows its die.
        static void ChooseDie(this DicePreview card) => ((GameObject)SceneKit.Get(card.GetComponentInParent<DicePoolPanel>(), "confirmCanvas")).GetComponent<ConfirmDiceCanvas>().OnDiceChosen(card.ShownDie());

        // The die a card shows: the one its faces were drawn from.
        public static Dice ShownDie(this DicePreview card) => (Dice)SceneKit.Get(card.DiceFaceInstance2Ds[0], "dice");

        // The shopkeeper answers a picked card: the price line and Buy, or "not enough".
        static void ShowPriceLine(this ShopItemInstance item) => item.GetComponentInParent<ShopPanel>().GetComponentInChildren<DialogueAntiquarianShopUI>().OnShopItemInstanceRewardButtonPressed(item.gameObject);
    }
}
