// The battle scene's dice pool viewer: the HUD buttons that open it on the whole pool
// (AllDiceButton), the bag and the discard (DiceBagDiscardButton), and the DicePoolPanel that shows
// the chosen pool's dice six cards a page with the count per tier; hovering a card's face shows
// the face's description (ActionDescriptionPanel). With a gamepad or keyboard,
// AllDicePanelJoystickInput moves over the cards and opens one's faces (DicePreviewJoystickInput).
using Astrea;
using Astrea.GameStates;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static class DicePoolPart
    {
        public static void Build()
        {
            PoolHandler pool = DiceCards.ScenePool();
            DiceCards.MakeTooltipSystems(pool);
            PlayerDiceInventoryDataEvent onShowPool = SceneKit.Asset<PlayerDiceInventoryDataEvent>("Events/OnShowPoolCanvas");

            // The buttons: the whole pool, the bag (draw pool) and the discard.
            RectTransform buttons = SceneParts.Rect("DicePoolButtons");
            PlayerDiceInventoryData dicePool = SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool");
            Button allDice = SceneParts.MakeButton("AllDice", buttons, "DicePool");
            AllDiceButton allDiceButton = allDice.Add<AllDiceButton>()
                .Set("playerAllDice", dicePool)
                .Set("OnShowPoolAllDiceCanvas", onShowPool)
                .Set("purifyOmensHandler", SceneKit.Asset<PurifyOmensHandler>("Battle/Omens/PurifyOmensHandler"));
            allDice.onClick.AddListener(allDiceButton.ShowAllDiceButtonPressed);
            allDice.Add<MouseOverButtons>();
            allDice.Add<AssignZoomableInstance>().Set("zoomableInstanceReference", SceneKit.Asset<ZoomableInstanceReference>("Variables/DicePoolButtonZoomableInstanceReference"));
            SceneParts.OnString(allDice.gameObject, "Events/OnDicePoolChange", _ => allDiceButton.OnPlayerAllDiceChange());
            BagOrDiscard("DrawPool", buttons, SceneKit.Asset<PlayerDiceInventoryData>("Player/DiceBag"), "Events/OnDrawPoolChange", onShowPool);
            BagOrDiscard("DiscardPool", buttons, SceneKit.Asset<PlayerDiceInventoryData>("Player/Discard"), "Events/OnDiscardPoolChange", onShowPool);

            Panel(pool, onShowPool);

            // The gamepad's drivers of the panel and of an opened card, which the InputManager holds.
            SceneKit.Make<AllDicePanelJoystickInput>("AllDicePanelJoystickInput");
            SceneKit.Make<ConfirmDestroyDuplicateForgeRewardJoystickInput>("ConfirmDestroyDuplicateForgeRewardJoystickInput");
            if (Object.FindObjectOfType<DicePreviewJoystickInput>(true) == null) SceneKit.Make<DicePreviewJoystickInput>("DicePreviewJoystickInput");
        }

        // The panel, shown while a pool is open: its name, the count per tier, six cards a page with
        // previous and next, and Back.
        static void Panel(PoolHandler pool, PlayerDiceInventoryDataEvent onShowPool)
        {
            RectTransform canvas = SceneParts.Rect("DicePoolCanvas", null, false);
            canvas.gameObject.AddComponent<Canvas>();
            canvas.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            canvas.gameObject.AddComponent<FadeCanvasGroup>();
            RectTransform panelRect = SceneParts.Rect("DicePoolPanel", canvas);
            TextMeshProUGUI poolName = SceneKit.Make<TextMeshProUGUI>("PoolName", panelRect);

            // The count of dice per tier.
            RectTransform tiers = SceneParts.Rect("DiceTiers", panelRect);
            string[] tierNames = { "Starter", "Safe", "Balanced", "Risky", "Epic", "Hex" };
            DiceTier[] diceTiers = new DiceTier[tierNames.Length];
            DiceTierAmountInstance[] amounts = new DiceTierAmountInstance[tierNames.Length];
            for (int i = 0; i < tierNames.Length; i++)
            {
                diceTiers[i] = SceneKit.Asset<DiceTier>("Dice/Tiers/" + tierNames[i]);
                RectTransform amount = SceneParts.Rect(tierNames[i], tiers);
                amounts[i] = amount.gameObject.AddComponent<DiceTierAmountInstance>()
                    .Set("diceTierImage", SceneKit.Make<Image>("Icon", amount))
                    .Set("diceTierAmountText", amount.gameObject.AddComponent<TextMeshProUGUI>());
            }
            tiers.gameObject.AddComponent<DiceTierAmountPanel>()
                .Set("poolDiceTierAmountHolderRectTransform", tiers)
                .Set("diceTiers", diceTiers)
                .Set("diceTierAmountInstances", amounts);

            // The six spots the cards of a page take.
            RectTransform holders = SceneParts.Rect("Cards", panelRect);
            for (int i = 0; i < 6; i++)
            {
                SceneKit.Make("CardPosition" + i, holders).transform.localPosition = new Vector3((i % 3) * 6f, -(i / 3) * 8f, 0f);
            }
            GameObject cardPrefab = EngineHost.CreatePrefab("PoolDiceCard");
            cardPrefab.AddComponent<RectTransform>();
            DiceCards.FillCard(cardPrefab, false);
            cardPrefab.AddComponent<ZoomableDicePreview>()
                .Set("zoomDurationReference", SceneKit.Asset<FloatReference>("Variables/ZoomDurationReference"))
                .Set("zoomCurveReference", SceneKit.Asset<AnimationCurveReference>("Variables/ZoomCurveReference"))
                .Set("zoomScale", 1.1f);
            pool.AddPool(cardPrefab);

            Button previous = SceneParts.MakeButton("Previous", panelRect, "DicePool_Previous");
            TextMeshProUGUI pageCounter = SceneKit.Make<TextMeshProUGUI>("Page", panelRect);
            Button next = SceneParts.MakeButton("Next", panelRect, "DicePool_Next");
            Button back = SceneParts.MakeButton("Back", panelRect, "DicePool_Back");

            DicePoolPanel panel = panelRect.gameObject.AddComponent<DicePoolPanel>()
                .Set("dicePreviewAmount", 6)
                .Set("checkForCancelButtonUp", true)
                .Set("canGoBack", true)
                .Set("dicePreviewPrefab", cardPrefab)
                .Set("dicePreviewHolders", holders)
                .Set("poolNameText", poolName)
                .Set("previousButton", previous.gameObject)
                .Set("backButton", back)
                .Set("nextButton", next.gameObject)
                .Set("pageCounterText", pageCounter)
                .Set("actionDescriptionActionOwnerReference", SceneKit.Asset<GameObjectReference>("Variables/ActionDescriptionActionOwnerReference"));
            previous.onClick.AddListener(panel.GoToPreviousPage);
            next.onClick.AddListener(panel.GoToNextPage);
            // Back closes it (the gamepad's driver too) and puts the panel away.
            back.onClick.AddListener(panel.OnHideAllDicePanel);
            back.onClick.AddListener(() => ReferenceSingleton<InputManager>.Instance.DisableAllDicePanelJoystickInput(true));
            back.onClick.AddListener(() => canvas.gameObject.SetActive(false));

            // A pool asked for: the panel comes out and shows it.
            PlayerDiceInventoryDataListener listener = SceneKit.Make<PlayerDiceInventoryDataListener>("DicePoolCanvasListener");
            listener.Set("_GameEvent", onShowPool);
            UnityPlayerDiceInventoryDataEvent response = (UnityPlayerDiceInventoryDataEvent)SceneKit.Get(listener, "_UnityEventResponse");
            response.AddListener(_ => canvas.gameObject.SetActive(true));
            response.AddListener(panel.OnShowPoolCanvas);
        }

        // The bag's or the discard's button: open in a battle while it holds dice, its counter
        // shown from the first draw.
        static void BagOrDiscard(string name, Transform parent, PlayerDiceInventoryData dice, string changeEvent, PlayerDiceInventoryDataEvent onShowPool)
        {
            Button button = SceneParts.MakeButton(name, parent, name);
            TextMeshProUGUI counter = SceneKit.Make<TextMeshProUGUI>("Counter", button.transform, false);
            DiceBagDiscardButton bagOrDiscard = button.Add<DiceBagDiscardButton>()
                .Set("button", button)
                .Set("dicePool", dice)
                .Set("counterText", counter.gameObject);
            button.onClick.AddListener(() => onShowPool.Raise(dice));
            SceneParts.OnString(button.gameObject, changeEvent, value =>
            {
                counter.text = value;
                bagOrDiscard.DisableIfNoDiceOrNotOnBattle();
            });
            OnState(button.gameObject, "DrawDicesState", bagOrDiscard.OnEnableDrawPoolAndDiscardCounterText, bagOrDiscard.DisableIfNoDiceOrNotOnBattle);
            OnState(button.gameObject, "EndOfBattleState", bagOrDiscard.OnStartEndOfBattleState);
            OnState(button.gameObject, "PlayerRewardState", bagOrDiscard.OnStartPlayerRewardState);
            OnState(button.gameObject, "MapState", bagOrDiscard.OnStartMapState);
        }

        static void OnState(GameObject owner, string state, params UnityAction[] responses)
        {
            VoidListener listener = owner.AddComponent<VoidListener>().Set("_GameEvent", SceneKit.Asset<GameState>("Battle/States/" + state).OnStateChangeVoidEvent);
            UnityVoidEvent unityEvent = (UnityVoidEvent)SceneKit.Get(listener, "_UnityEventResponse");
            foreach (UnityAction response in responses) unityEvent.AddListener(_ => response());
        }
    }
}
