// The main menu's Compendium screen: the CompendiumCanvas in the CompendiumPanel the menu
// item opens, with three tabs: the dice (DiceCanvas: the list filtered by character and by tier or
// name order, a DiceItem per die, the clicked die's card), the blessings (BlessingsCanvas, an
// OmenInstance per blessing) and the sentinels (SentinelsCanvas, a SentinelItem per sentinel and the
// clicked one's card). Each item shows the discovered, locked or undiscovered state of its data.
// The canvases are filled when the panel first opens (its Start), as the game fills them once per
// main-menu load.
// DiceCards holds what the dice cards share with the run's dice pool viewer: the card, its 2D
// faces, the 3D die it shows and the face-description tooltip.
using Astrea;
using GalreNia.Events;
using GalreNia.Variables;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Builds the compendium's three tabs on an existing panel and links them to each other, to the
    /// menu item and to the panel's Back button. Build is the entry point; the private builders
    /// each return their tab's canvas component so Build can hand all three to CompendiumCanvas and
    /// to the tab buttons.
    /// </summary>
    public static class CompendiumScreen
    {
        /// <summary>
        /// The panel needs a child named "Back" with a Button. Without it, root.Find returns null
        /// and the listener line throws. The pool and tooltip systems come first because the dice
        /// tab registers its item prefab with that pool, and every zoomable item refers to the
        /// cached tooltip prefab that MakeTooltipSystems also adds to the pool.
        /// </summary>
        public static void Build(GameObject panel, GameObject menuItem)
        {
            Transform root = panel.transform;
            // Reuses a PoolHandler already in the scene, so the compendium and any other caller in
            // one scene share a single pool.
            PoolHandler pool = DiceCards.ScenePool();
            DiceCards.MakeTooltipSystems(pool);

            // The builders must run before the "DiceCanvas/DiceItemListener" lookup below, because
            // BuildDice creates that child.
            DiceCanvas dice = BuildDice(root, pool);
            BlessingsCanvas blessings = BuildBlessings(root);
            SentinelsCanvas sentinels = BuildSentinels(root);

            // The panel's own canvas; the blessings and sentinels tabs are put away once filled,
            // leaving the dice tab open.
            CompendiumCanvas compendium = panel.AddComponent<CompendiumCanvas>()
                .Set("compendiumCanvasCanvas", panel.AddComponent<Canvas>())
                .Set("compendiumPanel", panel)
                .Set("compendiumItemsCanvasToDisable", new[] { blessings.GetComponent<Canvas>(), sentinels.GetComponent<Canvas>() })
                .Set("diceCanvas", dice)
                .Set("blessingsCanvas", blessings)
                .Set("sentinelsCanvas", sentinels);

            // The tabs: each shows its canvas and hides the others.
            GameObject diceListener = root.Find("DiceCanvas/DiceItemListener").gameObject;
            // The order matters: index 0 is dice, 1 is blessings and 2 is sentinels, matching the
            // three buttons and the initial Show(tabs[0]).
            GameObject[] tabs = { dice.gameObject, blessings.gameObject, sentinels.gameObject };
            // Show makes a closure that sets each tab active only if it is the given one. For
            // example, Show(tabs[1]) leaves BlessingsCanvas active and DiceCanvas and
            // SentinelsCanvas inactive. It touches only the three tab objects, never their
            // children.
            UnityAction Show(GameObject tab) => () => { foreach (GameObject t in tabs) t.SetActive(t == tab); };
            // The responses are passed in this order: the other two tabs are told first, then the
            // tabs switch. The dice item listener is set active on its own because Show only sets
            // the tab objects, and a child whose own flag is cleared stays inactive under an
            // active parent. DiceTabPressed runs last, with the tab already shown.
            SceneParts.MakeButton("DiceTab", root, "Dice",
                blessings.OtherTabPressed, sentinels.OtherTabPressed, Show(tabs[0]), () => diceListener.SetActive(true), dice.DiceTabPressed);
            // As for the dice tab: the other two tabs hear OtherTabPressed before the switch, and
            // the blessings tab hears its own press after it.
            SceneParts.MakeButton("BlessingsTab", root, "Blessings",
                dice.OtherTabPressed, sentinels.OtherTabPressed, Show(tabs[1]), blessings.BlessingsTabPressed);
            // Same pattern for sentinels. This button does not touch the dice item listener; only
            // the dice button sets it active.
            SceneParts.MakeButton("SentinelsTab", root, "Sentinels",
                dice.OtherTabPressed, blessings.OtherTabPressed, Show(tabs[2]), sentinels.SentinelsTabPressed);

            // Only the blessings and sentinels tabs react to a language change here; the dice tab
            // has no response on this event.
            SceneParts.OnVoid(panel, "Events/OnLanguageChanged", blessings.OnLanguageChanged, sentinels.OnLanguageChanged);

            // The menu item and the Back button tell the dice tab the compendium opened or closed.
            menuItem.GetComponent<Button>().onClick.AddListener(dice.OnCompendiumButtonPressed);
            // Find returns null when the panel has no "Back" child, and GetComponent on it would
            // then throw.
            root.Find("Back").GetComponent<Button>().onClick.AddListener(dice.OnCompendiumBackButtonPressed);

            // Filled when the panel first opens; then the dice tab is the one shown.
            UnityEvent initialize = new UnityEvent();
            // Listeners run in the order they were added, so the canvases are filled before the
            // tabs switch.
            initialize.AddListener(compendium.OnInitializeGameStatsAndCompendium);
            // After filling, the dice tab is shown and the other two tab objects are deactivated.
            // A later tab press reactivates one of them through Show.
            initialize.AddListener(Show(tabs[0]));
            // Setting invokeOnStart makes the UnityEventInstance raise the event from its own
            // Start, so filling waits until the panel's components first start rather than
            // happening during this build.
            panel.AddComponent<UnityEventInstance>().Set("Event", initialize).Set("invokeOnStart", true);
            // Filled with the scene, as CompendiumCanvas.Awake expects; its canvases hide it until opened.
            panel.SetActive(true);
        }

        /// <summary>
        /// Builds the dice tab: two filter dropdowns, a scrolling list of pooled DiceItem entries,
        /// the preview card of the clicked die, and a listener object that routes the items' events
        /// back to DiceCanvas.
        /// </summary>
        static DiceCanvas BuildDice(Transform root, PoolHandler pool)
        {
            RectTransform tab = SceneParts.Rect("DiceCanvas", root);
            Canvas canvas = tab.gameObject.AddComponent<Canvas>();
            TextMeshProUGUI title = SceneKit.Make<TextMeshProUGUI>("Title", tab);
            TMP_Dropdown characterFilter = SceneKit.Make<TMP_Dropdown>("CharacterFilter", tab);
            TMP_Dropdown tierFilter = SceneKit.Make<TMP_Dropdown>("TierFilter", tab);
            TextMeshProUGUI subTitle = SceneKit.Make<TextMeshProUGUI>("SubTitle", tab);
            RectTransform content = SceneParts.Rect("DiceList", tab);
            Scrollbar scrollbar = SceneKit.Make<Scrollbar>("Scrollbar", tab);

            // The clicked die's card, fading in and out.
            RectTransform previewRoot = SceneParts.Rect("DicePreview", tab);
            // The CanvasGroup is added before the FadeCanvasGroup on the same object, so it is
            // already there when the fade component is added.
            previewRoot.gameObject.AddComponent<CanvasGroup>();
            // Made with compendium set to true, unlike a card of the run's dice pool viewer. It
            // starts inactive and stays so until a die is picked.
            DicePreview card = DiceCards.MakeCard(previewRoot, "Card", true);
            card.gameObject.SetActive(false);
            CompendiumDicePreview preview = previewRoot.gameObject.AddComponent<CompendiumDicePreview>()
                .Set("dicePreview", card)
                .Set("fadeCanvasGroup", previewRoot.gameObject.AddComponent<FadeCanvasGroup>());

            // The item prefab is registered with the shared pool, so list entries can be taken
            // from the pool rather than built each time.
            DiceItem itemPrefab = MakeDiceItemPrefab();
            pool.AddPool(itemPrefab.gameObject);

            // The orionNotRewardDices field gets an empty array rather than null, so code that
            // loops over it sees zero entries.
            DiceCanvas diceCanvas = tab.gameObject.AddComponent<DiceCanvas>()
                .Set("previewCanvas", preview)
                .Set("diceCanvasCanvas", canvas)
                .Set("prefabDiceItem", itemPrefab)
                .Set("content", content)
                .Set("title", title)
                .Set("subTitle", subTitle)
                .Set("tierOrder", SceneKit.Asset<DiceTiersList>("Dice/Tiers/DiceTiersList"))
                .Set("charactersOrder", SceneKit.Asset<CharactersList>("Compendium/CompendiumCharacters"))
                .Set("hexDices", SceneKit.Asset<HexDiceList>("Lists/HexDiceList"))
                .Set("allDicesRewards", SceneKit.Asset<DicesRewardsListsList>("Lists/DicesRewardsListsList"))
                .Set("allPlayerDicesList", SceneKit.Asset<AllPlayerDicesList>("Lists/AllPlayerDicesList"))
                .Set("orionSolarCradle", SceneKit.Asset<PlayerDice>("Dice/Player/SolarCradleDie"))
                .Set("orionNotRewardDices", new PlayerDice[0])
                .Set("listDiceDropdown", characterFilter)
                .Set("tierDropdown", tierFilter)
                .Set("scrollbar", scrollbar)
                .Set("mouseOverDelay", SceneKit.Asset<FloatReference>("Variables/MouseOverDelayReference"));
            // The dropdowns pass their new option index straight to the canvas's filter methods.
            characterFilter.onValueChanged.AddListener(diceCanvas.LoadCharacterDiceFilter);
            // Filtering by tier and by character are separate listeners, so each dropdown changes
            // only its own filter.
            tierFilter.onValueChanged.AddListener(diceCanvas.LoadTierFilter);

            // The items' selection and hover reach the canvas through their events.
            GameObject listener = SceneKit.Make("DiceItemListener", tab);
            // The listener lives under the dice tab, so hiding the tab also hides the object that
            // receives the items' selection and hover events.
            OnDiceItem(listener, "Events/OnSelectDiceItem", diceCanvas.OnSelectDiceItem);
            // Hovering an item raises an event carrying the DiceItem, which is routed to
            // DiceCanvas.OnMouseOverDiceItem. Leaving an item raises a parameterless event
            // instead, handled on the next line.
            OnDiceItem(listener, "Events/OnMouseOverDiceItem", diceCanvas.OnMouseOverDiceItem);
            SceneParts.OnVoid(listener, "Events/OnMouseExitDiceItem", diceCanvas.OnMouseExitDiceItem);
            // The canvas keeps a reference to its listener object. The dice tab button also
            // reactivates this object by its path.
            diceCanvas.Set("canvasDiceListener", listener);
            return diceCanvas;
        }

        // A die's entry: its name (or "??????"), the locked and forged icons; a click selects it.
        static DiceItem MakeDiceItemPrefab()
        {
            // EngineHost.CreatePrefab makes the template that the pool copies. The RectTransform
            // is added first, so the entry lays out as UI when pooled under the list's content.
            GameObject prefab = EngineHost.CreatePrefab("DiceItem");
            prefab.AddComponent<RectTransform>();
            Button button = prefab.AddComponent<Button>();
            GameObject lockedIcon = SceneKit.Make("LockedIcon", prefab.transform);
            GameObject forgedIcon = SceneKit.Make("ForgedIcon", prefab.transform);
            // Zoomable is called without a tooltip, so hovering an entry zooms it but shows no
            // face tooltip. The 0.1 duration and the three event assets are set on the template
            // and so are shared by every copy.
            DiceItem item = DiceCards.Zoomable<DiceItem>(prefab)
                .Set("duration", 0.1f)
                .Set("lockedIcon", lockedIcon)
                .Set("forgedIcon", forgedIcon)
                .Set("nameTMP", SceneKit.Make<TextMeshProUGUI>("Name", prefab.transform))
                .Set("lockedButtonDescriptionData", SceneKit.Asset<ButtonDescriptionData>("Compendium/CompendiumLockedDescription"))
                .Set("undiscoveredButtonDescriptionData", SceneKit.Asset<ButtonDescriptionData>("Compendium/CompendiumUndiscoveredDescription"))
                .Set("OnSelectDiceItem", SceneKit.Asset<DiceItemEvent>("Events/OnSelectDiceItem"))
                .Set("OnMouseOverDiceItem", SceneKit.Asset<DiceItemEvent>("Events/OnMouseOverDiceItem"))
                .Set("OnMouseExitDiceItem", SceneKit.Asset<VoidEvent>("Events/OnMouseExitDiceItem"));
            // The Button's click calls the item's own OnClick, which has the select event asset
            // set on the line above.
            button.onClick.AddListener(item.OnClick);
            return item;
        }

        /// <summary>
        /// Builds the blessings tab. Its only item template is one OmenInstance, which the
        /// BlessingsCanvas fills from the lists in OmensListsList.
        /// </summary>
        static BlessingsCanvas BuildBlessings(Transform root)
        {
            RectTransform tab = SceneParts.Rect("BlessingsCanvas", root);

            // A blessing's icon: its description shows on hover; the counter stays hidden here.
            OmenInstance omenInstance = SceneParts.BlessingIcon("CompendiumOmenInstance")
                .Set("compendium", true)
                .Set("upAlignment", true);
            // Its discovery state, as a die's entry shows it: the name (or "??????"), the locked icon
            // and the tooltips of a blessing not met yet.
            omenInstance
                .Set("omenNameText", SceneKit.Make<TextMeshProUGUI>("Name", omenInstance.transform))
                .Set("lockedIcon", SceneKit.Make("LockedIcon", omenInstance.transform))
                .Set("lockedButtonDescriptionData", SceneKit.Asset<ButtonDescriptionData>("Compendium/CompendiumLockedDescription"))
                .Set("undiscoveredButtonDescriptionData", SceneKit.Asset<ButtonDescriptionData>("Compendium/CompendiumUndiscoveredDescription"));

            // The Canvas is added here and also given to CompendiumScreen.Build's list of canvases
            // to disable once filled.
            return tab.gameObject.AddComponent<BlessingsCanvas>()
                .Set("blessingsCanvasCanvas", tab.gameObject.AddComponent<Canvas>())
                .Set("content", SceneParts.Rect("BlessingsList", tab))
                .Set("title", SceneKit.Make<TextMeshProUGUI>("Title", tab))
                .Set("prefabOmenInstance", omenInstance)
                .Set("omensListsList", SceneKit.Asset<OmensListsList>("Lists/OmensListsList"));
        }

        /// <summary>
        /// Builds the sentinels tab: a list of SentinelItem entries, and a preview that reuses a
        /// die card with the sentinel's name and level. The select event reaches the canvas through
        /// a SentinelItemListener on the tab itself.
        /// </summary>
        static SentinelsCanvas BuildSentinels(Transform root)
        {
            RectTransform tab = SceneParts.Rect("SentinelsCanvas", root);
            TextMeshProUGUI title = SceneKit.Make<TextMeshProUGUI>("Title", tab);
            RectTransform content = SceneParts.Rect("SentinelsList", tab);

            // The clicked sentinel's card: its die's card.
            RectTransform previewRoot = SceneParts.Rect("SentinelPreview", tab);
            // As for the dice tab, the card is made for the compendium and stays inactive until a
            // sentinel is picked.
            DicePreview card = DiceCards.MakeCard(previewRoot, "Card", true);
            card.gameObject.SetActive(false);
            CompanionRewardInstance preview = previewRoot.gameObject.AddComponent<CompanionRewardInstance>()
                .Set("dicePreview", card)
                .Set("companionNameText", SceneKit.Make<TextMeshProUGUI>("Name", previewRoot))
                .Set("companionLevelText", SceneKit.Make<TextMeshProUGUI>("Level", previewRoot));

            // A sentinel's entry: its name (or "??????") and the locked icon; a click selects it.
            GameObject prefab = EngineHost.CreatePrefab("SentinelItem");
            // Built like the dice entry's template: a RectTransform, then a Button whose click
            // calls the item's OnClick.
            prefab.AddComponent<RectTransform>();
            Button button = prefab.AddComponent<Button>();
            // The entry carries events for selection, hover, leaving and the runtime companion
            // preview, plus the same locked and undiscovered description assets as the dice and
            // blessing entries.
            SentinelItem item = DiceCards.Zoomable<SentinelItem>(prefab)
                .Set("duration", 0.1f)
                .Set("lockedIcon", SceneKit.Make("LockedIcon", prefab.transform))
                .Set("nameTMP", SceneKit.Make<TextMeshProUGUI>("Name", prefab.transform))
                .Set("OnSelectSentinelItem", SceneKit.Asset<SentinelItemEvent>("Events/OnSelectSentinelItem"))
                .Set("onShowRuntimeCompanionPreview", SceneKit.Asset<RuntimeCompanionEvent>("Events/OnShowRuntimeCompanionPreview"))
                .Set("lockedButtonDescriptionData", SceneKit.Asset<ButtonDescriptionData>("Compendium/CompendiumLockedDescription"))
                .Set("undiscoveredButtonDescriptionData", SceneKit.Asset<ButtonDescriptionData>("Compendium/CompendiumUndiscoveredDescription"))
                .Set("OnMouseOverSentinelItem", SceneKit.Asset<SentinelItemEvent>("Events/OnMouseOverSentinelItem"))
                .Set("OnMouseExitSentinelItem", SceneKit.Asset<VoidEvent>("Events/OnMouseExitSentinelItem"));
            // The click goes to OnClick, which has the OnSelectSentinelItem asset set above.
            button.onClick.AddListener(item.OnClick);

            // The sentinel preview built above is handed to the canvas together with the entry
            // template.
            SentinelsCanvas sentinelsCanvas = tab.gameObject.AddComponent<SentinelsCanvas>()
                .Set("sentinelsCanvasCanvas", tab.gameObject.AddComponent<Canvas>())
                .Set("content", content)
                .Set("title", title)
                .Set("sentinelPreview", preview)
                .Set("prefabSentinelItem", item)
                .Set("companionsListsList", SceneKit.Asset<CompanionsListsList>("Lists/CompanionsListsList"));

            // The listener is put on the tab object itself, so it is active only while the
            // sentinels tab is. Only the selection event is routed to the canvas here.
            SentinelItemListener listener = tab.gameObject.AddComponent<SentinelItemListener>();
            // The listener's game event is the same asset the entries raise on click. The response
            // added on the next line is what links the two.
            listener.Set("_GameEvent", SceneKit.Asset<SentinelItemEvent>("Events/OnSelectSentinelItem"));
            ((UnitySentinelItemEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(sentinelsCanvas.OnSelectSentinelItem);
            // The returned component gives Build the tab's OtherTabPressed, SentinelsTabPressed
            // and OnLanguageChanged responses.
            return sentinelsCanvas;
        }

        /// <summary>
        /// Adds a DiceItemListener to the owner, points it at the event asset at eventPath, and
        /// appends the response to the listener's UnityEvent. SceneKit.Get returns a plain object,
        /// so the result is cast, and the cast throws if the field holds another type.
        /// </summary>
        static void OnDiceItem(GameObject owner, string eventPath, UnityAction<DiceItem> response)
        {
            DiceItemListener listener = owner.AddComponent<DiceItemListener>();
            listener.Set("_GameEvent", SceneKit.Asset<DiceItemEvent>(eventPath));
            ((UnityDiceItemEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(response);
        }
    }

    // The pieces a die's card is made of, shared by the compendium and the run's dice pool viewer.
    public static class DiceCards
    {
        // The scene's pool, made once whoever asks first.
        public static PoolHandler ScenePool()
        {
            // FindObjectOfType without includeInactive only finds a PoolHandler on an active
            // object.
            PoolHandler pool = Object.FindObjectOfType<PoolHandler>();
            // The conditional is used instead of ??, because ?? skips UnityEngine.Object's
            // overloaded null check and would miss a destroyed but still referenced pool.
            return pool != null ? pool : SceneKit.Make<PoolHandler>("PoolHandler");
        }

        // What the face tooltips need in the scene: the camera they are placed by and the tooltip
        // canvas they show on (each published to its reference asset), and the pooled tooltip with
        // its tag entries.
        public static void MakeTooltipSystems(PoolHandler pool)
        {
            // A camera is made only when no active Camera exists. An existing camera is left as it
            // is and does not get an AssignCamera here.
            if (Object.FindObjectOfType<Camera>() == null)
            {
                Camera camera = SceneKit.Make<Camera>("MainCamera");
                camera.gameObject.AddComponent<AssignCamera>()
                    .Set("cameraReference", SceneKit.Asset<CameraReference>("Variables/MainCameraReference"))
                    .Set("cam", camera);
            }
            // The reference asset is loaded even when the canvas already exists, but it is only
            // handed to a new canvas's AssignCanvas.
            CanvasReference tooltipCanvasReference = SceneKit.Asset<CanvasReference>("Variables/TooltipCanvasReference");
            // GameObject.Find looks up active objects by name only, so an inactive TooltipCanvas
            // does not count and a second one would be made.
            if (GameObject.Find("TooltipCanvas") == null)
            {
                Canvas tooltipCanvas = SceneParts.Rect("TooltipCanvas").gameObject.AddComponent<Canvas>();
                tooltipCanvas.gameObject.AddComponent<AssignCanvas>()
                    .Set("canvasReference", tooltipCanvasReference)
                    .Set("canvas", tooltipCanvas);
            }
            // Both prefabs come from static caches, so every call gives the pool the same two
            // templates.
            pool.AddPool(TooltipPrefab());
            pool.AddPool(TagPrefab());
        }

        /// <summary>
        /// The tooltip template's name is public, unlike TagName, so code outside this class can
        /// refer to it.
        /// </summary>
        public const string TooltipName = "ActionDescriptionPanel";
        const string TagName = "TagDescription";

        /// <summary>
        /// These static caches hold each template from first use onward, across every card and
        /// scene. A template that has been destroyed compares equal to null under Unity's check, so
        /// the getter builds a new one.
        /// </summary>
        static GameObject tooltipPrefab, tagPrefab, dice3DPrefab;

        // The face tooltip: the action's name and description, a second action's, and one entry per
        // tag, effect or action it mentions; the entries past its height go to a column beside it.
        static GameObject TooltipPrefab()
        {
            // Returns the cached template when there is one, so the tooltip is built only once.
            if (tooltipPrefab != null) return tooltipPrefab;
            GameObject prefab = EngineHost.CreatePrefab(TooltipName);
            prefab.AddComponent<RectTransform>();
            // Only the main description gets the type header. Its "Tags" child receives the tag
            // entries up to the fitted height.
            ActionDescriptionInstance main = Description(prefab.transform, "Description", false, true);
            Transform tags = SceneParts.Rect("Tags", main.transform);
            ActionDescriptionInstance second = Description(prefab.transform, "SecondDescription", false, false);
            // ExtraTags is the column beside the tooltip that takes the entries past the main
            // description's height, and the main description is given it on the next line.
            ActionDescriptionInstance extraTags = Description(prefab.transform, "ExtraTags", false, false);
            main.Set("enableActionDescriptionInstanceExtraTags", true).Set("actionDescriptionInstanceExtraTags", extraTags);
            // The size fitter sits on the main description, so that part is what grows with its
            // entries, up to the fitter's limits.
            ContentSizeFitterWithMaxMinSize fitter = main.gameObject.AddComponent<ContentSizeFitterWithMaxMinSize>();

            ActionDescriptionPanel panel = prefab.AddComponent<ActionDescriptionPanel>();
            // The positioner is given the four anchor children and the tooltip canvas reference,
            // which it uses to place the panel around the hovered piece.
            ActionDescriptionInstancePositioner positioner = SceneKit.Make<ActionDescriptionInstancePositioner>("Positioner", prefab.transform)
                .Set("actionDescriptionInstance", main)
                .Set("actionDescriptionInstanceExtraTags", extraTags.gameObject)
                .Set("actionDescriptionPanel", panel)
                .Set("topAnchorPoint", SceneKit.Make("TopAnchor", prefab.transform).transform)
                .Set("bottomAnchorPoint", SceneKit.Make("BottomAnchor", prefab.transform).transform)
                .Set("rightAnchorPoint", SceneKit.Make("RightAnchor", prefab.transform).transform)
                .Set("leftAnchorPoint", SceneKit.Make("LeftAnchor", prefab.transform).transform)
                .Set("tooltipCanvas", SceneKit.Asset<CanvasReference>("Variables/TooltipCanvasReference"));
            // The panel takes the tag template from TagPrefab, so the tooltip and the pool share
            // one cached tag object.
            panel
                .Set("actionDescriptionInstance", main)
                .Set("secondActionDescriptionInstance", second)
                .Set("actionDescriptionInstancePositioner", positioner)
                .Set("actionDescriptionInstanceExtraTags", extraTags)
                .Set("contentSizeFitterWithMaxMinSize", fitter)
                .Set("tagDescriptionPrefab", TagPrefab())
                .Set("tagDescriptionHolder", tags)
                .Set("mainCameraReference", SceneKit.Asset<CameraReference>("Variables/MainCameraReference"))
                .Set("diceTossingCameraReference", SceneKit.Asset<CameraReference>("Variables/DiceTossingCameraReference"))
                .Set("dicePreviewCameraReference", SceneKit.Asset<CameraReference>("Variables/DicePreviewCameraReference"))
                .Set("tooltipCanvas", SceneKit.Asset<CanvasReference>("Variables/TooltipCanvasReference"));
            // Assigns the cache and returns the template in one step; later calls return at the
            // check at the top.
            return tooltipPrefab = prefab;
        }

        // A tag, effect or mentioned action's entry of the tooltip.
        static GameObject TagPrefab()
        {
            // The tag entry is an ActionDescriptionInstance on the template root itself, because
            // it is called with a null name. It is marked as a tag and has no header.
            if (tagPrefab != null) return tagPrefab;
            GameObject prefab = EngineHost.CreatePrefab(TagName);
            Description(prefab.transform, null, true, false);
            return tagPrefab = prefab;
        }

        // An ActionDescriptionInstance on a new child (or on parent itself when name is null): icon,
        // name, description and, for the main one, its type header.
        static ActionDescriptionInstance Description(Transform parent, string name, bool tag, bool header)
        {
            // With a null name the parent itself becomes the owner, as for the tag template.
            // Otherwise a new child RectTransform with that name is the owner.
            GameObject owner = name == null ? parent.gameObject : SceneParts.Rect(name, parent).gameObject;
            // A new child from SceneParts.Rect already has a RectTransform. This line only matters
            // when the owner is the parent, for example the tag template's bare root.
            if (owner.GetComponent<RectTransform>() == null) owner.AddComponent<RectTransform>();
            RectTransform spriteHolder = SceneParts.Rect("Icon", owner.transform);
            // Each description fades its CanvasGroup linearly over 0.1 seconds, and its
            // TintWordHandler sits on the same object.
            ActionDescriptionInstance instance = owner.AddComponent<ActionDescriptionInstance>()
                .Set("actionSpriteHolder", spriteHolder.gameObject)
                .Set("actionSprite", spriteHolder.gameObject.AddComponent<Image>())
                .Set("actionNameText", SceneParts.Rect("Name", owner.transform).gameObject.AddComponent<TextMeshProUGUI>())
                .Set("tagDescriptionInstance", tag)
                .Set("actionDescriptionText", SceneParts.Rect("Text", owner.transform).gameObject.AddComponent<TextMeshProUGUI>())
                .Set("enableCanvasGroup", true)
                .Set("canvasGroup", owner.AddComponent<CanvasGroup>())
                .Set("fadeDuration", 0.1f)
                .Set("fadeCurve", CoroutineUtility.LinearCurve())
                .Set("tintWordHandler", owner.AddComponent<TintWordHandler>());
            // Only the tooltip's main description asks for a header, so only it shows the action
            // type text.
            if (header)
            {
                GameObject headerObject = SceneKit.Make("Header", owner.transform);
                GameObject typeHolder = SceneKit.Make("Type", headerObject.transform);
                instance
                    .Set("enableInstanceTypeText", true)
                    .Set("headerGameObject", headerObject)
                    .Set("instanceTypeTextHolderGameObject", typeHolder)
                    .Set("instanceTypeText", SceneParts.Rect("TypeText", typeHolder.transform).gameObject.AddComponent<TextMeshProUGUI>());
            }
            return instance;
        }

        // A hoverable piece with the zoom and, when asked, the face tooltip.
        public static T Zoomable<T>(GameObject owner, bool tooltip = false) where T : ZoomableInstance
        {
            // The zoom enlarges the piece to 1.1 times, for example 100 units wide becomes 110.
            // Every zoomable gets the tooltip template and a TooltipPosition child, even when the
            // tooltip stays off.
            T zoomable = owner.AddComponent<T>()
                .Set("zoomDurationReference", SceneKit.Asset<FloatReference>("Variables/ZoomDurationReference"))
                .Set("zoomCurveReference", SceneKit.Asset<AnimationCurveReference>("Variables/ZoomCurveReference"))
                .Set("zoomScale", 1.1f)
                .Set("actionDescriptionPanelPrefab", TooltipPrefab())
                .Set("actionDescriptionPanelPosition", SceneKit.Make("TooltipPosition", owner.transform).transform)
                .Set("tooltipDelayReference", SceneKit.Asset<FloatReference>("Variables/TooltipDelayReference"));
            // The face tooltip is switched on only when asked. Compendium entries pass false, and
            // the card faces made by Face(Transform, string) pass true.
            if (tooltip) zoomable.SetEnableActionDescriptionPanel(true);
            return zoomable;
        }

        // A die's card: name, tier, its six 2D faces and the spot its 3D die is shown at.
        public static DicePreview MakeCard(Transform parent, string name, bool compendium)
        {
            // Makes a new child RectTransform and fills it. FillCard alone serves callers that
            // already have the card object.
            return FillCard(SceneParts.Rect(name, parent).gameObject, compendium);
        }

        public static DicePreview FillCard(GameObject card, bool compendium)
        {
            Transform tierHolder = SceneParts.Rect("Tier", card.transform);
            Transform faces = SceneParts.Rect("Faces", card.transform);
            DiceFaceInstance2D[] faceInstances = new DiceFaceInstance2D[6];
            // The six faces are laid out in a row 100 units apart: DiceFace0 at x 0, DiceFace3 at
            // x 300 and DiceFace5 at x 500.
            for (int i = 0; i < 6; i++)
            {
                faceInstances[i] = Face(faces, "DiceFace" + i);
                faceInstances[i].transform.localPosition = new Vector3(i * 100f, 0f, 0f);
            }
            // Every card gets the same cached 3D template from Dice3DPrefab, to show at its
            // Dice3DPosition child.
            return card.AddComponent<DicePreview>()
                .Set("nameText", SceneParts.Rect("Name", card.transform).gameObject.AddComponent<TextMeshProUGUI>())
                .Set("tierText", tierHolder.gameObject.AddComponent<TextMeshProUGUI>())
                .Set("diceTierImage", SceneKit.Make<Image>("TierIcon", tierHolder))
                .Set("background", card.AddComponent<Image>())
                .Set("cardDetailHolder", SceneKit.Make("CardDetail", card.transform).transform)
                .Set("diceFaceInstance2DPrefabHolder", faces)
                .Set("diceFaceInstance2Ds", faceInstances)
                .Set("dice3DSpawnPosition", SceneKit.Make("Dice3DPosition", card.transform).transform)
                .Set("diceInstance3D", Dice3DPrefab())
                .Set("compendium", compendium);
        }

        // A 2D face: one action's icon and value, or two in the tier's frame, and the forge mark;
        // hovering it shows the face's description.
        static DiceFaceInstance2D Face(Transform parent, string name) => Face<DiceFaceInstance2D>(SceneParts.Rect(name, parent).gameObject, true);

        /// <summary>
        /// One face holds two layouts: a single action, or two actions in a frame, each built from
        /// the same ActionFace pieces. The forge mark is a separate child.
        /// </summary>
        public static T Face<T>(GameObject face, bool tooltip) where T : DiceFaceInstance2D
        {
            GameObject oneAction = SceneParts.Rect("OneAction", face.transform).gameObject;
            GameObject doubleAction = SceneParts.Rect("DoubleAction", face.transform, false).gameObject;
            return Zoomable<T>(face, tooltip)
                .Set("oneAction", oneAction)
                .Set("actionFaceInstance", ActionFace(oneAction.transform, "Action"))
                .Set("doubleAction", doubleAction)
                .Set("doubleActionFrame", doubleAction.AddComponent<Image>())
                .Set("firstActionFaceInstance", ActionFace(doubleAction.transform, "FirstAction"))
                .Set("secondActionFaceInstance", ActionFace(doubleAction.transform, "SecondAction"))
                .Set("forgeDiceFace", SceneKit.Make("Forged", face.transform, false));
        }

        /// <summary>
        /// The 2D action piece uses a UI Image and TextMeshProUGUI, since it lives on a canvas.
        /// </summary>
        static ActionFaceInstance2D ActionFace(Transform parent, string name)
        {
            RectTransform action = SceneParts.Rect(name, parent);
            return action.gameObject.AddComponent<ActionFaceInstance2D>()
                .Set("actionImage", SceneKit.Make<Image>("Icon", action))
                .Set("actionValue", SceneParts.Rect("Value", action).gameObject.AddComponent<TextMeshProUGUI>());
        }

        // The 3D die a card shows: six faces at unit offsets on the three axes, the tier's model
        // under its holder.
        public static GameObject Dice3DPrefab()
        {
            // Built once and cached like the tooltip. Every card shares this template.
            if (dice3DPrefab != null) return dice3DPrefab;
            GameObject prefab = EngineHost.CreatePrefab("DicePreview3D");
            // Face i sits at offsets[i]: Face0 at (0,0,-1), Face1 at (0,0,1), Face2 at (0,1,0),
            // and so on. Commands.Describe lists a world text or sprite only when its forward axis
            // points along +Z.
            Vector3[] offsets = { Vector3.back, Vector3.forward, Vector3.up, Vector3.down, Vector3.left, Vector3.right };
            DiceFaceInstance3D[] faces = new DiceFaceInstance3D[6];
            for (int i = 0; i < 6; i++)
            {
                GameObject face = SceneKit.Make("Face" + i, prefab.transform);
                face.transform.localPosition = offsets[i];
                GameObject oneAction = SceneKit.Make("OneAction", face.transform);
                GameObject doubleAction = SceneKit.Make("DoubleAction", face.transform);
                // Unlike a 2D face, each 3D face also has a Hidden child to cover its face, and it
                // uses a SpriteRenderer for the double-action frame.
                faces[i] = face.AddComponent<DiceFaceInstance3D>()
                    .Set("oneAction", oneAction)
                    .Set("actionFaceInstance", ActionFace3D(oneAction.transform, "Action"))
                    .Set("doubleActionFrame", doubleAction.AddComponent<SpriteRenderer>())
                    .Set("doubleAction", doubleAction)
                    .Set("firstActionFaceInstance", ActionFace3D(doubleAction.transform, "FirstAction"))
                    .Set("secondActionFaceInstance", ActionFace3D(doubleAction.transform, "SecondAction"))
                    .Set("hideDiceFace", SceneKit.Make("Hidden", face.transform, false))
                    .Set("forgeDiceFace", SceneKit.Make("Forged", face.transform, false));
            }
            // DiceVisuals gets the six faces in offset order, and the tier's model goes under the
            // Model child.
            prefab.AddComponent<DiceVisuals>()
                .Set("diceFaceInstances", faces)
                .Set("diceModelHolder", SceneKit.Make("Model", prefab.transform).transform);
            return dice3DPrefab = prefab;
        }

        /// <summary>
        /// The 3D action piece uses a SpriteRenderer and a world-space TextMeshPro in place of the
        /// 2D piece's Image and TextMeshProUGUI. Commands.Describe treats a TextMeshPro as world
        /// text and checks which way it faces.
        /// </summary>
        static ActionFaceInstance3D ActionFace3D(Transform parent, string name)
        {
            GameObject action = SceneKit.Make(name, parent);
            return action.AddComponent<ActionFaceInstance3D>()
                .Set("actionImage", SceneKit.Make<SpriteRenderer>("Icon", action.transform))
                .Set("actionValue", SceneKit.Make<TextMeshPro>("Value", action.transform));
        }
    }
}
