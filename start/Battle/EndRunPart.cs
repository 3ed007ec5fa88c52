// The battle scene's end of a run: the panel of a lost run (PlayerLoseVictoryPanel),
// whose continue button opens the score panel (VictoryDefeatScorePanel): the run's score lines and
// XP (ScoreXPPanel), the character's XP gauge (CharacterXPGaugePanel), one level-up at a time
// (LevelUpPanel and its button), the unlocks (UnlockablesPanel: a character, or new Anomaly/Astrea
// levels), the end-of-run saving, then Try Again / Main Menu (TryAgainMainMenuButtonsHolder). A run
// won ends on the final victory panel (FinalVictoryPanel), the same score panel, then the credits.
using Astrea;
using Astrea.GameStates;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The builder keeps no state: both end panels are prefabs made by the same method, differing
    /// only in whether a credits action is passed.
    /// </summary>
    public static class EndRunPart
    {
        public static void Build()
        {
            // The hearts hand the lost run to this panel (PlayerHearts instantiates it at the end
            // of the death state).
            PlayerHearts hearts = Object.FindObjectOfType<PlayerHearts>(true);
            // Without PlayerHearts in the scene, no lost-run panel is built at all, while the
            // final victory panel below is always built and stored on the EndOfBattleState asset.
            if (hearts != null) hearts.Set("playerLosePanelPrefab", PlayerLosePanelPrefab("PlayerLosePanel", null));
            // A run won (the last boss, or Astrea's Gate): the final victory panel, whose score
            // panel's Main Menu button rolls the credits first.
            SceneKit.Asset<EndOfBattleState>("Battle/States/EndOfBattleState").Set("finalVictoryPanelPrefab", PlayerLosePanelPrefab("FinalVictoryPanel", Credits));
        }

        // The end-of-run panel, lost or won: its continue button opens the score panel.
        static GameObject PlayerLosePanelPrefab(string name, System.Func<Transform, UnityAction> credits)
        {
            // The prefab's root carries the CanvasGroup that the panel's FadeCanvasGroup, added
            // below, sits beside.
            GameObject root = EngineHost.CreatePrefab(name);
            root.AddComponent<RectTransform>();
            root.AddComponent<CanvasGroup>();
            PlayerLoseVictoryPanel panel = root.AddComponent<PlayerLoseVictoryPanel>();
            // A null credits argument marks the lost run: it only gets the Defeat label, and its
            // panel's finalVictoryPanel stays unset; a won run gets a FinalVictoryPanel on the
            // same root instead.
            if (credits == null) SceneParts.Label("Defeat", root.transform, "Battle_Defeat");
            else panel.Set("finalVictoryPanel", root.AddComponent<FinalVictoryPanel>()
                .Set("finalVictoryText", SceneKit.Make<TextMeshProUGUI>("FinalVictory", root.transform))
                .Set("allDicePool", SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool"))
                .Set("epicDiceTier", SceneKit.Asset<DiceTier>("Dice/Tiers/Epic"))
                .Set("starterDiceTier", SceneKit.Asset<DiceTier>("Dice/Tiers/Starter")));
            // The continue button's listener is the panel's own ContinueButtonPressed, so the
            // panel must exist before the button is made.
            panel
                .Set("fadeCanvasGroup", root.AddComponent<FadeCanvasGroup>())
                .Set("continueButton", SceneParts.MakeButton("Continue", root.transform, "Battle_Continue", panel.ContinueButtonPressed).gameObject)
                .Set("victoryDefeatScorePanel", ScorePanel(root.transform, credits == null ? SceneParts.GameController.GoToMainMenu : credits(root.transform)))
                .Set("gameController", SceneParts.GameController);
            // WirePrefab runs only after every child and field of the prefab is in place.
            SceneKit.WirePrefab(root);
            return root;
        }

        // The credits of the final cutscene (shown, then scrolled up); at their end, the main menu.
        static UnityAction Credits(Transform parent)
        {
            RectTransform rect = SceneParts.Rect("Credits", parent, false);
            rect.gameObject.AddComponent<CanvasGroup>();
            Canvas canvas = rect.gameObject.AddComponent<Canvas>();
            // The credits' Canvas starts disabled and the object starts inactive; the returned
            // action activates the object before starting the cutscene.
            canvas.enabled = false;
            RectTransform holder = SceneParts.Rect("CreditsHolder", rect);
            SceneParts.Label("CreditsText", holder, "Credits_Text");
            RectTransform infos = SceneParts.Rect("CreditsInfos", rect);
            infos.gameObject.AddComponent<CanvasGroup>();
            RectTransform logoPivot = SceneParts.Rect("LogoPivot", rect);
            // The holder of the text is given both as creditsHolder and as resetTransform.
            CreditsCanvas credits = rect.gameObject.AddComponent<CreditsCanvas>()
                .Set("isFinalCutscene", true)
                .Set("creditsCanvasfadeCanvasGroup", rect.gameObject.AddComponent<FadeCanvasGroup>())
                .Set("creditsHolder", holder)
                .Set("backgroundImage", rect.gameObject.AddComponent<Image>())
                .Set("astreaLogoPivot", logoPivot)
                .Set("astreaLogo", SceneParts.Rect("Logo", logoPivot))
                .Set("creditsCanvasInfosfadeCanvasGroup", infos.gameObject.AddComponent<FadeCanvasGroup>())
                .Set("resetTransform", holder)
                .Set("backButtonGameObject", SceneKit.Make("Back", rect, false))
                .Set("OnCreditsScrollingEnded", SceneKit.Asset<VoidEvent>("Events/OnCreditsScrollingEnded"));
            // The end-of-scroll listener sits on the credits object itself, which the returned
            // action activates before the credits start.
            SceneParts.OnVoid(rect.gameObject, "Events/OnCreditsScrollingEnded", SceneParts.GameController.GoToMainMenu);
            // The closure reads the main camera reference only when invoked, so the credits use
            // whatever camera the reference holds at that moment, not at build time.
            return () =>
            {
                rect.gameObject.SetActive(true);
                credits.InitializeFinalCutscene(SceneKit.Asset<CameraReference>("Variables/MainCameraReference").value);
            };
        }

        static VictoryDefeatScorePanel ScorePanel(Transform parent, UnityAction mainMenu)
        {
            // The score panel starts hidden under the end panel's root and carries its own
            // CanvasGroup and fade.
            RectTransform rect = SceneParts.Rect("ScorePanel", parent, false);
            rect.gameObject.AddComponent<CanvasGroup>();
            VictoryDefeatScorePanel scorePanel = rect.gameObject.AddComponent<VictoryDefeatScorePanel>();

            Button levelUp = SceneParts.MakeButton("LevelUpButton", rect, "EndRun_LevelUp", scorePanel.LevelUpButtonPressed);
            Button difficultyContinue = SceneParts.MakeButton("DifficultyContinue", rect, "Battle_Continue", scorePanel.DifficultyLevelContinueButtonPressed);
            Button unlockContinue = SceneParts.MakeButton("UnlockContinue", rect, "Battle_Continue", scorePanel.AfterMoonieScoreXPAnimationContinueButtonPressed);
            // The three score buttons each get a CanvasGroup and a fade and start inactive; the
            // panel holds their GameObjects rather than the Buttons.
            foreach (Button button in new[] { levelUp, difficultyContinue, unlockContinue })
            {
                button.Add<CanvasGroup>();
                button.Add<FadeCanvasGroup>();
                button.gameObject.SetActive(false);
            }

            // The score panel component exists before this chain, so the gauge and unlocks built
            // inside it can wire their events to its methods.
            scorePanel
                .Set("playerScoreXPData", SceneKit.Asset<PlayerScoreXPData>("Player/PlayerScoreXPData"))
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("moonie", SceneKit.Asset<Character>("Characters/Moonie"))
                .Set("cellarius", SceneKit.Asset<Character>("Characters/Cellarius"))
                .Set("orion", SceneKit.Asset<Character>("Characters/Orion"))
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("playerProgressionData", SceneKit.Asset<PlayerProgressionData>("Player/PlayerProgressionData"))
                .Set("gameController", SceneParts.GameController)
                .Set("mapHandler", SceneKit.Asset<MapHandler>("Map/MapHandler"))
                .Set("anomalyLevel", SceneKit.Asset<DifficultyLevel>("DifficultyLevels/AnomalyLevel"))
                .Set("astreaLevel", SceneKit.Asset<DifficultyLevel>("DifficultyLevels/AstreaLevel"))
                .Set("currentCompanions", SceneKit.Asset<CurrentCompanions>("Player/CurrentCompanions"))
                .Set("fadeCanvasGroup", rect.gameObject.AddComponent<FadeCanvasGroup>())
                .Set("levelUpButton", levelUp.gameObject)
                .Set("difficultyLevelContinueButton", difficultyContinue.gameObject)
                .Set("afterMoonieScoreXPAnimationContinueButton", unlockContinue.gameObject)
                .Set("scoreXPPanel", ScoreXP(rect))
                .Set("characterXPGaugePanel", XPGauge(rect, scorePanel))
                .Set("levelUpPanel", LevelUp(rect))
                .Set("unlockablesPanel", Unlockables(rect, scorePanel))
                .Set("tryAgainMainMenuButtonsHolder", TryAgainMainMenu(rect, mainMenu))
                .Set("victoryDefeatAnalytics", Analytics(rect))
                .Set("sixSidedMasteryAchievementData", SceneKit.Asset<AchievementData>("Achievements/SixSidedMasteryAchievementData"));
            // The run's statistics are the scene's (StatsPart).
            scorePanel.Set("saveRunStatsComponent", Object.FindObjectOfType<SaveRunStatsComponent>(true));
            // The run-stats component is looked up including inactive objects; if the scene has
            // none, the field is null.
            return scorePanel;
        }

        // The run's score: a line per kind of feat (made from the line prefab) and the total XP.
        static ScoreXPPanel ScoreXP(Transform parent)
        {
            // The line prefab has only two text children, Name and XP, and no component of its
            // own.
            RectTransform rect = SceneParts.Rect("Score", parent);
            GameObject line = EngineHost.CreatePrefab("ScoreLine");
            line.AddComponent<RectTransform>();
            SceneKit.Make<TextMeshProUGUI>("Name", line.transform);
            SceneKit.Make<TextMeshProUGUI>("XP", line.transform);
            SceneParts.Label("ScoreTitle", rect, "EndRun_Score");
            return rect.gameObject.AddComponent<ScoreXPPanel>()
                .Set("playerScoreXPData", SceneKit.Asset<PlayerScoreXPData>("Player/PlayerScoreXPData"))
                .Set("scoreXPItemsParent", SceneParts.Rect("Lines", rect))
                .Set("scoreXPItemPrefab", line)
                .Set("runScoreXPText", SceneKit.Make<TextMeshProUGUI>("RunXP", rect));
        }

        // The character's level and XP gauge; the end of its zoom hands back to the score panel.
        static CharacterXPGaugePanel XPGauge(Transform parent, VictoryDefeatScorePanel scorePanel)
        {
            RectTransform rect = SceneParts.Rect("XPGauge", parent);
            SceneParts.Label("LevelTitle", rect, "EndRun_Level");
            CharacterXPGaugePanel gauge = rect.gameObject.AddComponent<CharacterXPGaugePanel>()
                .Set("levelText", SceneKit.Make<TextMeshProUGUI>("Level", rect))
                .Set("xpText", SceneKit.Make<TextMeshProUGUI>("XP", rect))
                .Set("gaugeFillImage", SceneKit.Make<Image>("Gauge", rect));
            ((UnityEngine.Events.UnityEvent)SceneKit.Get(gauge, "onGaugeZoomOutAnimationEnded")).AddListener(scorePanel.GaugeZoomOutAnimationEnded);
            return gauge;
        }

        static LevelUpPanel LevelUp(Transform parent)
        {
            // The level-up panel starts hidden and fades with its own CanvasGroup.
            RectTransform rect = SceneParts.Rect("LevelUp", parent, false);
            rect.gameObject.AddComponent<CanvasGroup>();
            return rect.gameObject.AddComponent<LevelUpPanel>()
                .Set("fadeCanvasGroup", rect.gameObject.AddComponent<FadeCanvasGroup>())
                .Set("levelUpText", SceneKit.Make<TextMeshProUGUI>("LevelUpText", rect));
        }

        // The score panel's unlocks: after a difficulty unlock the character unlock follows; after a
        // character unlock, the buttons.
        static UnlockablesPanel Unlockables(Transform parent, VictoryDefeatScorePanel scorePanel)
        {
            // The one-argument overload builds the bare panel; this one adds the two continue
            // events, each leading back into a different step of the score panel.
            UnlockablesPanel unlockables = Unlockables(parent);
            ((UnityEngine.Events.UnityEvent)SceneKit.Get(unlockables, "onContinueButtonPressed")).AddListener(scorePanel.AfterScoreXPAndCharacterUnlockedAnimationShowButtonsAndResetStartRun);
            ((UnityEngine.Events.UnityEvent)SceneKit.Get(unlockables, "onDifficultyUnlockedContinueButtonPressed")).AddListener(scorePanel.ScoreAndXPAnimationsEndedCheckCharacterUnlocked);
            return unlockables;
        }

        // A character or the difficulty levels unlocked, and its continue button.
        public static UnlockablesPanel Unlockables(Transform parent)
        {
            // This overload wires nothing to a score panel: its continue button only calls the
            // panel's own ContinueButtonPressed.
            RectTransform rect = SceneParts.Rect("Unlockables", parent, false);
            rect.gameObject.AddComponent<CanvasGroup>();
            UnlockablesPanel unlockables = rect.gameObject.AddComponent<UnlockablesPanel>();
            // The character part starts hidden, apart from the two difficulty parts, which are
            // built as separate hidden objects.
            RectTransform character = SceneParts.Rect("CharacterUnlocked", rect, false);
            unlockables
                .Set("fadeCanvasGroup", rect.gameObject.AddComponent<FadeCanvasGroup>())
                .Set("characterUnlockedGameObject", character.gameObject)
                .Set("characterAvatarImage", SceneKit.Make<Image>("Avatar", character))
                .Set("characterUnlockedText", SceneKit.Make<TextMeshProUGUI>("Text", character))
                .Set("anomalyLevelPanelUnlockables", DifficultyUnlocked("AnomalyLevelUnlocked", rect, "DifficultyLevels/AnomalyLevel"))
                .Set("astreaLevelPanelUnlockables", DifficultyUnlocked("AstreaLevelUnlocked", rect, "DifficultyLevels/AstreaLevel"));
            SceneParts.MakeButton("UnlockablesContinue", rect, "Battle_Continue", unlockables.ContinueButtonPressed);
            return unlockables;
        }

        /// <summary>
        /// Both difficulty unlocks come from this one builder; only the object's name and the
        /// DifficultyLevel asset path differ.
        /// </summary>
        static DifficultyLevelIconAndLevelPanelUnlockables DifficultyUnlocked(string name, Transform parent, string difficultyLevel)
        {
            RectTransform rect = SceneParts.Rect(name, parent, false);
            return rect.gameObject.AddComponent<DifficultyLevelIconAndLevelPanelUnlockables>()
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("unlockedItemText", SceneKit.Make<TextMeshProUGUI>("Text", rect))
                .Set("zoomableIcon", SceneParts.Zoomable<ZoomableInstance>("Icon", rect, null))
                .Set("difficultyLevelIcon", SceneKit.Make<Image>("IconImage", rect))
                .Set("difficultyLevel", SceneKit.Asset<DifficultyLevel>(difficultyLevel));
        }

        // Try Again (a new run with the same character) and Main Menu.
        static GameObject TryAgainMainMenu(Transform parent, UnityAction mainMenu)
        {
            RectTransform rect = SceneParts.Rect("TryAgainMainMenu", parent, false);
            // Try Again always calls GameController.TryAgain, whichever end panel this is; Main
            // Menu takes the action passed in, the direct main menu or the credits.
            rect.gameObject.AddComponent<TryAgainMainMenuButtonsHolder>()
                .Set("tryAgainButton", SceneParts.Zoomable<ZoomableInstance>("TryAgain", rect, "EndRun_TryAgain", SceneParts.GameController.TryAgain))
                .Set("mainMenuButton", SceneParts.Zoomable<ZoomableInstance>("MainMenu", rect, "EndRun_MainMenu", mainMenu));
            return rect.gameObject;
        }

        static VictoryDefeatAnalytics Analytics(Transform parent)
        {
            // Unlike the panels, the analytics object is made without the inactive flag; it only
            // gathers references to the run's data assets, the game controller and the total
            // playtime timer.
            return SceneKit.Make<VictoryDefeatAnalytics>("VictoryDefeatAnalytics", parent)
                .Set("gameController", SceneParts.GameController)
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("playerRunData", SceneKit.Asset<PlayerRunData>("Player/PlayerRunData"))
                .Set("mapHandler", SceneKit.Asset<MapHandler>("Map/MapHandler"))
                .Set("dicePool", SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool"))
                .Set("playerCurrentOmens", SceneKit.Asset<PlayerCurrentOmens>("Player/PlayerCurrentOmens"))
                .Set("currentCompanions", SceneKit.Asset<CurrentCompanions>("Player/CurrentCompanions"))
                .Set("playerProgressionData", SceneKit.Asset<PlayerProgressionData>("Player/PlayerProgressionData"))
                .Set("totalPlaytime", SceneKit.Asset<TimerStatistics>("Statistics/TotalPlaytime"));
        }
    }
}
