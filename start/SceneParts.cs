// Pieces the scene builders share: labels read from the string table, buttons with their onClick
// listeners, GameEvent listeners wired to their responses, and the input objects every scene holds.
using Astrea;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

namespace Start
{
    public static class SceneParts
    {
        // The string table LocalizationManager loads; the scenes' fixed labels read it too, as
        // their localized-string components would.
        public const string StringTable = "Battle";

        public static string Text(string key) => LocalizationSettings.StringDatabase.GetLocalizedString(StringTable, key);

        public static TextMeshProUGUI Label(string name, Transform parent, string key, bool active = true)
        {
            TextMeshProUGUI label = Rect(name, parent, active).gameObject.AddComponent<TextMeshProUGUI>();
            label.text = Text(key);
            return label;
        }

        public static Button MakeButton(string name, Transform parent, string key, params UnityAction[] onClick)
        {
            Button button = Rect(name, parent).gameObject.AddComponent<Button>();
            if (key != null) button.Add<TextMeshProUGUI>().text = Text(key);
            foreach (UnityAction action in onClick) button.onClick.AddListener(action);
            return button;
        }

        // A dialogue box on the object: its frames and the typed line.
        public static DialogueBox DialogueBox(GameObject box)
        {
            Transform holder = Rect("Holder", box.transform);
            Transform frame = Rect("Frame", holder);
            TextMeshProUGUI line = SceneKit.Make<TextMeshProUGUI>("Line", holder);
            return box.AddComponent<DialogueBox>()
                .Set("dialogueBoxHolder", holder)
                .Set("frameTransform", frame)
                .Set("defaultFrame", SceneKit.Make("DefaultFrame", frame))
                .Set("warningFrame", SceneKit.Make("WarningFrame", frame, false))
                .Set("dialogueText", line)
                .Set("textAnimatorPlayer", line.Add<Febucci.UI.TextAnimatorPlayer>());
        }

        // A unit that talks in its own dialogue box.
        public static GameObject Speaker(string name, Transform parent)
        {
            GameObject speaker = SceneKit.Make(name, parent);
            speaker.AddComponent<UnitDialogue>()
                .Set("enableDialogueBoxGameObject", true)
                .Set("dialogueBoxGameObject", DialogueBox(Rect("DialogueBox", speaker.transform, false).gameObject));
            speaker.AddComponent<SelfTransformUnitDialogueGetter>();
            return speaker;
        }

        // A panel prefab's root: its canvas (the code that shows it gives it the camera), hidden
        // until its fade shows it.
        public static GameObject PanelRoot(string name)
        {
            GameObject root = EngineHost.CreatePrefab(name);
            root.AddComponent<RectTransform>();
            root.AddComponent<Canvas>();
            root.AddComponent<CanvasGroup>().alpha = 0f;
            root.AddComponent<FadeCanvasGroup>();
            return root;
        }

        // A held blessing's icon (a prefab): its image, glow and counter; hovered, its description.
        public static OmenInstance BlessingIcon(string name)
        {
            GameObject prefab = EngineHost.CreatePrefab(name);
            prefab.AddComponent<RectTransform>();
            Image icon = SceneKit.Make<Image>("Icon", prefab.transform);
            OmenInstance omenInstance = DiceCards.Zoomable<OmenInstance>(prefab, true)
                .Set("omenImage", icon)
                .Set("omenGlowImage", SceneKit.Make<Image>("Glow", prefab.transform))
                .Set("omenCounterText", SceneKit.Make<TextMeshProUGUI>("Counter", prefab.transform))
                .Set("omenImageDOTween", icon.Add<DG.Tweening.DOTweenAnimation>())
                .Set("backgroundImageDOTween", SceneKit.Make<DG.Tweening.DOTweenAnimation>("Background", prefab.transform));
            SceneKit.WirePrefab(prefab);
            return omenInstance;
        }

        // A blessing reward's card on the object: its image, glow, outline and slot arrow; chosen, it
        // raises the given event.
        public static OmenRewardInstance BlessingRewardCard(GameObject card, string chosenEvent)
        {
            return card.AddComponent<OmenRewardInstance>()
                .Set("outlineImage", SceneKit.Make<Image>("Outline", card.transform))
                .Set("OnOmenRewardChosen", SceneKit.Asset<OmenDataEvent>(chosenEvent))
                .Set("omenImage", SceneKit.Make<Image>("Blessing", card.transform))
                .Set("glowImage", SceneKit.Make<Image>("Glow", card.transform))
                .Set("omenClicker", SceneKit.Make("OmenClicker", card.transform, false))
                .Set("omenSlotArrow", SceneKit.Make("SlotArrow", card.transform).transform)
                .Set("dOTweenAnimations", new DG.Tweening.DOTweenAnimation[0])
                .Set("yoyoArrowDOTweenAnimation", card.AddComponent<DG.Tweening.DOTweenAnimation>())
                .Set("gameObjectsToHideWhenBought", new GameObject[0]);
        }

        // A dice pool canvas's panel: the six holders its cards are shown at (returned) and the
        // tier counts.
        public static Transform DicePoolHolders(Transform panel)
        {
            Transform holders = Rect("DicePreviewHolders", panel);
            for (int i = 0; i < 6; i++)
            {
                SceneKit.Make("Holder" + (i + 1), holders).transform.localPosition = new Vector3(i * 300f, 0f, 0f);
            }
            RectTransform tierAmount = Rect("DiceTierAmount", panel);
            tierAmount.gameObject.AddComponent<DiceTierAmountPanel>()
                .Set("poolDiceTierAmountHolderRectTransform", tierAmount)
                .Set("diceTiers", new DiceTier[0])
                .Set("diceTierAmountInstances", new DiceTierAmountInstance[0]);
            return holders;
        }

        public static RectTransform Rect(string name, Transform parent = null, bool active = true)
        {
            return SceneKit.Make(name, parent, active).AddComponent<RectTransform>();
        }

        // A GameEvent listener on owner, its response calling the given methods.
        public static VoidListener OnVoid(GameObject owner, string eventPath, params UnityAction[] responses)
        {
            VoidListener listener = owner.AddComponent<VoidListener>();
            listener.Set("_GameEvent", SceneKit.Asset<VoidEvent>(eventPath));
            UnityVoidEvent unityEvent = (UnityVoidEvent)SceneKit.Get(listener, "_UnityEventResponse");
            foreach (UnityAction response in responses) unityEvent.AddListener(_ => response());
            return listener;
        }

        public static BoolListener OnBool(GameObject owner, string eventPath, UnityAction<bool> response)
        {
            BoolListener listener = owner.AddComponent<BoolListener>();
            listener.Set("_GameEvent", SceneKit.Asset<BoolEvent>(eventPath));
            ((UnityBoolEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(response);
            return listener;
        }

        public static IntListener OnInt(GameObject owner, string eventPath, UnityAction<int> response)
        {
            IntListener listener = owner.AddComponent<IntListener>();
            listener.Set("_GameEvent", SceneKit.Asset<IntEvent>(eventPath));
            ((UnityIntEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(response);
            return listener;
        }

        public static StringListener OnString(GameObject owner, string eventPath, UnityAction<string> response)
        {
            StringListener listener = owner.AddComponent<StringListener>();
            listener.Set("_GameEvent", SceneKit.Asset<StringEvent>(eventPath));
            ((UnityStringEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(response);
            return listener;
        }

        // A GameEvent listener on owner; its response is returned for the methods it calls (on
        // a prefab, methods of the prefab's own tree, so each copy calls its own).
        public static R Listen<L, R>(GameObject owner, string eventPath) where L : Component where R : class
        {
            L listener = owner.AddComponent<L>();
            listener.Set("_GameEvent", SceneKit.Asset<ScriptableObject>(eventPath));
            return (R)SceneKit.Get(listener, "_UnityEventResponse");
        }

        public static GameController GameController => SceneKit.Asset<GameController>("Handlers/GameController");
        public static SaveSystem SaveSystem => SceneKit.Asset<SaveSystem>("Save/SaveSystem");
        public static BoolReference IsJoystickBeingUsed => SceneKit.Asset<BoolReference>("Variables/IsJoystickBeingUsed");

        // What each scene holds for input and shared lookups: the data-asset holder, the
        // coroutine runner, the EventSystem with Rewired's input module, the joystick highlight
        // and the InputManager. Made first so their Awake runs before the scene's own objects.
        public static InputManager MakeSceneSystems()
        {
            SceneKit.Make<AssetsReference>("AssetsReference")
                .Set("gameController", GameController)
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("diceReward", SceneKit.Asset<DiceReward>("Rewards/BattleDiceReward"));
            SceneKit.Make<CoroutineHandler>("CoroutineHandler");
            SceneKit.Make<EventSystem>("EventSystem").Add<RewiredStandaloneInputModule>();

            HighlightCursorCanvas highlightCursorCanvas = Rect("HighlightCursorCanvas").gameObject.AddComponent<HighlightCursorCanvas>();
            RectTransform highlight = Rect("Highlight", highlightCursorCanvas.transform);
            CanvasGroup highlightCanvasGroup = highlight.gameObject.AddComponent<CanvasGroup>();
            highlightCanvasGroup.alpha = 0f;
            highlightCursorCanvas
                .Set("canvas", highlightCursorCanvas.gameObject.AddComponent<Canvas>())
                .Set("highlightRectTransform", highlight)
                .Set("highlightCanvasGroup", highlightCanvasGroup)
                .Set("mainCameraReference", SceneKit.Asset<CameraReference>("Variables/MainCameraReference"));

            return SceneKit.Make<InputManager>("InputManager")
                .Set("saveSystem", SaveSystem)
                .Set("isPaused", SceneKit.Asset<BoolReference>("Variables/IsPaused"))
                .Set("isJoystickBeingUsedBoolReference", IsJoystickBeingUsed)
                .Set("OnInputChangedToMouseToggleObjects", SceneKit.Asset<BoolEvent>("Events/OnInputChangedToMouseToggleObjects"))
                .Set("OnEscapePress", SceneKit.Asset<VoidEvent>("Events/OnEscapePress"))
                .Set("OnUpdateGlyphs", SceneKit.Asset<VoidEvent>("Events/OnUpdateGlyphs"))
                .Set("OnOptionsButtonPressedAlternative", SceneKit.Asset<VoidEvent>("Events/OnOptionsButtonPressedAlternative"))
                .Set("highlightCursorCanvas", highlightCursorCanvas)
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"));
        }

        // A hoverable entry (ZoomableInstance or a subclass) that is also a button.
        public static T Zoomable<T>(string name, Transform parent, string key, params UnityAction[] onClick) where T : ZoomableInstance
        {
            Button button = MakeButton(name, parent, key, onClick);
            return button.Add<T>()
                .Set("zoomDurationReference", SceneKit.Asset<FloatReference>("Variables/ZoomDurationReference"))
                .Set("zoomCurveReference", SceneKit.Asset<AnimationCurveReference>("Variables/ZoomCurveReference"))
                .Set("zoomScale", 1.1f);
        }
    }
}
