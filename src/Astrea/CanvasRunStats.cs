/*
 * Shows a history of finished runs. It loads saved run stats and fills the date, character,
 * win/lose and difficulty dropdowns. It narrows the runs by the chosen character and outcome, then
 * shows the selected run's time, character, outcome, score, levels, path, blessings, sentinels and
 * dice. The shared `runs` list is rebuilt in reverse stored order by ReloadCharacterDropdown and
 * narrowed by FilterRunStats, and every display reads it at `dateDropdown.value`, so the date
 * options must always be rebuilt from the same list. `originalOptionsName` keeps the unlocalized
 * value behind each dropdown option, so filters compare raw keys rather than translated text. Item
 * rows are pooled objects, grouped into (line, column) lists that other components read through
 * the public getters.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Astrea;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Localization;
using NaughtyAttributes;
using GalreNia.Variables;

namespace Astrea
{
    public class CanvasRunStats : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Canvas runstatsCanvas;
        /// <summary>
        /// Spacing given to every blessing row's HorizontalLayoutGroup when InitializeInfo builds
        /// the rows.
        /// </summary>
        [SerializeField] private float blessingSpacing;
        /// <summary>
        /// Spacing given to every sentinel row's HorizontalLayoutGroup when InitializeInfo builds
        /// the rows.
        /// </summary>
        [SerializeField] private float sentinelSpacing;

        [Header("System")]
        [SerializeField] private SaveSystem saveSystem;

        [Header("Data")]
        [SerializeField] private RunStatsData runStatsData;
        /// <summary>
        /// Keeps inspector references that were serialized under the field name "charactersList".
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("charactersList")]
        [SerializeField] private CharactersList charactersData;
        /// <summary>
        /// Raw outcome keys: they are localized for display, and the raw text is kept for
        /// comparison with RunData.winLose.
        /// </summary>
        [SerializeField] private StringListReference winLoseData;
        /// <summary>
        /// Difficulty options, put into the dropdown without localization.
        /// </summary>
        [SerializeField] private StringListReference difficultyData;

        [Header("Dropdowns")]
        [SerializeField] private TMP_Dropdown dateDropdown;
        [SerializeField] private TMP_Dropdown charactersDropdown;
        [SerializeField] private TMP_Dropdown winLoseDropdown;
        [SerializeField] private TMP_Dropdown difficultyDropdown;

        [Header("Info Panel")]
        [SerializeField] private Image characterAvatar;
        [SerializeField] private HorizontalLayoutGroup characterNameHorizontalLayoutGroup;
        [SerializeField] private Transform infoPanel;
        [SerializeField] private GameObject timeRunObj;
        [SerializeField] private HorizontalLayoutGroup timeRunHorizontalLayoutGroup;
        [SerializeField] private TextMeshProUGUI timeRunTMP;
        [SerializeField] private TextMeshProUGUI characterTMP;
        [SerializeField] private TextMeshProUGUI winLoseTMP;
        [SerializeField] private HorizontalLayoutGroup xpScoreHorizontalLayoutGroup;
        [SerializeField] private TextMeshProUGUI xpScoreTMP;
        [SerializeField] private Color winColor;
        [SerializeField] private Color loseColor;
        [SerializeField] private Scrollbar scrollbar;
        /// <summary>
        /// Rebuilt one frame after the info texts change, so the layouts pick up the new text
        /// sizes.
        /// </summary>
        [SerializeField] private RectTransform[] forceRebuildInfoTransforms;
        [SerializeField] private DifficultyLevelIconAndLevelPanelRunStats anomalyLevelPanel;
        [SerializeField] private DifficultyLevelIconAndLevelPanelRunStats astreaLevelPanel;

        [Header("Path")]
        [SerializeField] private NodeViewFactory nodeViewFactory;
        [SerializeField] private Transform pathParentTransform;
        [SerializeField] private GameObject pathItemPrefab;
        [SerializeField] private GameObject pathLayoutPrefab;
        [Header("General Configuration")]
        [SerializeField] private int maxItemPerLine = 10;
        [SerializeField] private float itemWidth = 50f;
        [Header("Individual Configuration")]
        [SerializeField] private float pathSpacing = 5f;
        [SerializeField] private TextMeshProUGUI titlePaths;
        /// <summary>
        /// First path row (child 0 of the path parent), captured in Initialize. InitializeInfo
        /// keeps its first child and pools everything after it.
        /// </summary>
        private RectTransform firstPathItemsTransform;

        [Header("Blessings")]
        [SerializeField] private OmensList allOmensList;
        [SerializeField] private Transform blessingParentTransform;
        [SerializeField] private GameObject blessingItemPrefab;
        [SerializeField] private GameObject blessingLayoutPrefab;
        [SerializeField] private TextMeshProUGUI titleBlessings;
        [SerializeField] private LocalizedString blessingLocalizedStringReference;

        private RectTransform firstBlessingsItemsTransform;
        /// <summary>
        /// Set from the full saved blessing list, so it also counts names that found no matching
        /// OmenData.
        /// </summary>
        private int blessingsCount;

        [Header("Sentinels")]
        [SerializeField] private CompanionsList allCompanions;
        [SerializeField] private Transform sentinelParentTransform;
        [SerializeField] private GameObject sentinelItemPrefab;
        [SerializeField] private TextMeshProUGUI titleSentinels;
        [SerializeField] private GameObject sentinelsLayoutPrefab;
        [SerializeField] private LocalizedString sentinelsLocalizedStringReference;
        [SerializeField] private EffectsList effectsList;
        [SerializeField] private ZoomableInstance runStatsCompanionPreviewInstance;
        [SerializeField] private RunStatsCompanionPreviewCanvas runStatsCompanionPreviewCanvas;
        public ZoomableInstance RunStatsCompanionPreviewInstance { get => runStatsCompanionPreviewInstance; }
        public RunStatsCompanionPreviewCanvas RunStatsCompanionPreviewCanvas { get => runStatsCompanionPreviewCanvas; }

        private RectTransform firstSentinelsItemsTransform;
        private int sentinelsCount;

        [Header("Dice")]
        [SerializeField] private AllPlayerDicesList allPlayerDicesList;
        [SerializeField] private Transform diceParentTransform;
        [SerializeField] private GameObject diceItemPrefab;
        [SerializeField] private TextMeshProUGUI titleDice;
        [SerializeField] private GameObject diceLayoutPrefab;
        [SerializeField] private LocalizedString diceLocalizedStringReference;
        /// <summary>
        /// Dice of this tier are dropped from the list and from the counts.
        /// </summary>
        [SerializeField] private DiceTier ignoreDiceTier;
        /// <summary>
        /// Sort order for dice; it also decides which tiers appear, and in what order, in the dice
        /// title.
        /// </summary>
        [SerializeField] private List<DiceTier> orderDiceTiers;
        [SerializeField] private GridLayoutGroup diceGridLayout;
        [SerializeField] private RunStatsDicePreviewCanvas runStatsDicePreviewCanvas;
        public RunStatsDicePreviewCanvas RunStatsDicePreviewCanvas { get => runStatsDicePreviewCanvas; }

        /// <summary>
        /// Pairs one resolved dice (possibly a forged copy) with its saved amount.
        /// </summary>
        private struct DiceInfo
        {
            public readonly Dice dice;
            public readonly int count;
            public readonly bool isForged;
            public DiceInfo(Dice dice, int count, bool isForged)
            {
                this.dice = dice;
                this.count = count;
                this.isForged = isForged;
            }
        }

        /// <summary>
        /// Filtered, tier-sorted dice of the shown run. InitializeDice fills it, and
        /// UpdateDiceCountText reads it again to build the title.
        /// </summary>
        private List<DiceInfo> dicesOrderer = new List<DiceInfo>();

        /// <summary>
        /// This is a class, not a struct, so that `currentTier.diceTierAmount += ...` changes the
        /// element stored in the list.
        /// </summary>
        private class DiceTierCounter
        {
            public DiceTier diceTier;
            public int diceTierAmount;
            public DiceTierCounter(DiceTier diceTier, int diceTierAmount)
            {
                this.diceTier = diceTier;
                this.diceTierAmount = diceTierAmount;
            }
        }

        /// <summary>
        /// Maps one saved entry to its data asset. A null result makes InitializeInfo skip the
        /// entry.
        /// </summary>
        private delegate T OnCompareInfo<T, T2>(T2 infoName);

        /// <summary>
        /// Set to child 0 of the dice parent in Initialize, then replaced with child 1 each time
        /// InitializeDice runs.
        /// </summary>
        private RectTransform currentDiceItemsTransform;
        private int totalDiceCount = 0;

        [Header("Gliphys")]
        [SerializeField] private FadeCanvasGroup nextButtonGlyph, previousButtonGlyph;
        public FadeCanvasGroup NextButtonGlyph { get => nextButtonGlyph; }
        public FadeCanvasGroup PreviousButtonGlyph { get => previousButtonGlyph; }

        [Header("References")]
        [SerializeField] private FadeCanvasGroup previousButton;
        [SerializeField] private FadeCanvasGroup nextButton;
        public FadeCanvasGroup PreviousButton { get => previousButton; }
        public FadeCanvasGroup NextButton { get => nextButton; }

        /// <summary>
        /// Outer index is the row (line) and inner index is the column. Each list is rebuilt from
        /// scratch every time a run is loaded.
        /// </summary>
        private List<List<ZoomableInstance>> pathsZoomables;
        public List<List<ZoomableInstance>> PathsZoomables { get => pathsZoomables; }
        private List<List<ZoomableInstance>> blessingsZoomables;
        public List<List<ZoomableInstance>> BlessingsZoomables { get => blessingsZoomables; }
        private List<List<ZoomableInstance>> sentinelItems;
        public List<List<ZoomableInstance>> SentinelItems { get => sentinelItems; }
        private List<List<ZoomableInstance>> currentDiceItems;
        public List<List<ZoomableInstance>> CurrentDiceItems { get => currentDiceItems; }

        /// <summary>
        /// Tracks the arrow state, so VerifyArrows only calls Fade when the state actually changes.
        /// </summary>
        private bool isEnabledPreviousButton = false;
        public bool IsEnabledPreviousButton { get => isEnabledPreviousButton; }
        private bool isEnabledNextButton = false;
        public bool IsEnabledNextButton { get => isEnabledNextButton; }

        /// <summary>
        /// Keys are DIFFICULTY, WIN_LOSE and CHARACTERS. Each value lines up by index with that
        /// dropdown's options.
        /// </summary>
        private Dictionary<string, List<string>> originalOptionsName;

        /// <summary>
        /// Runs currently listed in the date dropdown, in reverse stored order, after filtering.
        /// </summary>
        private List<RunStatsData.RunData> runs;
        private List<string> charactersHaveRuns;
        /// <summary>
        /// Becomes true only after Initialize. OnLanguageChanged does nothing before that.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// While true, LoadRunDataByDateIndex and OnFilterAndLoadFirstRunData return at once, so
        /// dropdown rebuilds inside UpdateCanvas do not trigger loading.
        /// </summary>
        private bool isOnEnable = false;
        /// <summary>
        /// Inspector spacing values, captured in Awake and restored whenever the language does not
        /// ignore spacing.
        /// </summary>
        private float spacingCharacterNameDefault;
        private float spacingTimeRunDefault;
        private float spacingXpScoreDefault;

        /// <summary>
        /// Compared with RunData.winLose to choose the win or lose colour and text.
        /// </summary>
        private const string VICTORY = "Victory";
        private const string GOT_PURIFIED = "GotPurified";
        private const string GOT_CORRUPTED = "GotCorrupted";
        private const string DIFFICULTY = "Difficulty";
        private const string WIN_LOSE = "WinLose";
        private const string ALL_CHARACTERS = "AllCharacters";
        private const string ALL = "All";
        private const string CHARACTERS = "Characters";
        private const string DIE = "die";

        /// <summary>
        /// True while the win/lose dropdown holds the full winLoseData list. False while it holds
        /// only the single outcome present in the filtered runs.
        /// </summary>
        private bool isOnVictoryAndDefeat = true;

        /// <summary>
        /// Captures the inspector spacing before UpdateHorizontalLayoutGroupsSpacing can set it to
        /// zero.
        /// </summary>
        private void Awake()
        {
            spacingCharacterNameDefault = characterNameHorizontalLayoutGroup.spacing;
            spacingTimeRunDefault = timeRunHorizontalLayoutGroup.spacing;
            spacingXpScoreDefault = xpScoreHorizontalLayoutGroup.spacing;
        }

        /// <summary>
        /// Refreshes the displayed texts in place. It rebuilds the dropdowns but keeps their
        /// selected indices, reloads existing dice and sentinel items, and rewrites the outcome
        /// label and section titles. It indexes runs[dateDropdown.value], so at least one run must
        /// be listed.
        /// </summary>
        private void UpdateCanvas()
        {
            isOnEnable = true;
            InitializeDropDowns(false);
            isOnEnable = false;
            // Reloads the items already on screen instead of rebuilding them from the save.
            ReloadAllDices();
            ReloadAllSentinels();

            // Same outcome logic as LoadRunDataByDateIndex: exactly "Victory" gets the win colour,
            // and any other value gets the lose colour.
            if (runs[dateDropdown.value].winLose == VICTORY)
            {
                winLoseTMP.color = winColor;
                winLoseTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(GOT_PURIFIED);
            }
            else
            {
                winLoseTMP.color = loseColor;
                winLoseTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(GOT_CORRUPTED);
            }

            UpdateBlessingsCountText();
            UpdateSentinelsCountText();
            UpdateDiceCountText();
        }

        /// <summary>
        /// Does nothing before any run has been shown, because currentDiceItems is still null then.
        /// </summary>
        private void ReloadAllDices()
        {
            if (currentDiceItems == null)
            {
                return;
            }
            for (int i = 0; i < currentDiceItems.Count; i++)
            {
                for (int j = 0; j < currentDiceItems[i].Count; j++)
                {
                    currentDiceItems[i][j].GetComponent<DiceItem>().Reload();
                }
            }
        }

        /// <summary>
        /// Does nothing before any run has been shown, because sentinelItems is still null then.
        /// </summary>
        private void ReloadAllSentinels()
        {
            if (sentinelItems == null)
            {
                return;
            }
            for (int i = 0; i < sentinelItems.Count; i++)
            {
                for (int j = 0; j < sentinelItems[i].Count; j++)
                {
                    sentinelItems[i][j].GetComponent<SentinelItem>().Reload();
                }
            }
        }

        #region Initialize

        /// <summary>
        /// The order of steps matters. Runs are loaded before ReloadCharacterDropdown reads
        /// runStatsData.datas. The dropdowns and originalOptionsName must exist before
        /// FilterRunStats reads them, and the first-row transforms must be captured before
        /// LoadCurrentRun builds items.
        /// </summary>
        private void Initialize()
        {
            #region Setup Pools

            // Pools are registered by prefab; the items are later fetched by prefab name through
            // GetObject.
            ReferenceSingleton<PoolHandler>.Instance.AddPool(pathItemPrefab);
            ReferenceSingleton<PoolHandler>.Instance.AddPool(pathLayoutPrefab);
            ReferenceSingleton<PoolHandler>.Instance.AddPool(blessingItemPrefab);
            ReferenceSingleton<PoolHandler>.Instance.AddPool(blessingLayoutPrefab);
            ReferenceSingleton<PoolHandler>.Instance.AddPool(sentinelsLayoutPrefab);
            ReferenceSingleton<PoolHandler>.Instance.AddPool(diceLayoutPrefab);

            #endregion

            // Created here and only cleared afterwards, because InitializeDropDowns calls Clear on
            // it.
            originalOptionsName = new Dictionary<string, List<string>>();

            saveSystem.LoadRunStats();

            Canvas.ForceUpdateCanvases();

            // Builds runs and charactersHaveRuns, which InitializeDateDropDown and
            // InitializeCharacterDropdown read next.
            ReloadCharacterDropdown();
            InitializeDropDowns();

            // Child 0 of each parent is the first row. Later rows are added after it by
            // InitializeInfo.
            firstPathItemsTransform = pathParentTransform.transform.GetChild(0).GetComponent<RectTransform>();
            firstBlessingsItemsTransform = blessingParentTransform.transform.GetChild(0).GetComponent<RectTransform>();
            firstSentinelsItemsTransform = sentinelParentTransform.transform.GetChild(0).GetComponent<RectTransform>();
            currentDiceItemsTransform = diceParentTransform.transform.GetChild(0).GetComponent<RectTransform>();

            // Filter the runs by the selected options
            FilterRunStats();
            // Called after filtering, but the date dropdown was filled before filtering, with
            // reset, so index 0 is selected.
            LoadCurrentRun();
        }

        /// <summary>
        /// Shows the info panel and loads the run selected in the date dropdown. With no runs left
        /// after filtering, it hides the panel and its texts, and nothing indexes into runs.
        /// </summary>
        private void LoadCurrentRun()
        {
            //Verify if any run exist
            if (runs != null && runs.Count > 0)
            {
                infoPanel.gameObject.SetActive(true);
                LoadRunDataByDateIndex(dateDropdown.value);
                timeRunObj.SetActive(true);
                characterTMP.gameObject.SetActive(true);
                winLoseTMP.gameObject.SetActive(true);

                UpdateHorizontalLayoutGroupsSpacing();
            }
            else
            {
                timeRunObj.SetActive(false);
                characterTMP.gameObject.SetActive(false);
                winLoseTMP.gameObject.SetActive(false);
                infoPanel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// When the current language ignores spacing, all three name, time and score groups get
        /// spacing 0; otherwise they get back the values captured in Awake.
        /// </summary>
        private void UpdateHorizontalLayoutGroupsSpacing()
        {
            characterNameHorizontalLayoutGroup.spacing = LanguagesIndexes.IsIgnoreSpacingOnSomeUI() ? 0 : spacingCharacterNameDefault;
            timeRunHorizontalLayoutGroup.spacing = LanguagesIndexes.IsIgnoreSpacingOnSomeUI() ? 0 : spacingTimeRunDefault;
            xpScoreHorizontalLayoutGroup.spacing = LanguagesIndexes.IsIgnoreSpacingOnSomeUI() ? 0 : spacingXpScoreDefault;
        }

        /// <summary>
        /// Rebuilds all four dropdowns. reset false keeps each dropdown's current index.
        /// originalOptionsName is cleared first so the Dictionary.Add calls below do not throw on
        /// keys that already exist.
        /// </summary>
        private void InitializeDropDowns(bool reset = true)
        {
            InitializeDateDropDown();

            originalOptionsName.Clear();
            InitializeDropDown(difficultyDropdown, difficultyData.Value.ToArray(), reset);
            originalOptionsName.Add(DIFFICULTY, difficultyData.Value);

            // Localized text goes to the dropdown, while the raw key is stored at the same index
            // for FilterRunStats.
            var localizedWinLose = new List<string>();
            var rawWinLose = new List<string>();
            for (int i = 0; i < winLoseData.Value.Count; i++)
            {
                localizedWinLose.Add(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(winLoseData.Value[i]));
                rawWinLose.Add(winLoseData.Value[i]);
            }
            InitializeDropDown(winLoseDropdown, localizedWinLose.ToArray(), reset);
            originalOptionsName.Add(WIN_LOSE, rawWinLose);

            InitializeCharacterDropdown(reset);
        }

        /// <summary>
        /// Counts distinct characters across all saved runs, not only the filtered ones. With
        /// exactly one character, there is no "all" entry and index 0 is that character. Otherwise
        /// index 0 is the localized ALL_CHARACTERS text; for example, runs by A and B give [All, A,
        /// B]. FilterRunStats treats a selection equal to entry 0 as "no character filter".
        /// </summary>
        private void InitializeCharacterDropdown(bool reset)
        {
            var individualChars = runStatsData.datas.GroupBy(a => a.character).ToArray();
            if (individualChars.Length == 1)
            {
                var charactersHaveRunsRaw = new List<string>();
                charactersHaveRunsRaw.AddRange(charactersHaveRuns.ToArray());
                originalOptionsName.Add(CHARACTERS, charactersHaveRunsRaw);
                InitializeDropDown(charactersDropdown, charactersHaveRuns.ToArray(), reset);
            }
            else
            {
                var charactersHaveRunsLocalized = new List<string>();
                charactersHaveRunsLocalized.Add(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ALL_CHARACTERS));
                charactersHaveRunsLocalized.AddRange(charactersHaveRuns.ToArray());
                originalOptionsName.Add(CHARACTERS, charactersHaveRunsLocalized);
                InitializeDropDown(charactersDropdown, charactersHaveRunsLocalized.ToArray(), reset);
            }
        }

        /// <summary>
        /// Replaces all options. With reset true the first option is selected; otherwise the
        /// previously selected index is set again on the new options.
        /// </summary>
        private void InitializeDropDown(TMP_Dropdown tmpDropDown, string[] options, bool reset = true)
        {
            int defaultDropDownValue = 0;
            if (!reset)
            {
                defaultDropDownValue = tmpDropDown.value;
            }
            tmpDropDown.ClearOptions();

            for (int i = 0; i < options.Length; i++)
            {
                tmpDropDown.options.Add(new TMP_Dropdown.OptionData(options[i]));
            }

            tmpDropDown.value = reset ? 0 : defaultDropDownValue;
            tmpDropDown.RefreshShownValue();
        }

        /// <summary>
        /// Always resets, so after any rebuild of runs the first entry is selected; runs is in
        /// reverse stored order.
        /// </summary>
        private void InitializeDateDropDown()
        {
            InitializeDropDown(dateDropdown, runs.Select(a => a.playedDate).ToArray());
        }

        #endregion

        #region Update Path, Blessings and Sentinels

        /// <summary>
        /// Fills the info panel for the run at dateDropdown.value; index is only used to update the
        /// arrows. Callers must set the dropdown first, as the arrow buttons do.
        /// </summary>
        public void LoadRunDataByDateIndex(int index)
        {
            if (isOnEnable)
            {
                return;
            }

            InitializeInfos();

            VerifyArrows(index);

            timeRunTMP.text = runs[dateDropdown.value].runTime;
            characterTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(runs[dateDropdown.value].character + "_N") + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedColon();
            characterAvatar.sprite = charactersData.GetCharacter(runs[dateDropdown.value].character).AvatarSprite;

            if (runs[dateDropdown.value].winLose == VICTORY)
            {
                winLoseTMP.color = winColor;
                winLoseTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(GOT_PURIFIED);
            }
            else
            {
                winLoseTMP.color = loseColor;
                winLoseTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(GOT_CORRUPTED);
            }

            // Delayed one frame via InvokeAfterFrame, so the rebuild runs after the new texts and
            // sprites have been applied.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                for (int i = 0; i < forceRebuildInfoTransforms.Length; i++)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(forceRebuildInfoTransforms[i]);
                }
            });
        }

        /// <summary>
        /// Hides Next at the last date option and Previous at index 0, and shows each otherwise.
        /// For example, with 3 runs, index 2 hides Next and shows Previous; with a single run both
        /// are hidden.
        /// </summary>
        private void VerifyArrows(int currentIndex)
        {
            if (currentIndex == (dateDropdown.options.Count - 1))
            {
                nextButton.Fade(false);
                isEnabledNextButton = false;
            }
            else if (!isEnabledNextButton)
            {
                nextButton.Fade(true);
                isEnabledNextButton = true;
            }

            if (currentIndex == 0)
            {
                previousButton.Fade(false);
                isEnabledPreviousButton = false;
            }
            else if (!isEnabledPreviousButton)
            {
                previousButton.Fade(true);
                isEnabledPreviousButton = true;
            }
        }

        /// <summary>
        /// Handler for filter changes. It rebuilds runs from all saved data, applies the character
        /// and outcome filters, and refills the date dropdown (index 0, the first filtered run).
        /// Then it shows that run, or hides the panel if none match.
        /// </summary>
        public void OnFilterAndLoadFirstRunData(int index)
        {
            if (isOnEnable)
            {
                return;
            }

            ReloadCharacterDropdown();
            FilterRunStats();
            InitializeDateDropDown();

            LoadCurrentRun();
        }

        /// <summary>
        /// The first pass keeps every run when the selected character text equals entry 0 of the
        /// stored names. Otherwise it keeps runs whose localized "&lt;character&gt;_N" text equals
        /// the selected entry. Then the win/lose dropdown is adapted to the outcomes left, and the
        /// second pass filters by outcome.
        /// </summary>
        private void FilterRunStats()
        {
            runs = runs.Select(a => a).Where(a => charactersDropdown.options[charactersDropdown.value].text.Equals(originalOptionsName[CHARACTERS][0]) || ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(a.character + "_N").Equals(originalOptionsName[CHARACTERS][charactersDropdown.value])).ToList();

            // Groups the remaining runs by outcome. With no runs left there are zero groups, and
            // neither branch below runs.
            var currentData = runs.GroupBy(a => a.winLose).ToArray();
            // The dropdown was reduced, but both outcomes are present again: restore the full
            // localized list and the raw keys, with index 0 selected.
            if (!isOnVictoryAndDefeat && currentData.Length > 1)
            {
                var localizedWinLose = new List<string>();
                for (int i = 0; i < winLoseData.Value.Count; i++)
                {
                    localizedWinLose.Add(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(winLoseData.Value[i]));
                }
                InitializeDropDown(winLoseDropdown, localizedWinLose.ToArray());
                originalOptionsName[WIN_LOSE].Clear();
                List<string> rawWinLose = new List<string>();
                for (int i = 0; i < winLoseData.Value.Count; i++)
                {
                    rawWinLose.Add(winLoseData.Value[i]);
                }
                originalOptionsName[WIN_LOSE] = rawWinLose;

                isOnVictoryAndDefeat = true;
            }
            else if (isOnVictoryAndDefeat && currentData.Length == 1)
            {
                InitializeDropDown(winLoseDropdown, new[] { ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(currentData[0].Key) });
                originalOptionsName[WIN_LOSE].Clear();
                originalOptionsName[WIN_LOSE].Add(currentData[0].Key);
                isOnVictoryAndDefeat = false;
            }

            // A selection whose text equals the localized ALL string keeps every run. Otherwise
            // runs must equal the raw key at the selected index.
            var originalWinLose = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ALL);
            runs = runs.Select(a => a).Where(a => winLoseDropdown.options[winLoseDropdown.value].text.Equals(originalWinLose) || a.winLose.Equals(originalOptionsName[WIN_LOSE][winLoseDropdown.value])).ToList();
        }

        /// <summary>
        /// Reads runs[dateDropdown.value], so runs must be non-empty; LoadCurrentRun checks this
        /// before calling.
        /// </summary>
        private void InitializeInfos()
        {
            RunStatsData.RunData currentInfoData = runs[dateDropdown.value];

            xpScoreTMP.text = currentInfoData.runScoreXP.ToString();

            anomalyLevelPanel.Populate(currentInfoData.anomalyLevel);
            astreaLevelPanel.Populate(currentInfoData.astreaLevel);

            #region Path

            // The callbacks below start a new inner list when InitializeInfo reports the next line
            // index. A row is only opened when an item goes into it, so lines advance one at a
            // time and no row is empty.
            int currentLineIndex = -1;
            pathsZoomables = new List<List<ZoomableInstance>>();
            InitializeInfo<string, NodeViewData>(currentInfoData.path, pathParentTransform, firstPathItemsTransform, pathItemPrefab.name, pathLayoutPrefab.name, pathSpacing, titlePaths.GetPreferredValues().x, (item) =>
            {
                // A saved path entry matches a node view by asset name. If none matches, the entry
                // is skipped.
                return nodeViewFactory.AllNodeViews.Select(a => a).FirstOrDefault(a => a.name == item);
            }, (go, item, info, lineIndex) =>
            {
                var instance = go.GetComponent<PathInstance>();
                instance.Initialize((NodeViewData)info);

                if (currentLineIndex != lineIndex)
                {
                    currentLineIndex++;
                    pathsZoomables.Add(new List<ZoomableInstance>());
                }

                pathsZoomables[lineIndex].Add(instance);
            }, null);
            #endregion

            #region Blessings
            currentLineIndex = -1;
            blessingsZoomables = new List<List<ZoomableInstance>>();
            InitializeInfo<string, OmenData>(currentInfoData.blessings, blessingParentTransform, firstBlessingsItemsTransform, blessingItemPrefab.name, blessingLayoutPrefab.name, blessingSpacing, titleBlessings.GetPreferredValues().x, (item) =>
            {
                // Both the saved name and each omen's asset name pass through the same formatting
                // before comparison. The saved name is also mapped with
                // GetBlessingNameFixedPostRelease first.
                var currentItem = allOmensList.GetOmenNameFormatedToCompare(allOmensList.GetBlessingNameFixedPostRelease(item));
                return allOmensList.OmenDatas.Select(a => a).FirstOrDefault(a => currentItem == allOmensList.GetOmenNameFormatedToCompare(a.name));
            }, (go, item, info, lineIndex) =>
            {
                var instance = go.GetComponent<OmenInstance>();
                instance.Initialize((OmenData)info, 0);
                if (currentLineIndex != lineIndex)
                {
                    currentLineIndex++;
                    blessingsZoomables.Add(new List<ZoomableInstance>());
                }

                blessingsZoomables[currentLineIndex].Add(instance);
            }, (items) =>
            {
                // Counts all saved blessings, including ones that matched no OmenData and were not
                // shown.
                blessingsCount = items.Count;
                UpdateBlessingsCountText();
            });
            #endregion

            #region Sentinels
            currentLineIndex = -1;
            sentinelItems = new List<List<ZoomableInstance>>();
            InitializeInfo<RuntimeCompanionSave, CompanionData>(currentInfoData.sentinels.RuntimeCompanions, sentinelParentTransform, firstSentinelsItemsTransform, sentinelItemPrefab.name, sentinelsLayoutPrefab.name, sentinelSpacing, titleSentinels.GetPreferredValues().x, (item) =>
            {
                // Matches the saved CompanionDataName against the companion asset names.
                return allCompanions.Companions.Select(a => a).FirstOrDefault(a => a.name == item.CompanionDataName);
            }, (go, item, info, lineIndex) =>
            {
                SentinelItem sentinel = go.GetComponent<SentinelItem>();

                var companionSave = (RuntimeCompanionSave)item;

                // Rebuilds the starting effects by looking up each saved effect name in
                // effectsList and pairing it with its saved amount.
                var startingEffects = new List<StartingEffect>();
                for (int i = 0; i < companionSave.StartingEffectSaves.Count; i++)
                {
                    var current = companionSave.StartingEffectSaves[i];
                    var currentEffect = effectsList.GetEffect(current.EffectName);
                    startingEffects.Add(new StartingEffect(currentEffect, current.EffectAmount));
                }

                if (currentLineIndex != lineIndex)
                {
                    currentLineIndex++;
                    sentinelItems.Add(new List<ZoomableInstance>());
                }
                // The last two arguments are the item's line and its column, which is the row's
                // count before this item is added.
                sentinel.SetSentinel((CompanionData)info, ((RuntimeCompanionSave)item).CompanionLevel, true, startingEffects, currentLineIndex, sentinelItems[currentLineIndex].Count);
                sentinelItems[currentLineIndex].Add(sentinel);
            }, (items) =>
            {
                sentinelsCount = items.Count;
                UpdateSentinelsCountText();
            });

            // Hands the freshly built sentinel grid to the preview canvas.
            runStatsCompanionPreviewCanvas.SetListSentinelItems(sentinelItems);
            #endregion

            // Dice use a fixed grid rather than InitializeInfo's width-based wrapping.
            InitializeDice(currentInfoData.diceInventorySave.DiceSaves);
        }

        /// <summary>
        /// Generic row builder. It first returns every extra item in the first row (keeping its
        /// child 0) and every extra row layout, with their children, to the pool. Then it adds one
        /// pooled item per entry that compareInfo resolves, wrapping to a new layout row when the
        /// running width reaches the threshold. OnInitializeObj gets the entry and its data as
        /// object plus the line index. OnFinished gets the whole input list.
        /// </summary>
        private void InitializeInfo<T, T2>(List<T> items, Transform parent, RectTransform currentItems, string prefabObjName, string prefabLayoutName, float spacing, float titleWidth, OnCompareInfo<T2, T> compareInfo, System.Action<GameObject, object, object, int> OnInitializeObj, System.Action<List<T>> OnFinished)
        {
            // Ends only because StoreObject moves the child out of this parent; otherwise the
            // child count would never drop.
            while (currentItems.childCount > 1)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(currentItems.GetChild(1).gameObject);
            }

            while (parent.childCount > 1)
            {
                var layout = parent.GetChild(1);
                while (layout.childCount > 0)
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(layout.GetChild(0).gameObject);
                }
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(layout.gameObject);
            }

            int actualLevelIndex = 0;
            currentItems.GetComponent<HorizontalLayoutGroup>().spacing = spacing;
            // For example, with itemWidth 50 and maxItemPerLine 10 the threshold is 450. A first
            // row starting at a title width of 100 holds 7 items (100, 150 ... 400 before each
            // add). Each later row starts at 0 and holds 9.
            var initialMaxLengthByLine = itemWidth * maxItemPerLine - itemWidth;
            var currentItemWidth = titleWidth;

            for (int i = 0; i < items.Count; i++)
            {
                var info = compareInfo(items[i]);
                if (info != null)
                {
                    // The check happens before adding an item, so an item is added whenever the
                    // width is still below the threshold.
                    if (currentItemWidth >= initialMaxLengthByLine)
                    {
                        currentItems = ReferenceSingleton<PoolHandler>.Instance.GetObject(prefabLayoutName, parent).GetComponent<RectTransform>();
                        currentItems.GetComponent<HorizontalLayoutGroup>().spacing = spacing;
                        currentItemWidth = 0;
                        actualLevelIndex++;
                    }

                    var item = ReferenceSingleton<PoolHandler>.Instance.GetObject(prefabObjName, currentItems);
                    currentItemWidth += itemWidth;
                    if (OnInitializeObj != null)
                    {
                        OnInitializeObj(item, items[i], info, actualLevelIndex);
                    }
                }
            }

            if (OnFinished != null)
            {
                OnFinished(items);
            }
        }

        /// <summary>
        /// blessingsCount fills the first placeholder of the localized format string.
        /// </summary>
        private void UpdateBlessingsCountText()
        {
            titleBlessings.text = string.Format(blessingLocalizedStringReference.GetLocalizedString(), blessingsCount);
        }

        private void UpdateSentinelsCountText()
        {
            titleSentinels.text = string.Format(sentinelsLocalizedStringReference.GetLocalizedString(), sentinelsCount);
        }
        #endregion

        #region Update Dice

        /// <summary>
        /// Child 1 of the dice parent is the grid that holds the dice items. It is emptied into the
        /// pool before the run's dice are added.
        /// </summary>
        private void InitializeDice(List<DiceSave> listDiceSave)
        {
            currentDiceItemsTransform = diceParentTransform.GetChild(1).GetComponent<RectTransform>();

            while (currentDiceItemsTransform.childCount > 0)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(currentDiceItemsTransform.GetChild(0).gameObject);
            }

            dicesOrderer = new List<DiceInfo>();
            for (int i = 0; i < listDiceSave.Count; i++)
            {
                // Three name fragments are rewritten and "die" is appended before the lookup.
                // Saves that match no dice are skipped.
                var currentDice = allPlayerDicesList.GetDice(listDiceSave[i].DiceName.Replace("darkenlightenment", "gloomyenlightenment").Replace("unstablescrapping", "enduringscrapping").Replace("overloadedrepair", "enduringrepair") + DIE);
                if (currentDice != null)
                {
                    // TryToCreateForgedDice returns the dice to show and reports whether it is
                    // forged. The shown copy takes the listed dice's name.
                    var copy = saveSystem.TryToCreateForgedDice(listDiceSave[i], currentDice, out bool isForged);
                    copy.DiceName = currentDice.DiceName;

                    dicesOrderer.Add(new DiceInfo(copy, listDiceSave[i].DiceAmount, isForged));
                }
            }

            // Order by tiers and remove the IgnoreDicie Tier
            dicesOrderer = dicesOrderer.Where(a => a.dice.DiceTier != ignoreDiceTier).Select(a => a).OrderBy(a => orderDiceTiers.IndexOf(a.dice.DiceTier)).ToList();

            currentDiceItems = new List<List<ZoomableInstance>>();
            int currentLineIndex = -1;
            totalDiceCount = 0;
            var modValue = diceGridLayout.constraintCount;
            for (int i = 0; i < dicesOrderer.Count; i++)
            {
                var go = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceItemPrefab.name, currentDiceItemsTransform);

                if (i % modValue == 0)
                {
                    currentLineIndex++;
                    currentDiceItems.Add(new List<ZoomableInstance>());
                }

                var currentDiceItem = go.GetComponent<DiceItem>();
                currentDiceItem.SetDice(dicesOrderer[i].dice, dicesOrderer[i].count, false, dicesOrderer[i].isForged, currentLineIndex, currentDiceItems[currentLineIndex].Count);
                currentDiceItems[currentLineIndex].Add(currentDiceItem);
                // Adds each saved DiceAmount, so the total counts copies, not distinct entries.
                totalDiceCount += dicesOrderer[i].count;
            }

            runStatsDicePreviewCanvas.SetListDiceItems(currentDiceItems);
            UpdateDiceCountText();
        }

        /// <summary>
        /// Builds the dice title: the localized total, then one "&lt;amount&gt; x &lt;tier&gt;"
        /// part per tier in orderDiceTiers that has dice, separated by two spaces. For example, 3
        /// common and 1 rare in that order give "&lt;total text&gt; 3 x Common  1 x Rare".
        /// </summary>
        private void UpdateDiceCountText()
        {
            string finalTitle = string.Format(diceLocalizedStringReference.GetLocalizedString(), totalDiceCount) ?? "";

            // Add each tier count on list
            List<DiceTierCounter> diceTierCounters = new List<DiceTierCounter>();
            for (int i = 0; i < orderDiceTiers.Count; i++)
            {
                diceTierCounters.Add(new DiceTierCounter(orderDiceTiers[i], 0));
            }

            // Verify the quantity of each dice tier
            for (int i = 0; i < diceTierCounters.Count; i++)
            {
                var currentTier = diceTierCounters[i];
                for (int j = 0; j < dicesOrderer.Count; j++)
                {
                    var diceInfo = dicesOrderer[j];

                    if (diceInfo.dice.DiceTier == currentTier.diceTier)
                    {
                        currentTier.diceTierAmount += diceInfo.count;
                    }
                }
            }

            // Remove if the tier dices count is zero
            for (int i = diceTierCounters.Count - 1; i >= 0; i--)
            {
                var currentTier = diceTierCounters[i];
                if (currentTier.diceTierAmount == 0)
                {
                    diceTierCounters.Remove(currentTier);
                }
            }

            // Now complete the title with the tiers dices count
            if (!LanguagesIndexes.IsIgnoreSpacingOnSomeUI())
            {
                finalTitle += " "; // Add a space after the "1 DICES FOUND"
            }

            for (int i = 0; i < diceTierCounters.Count; i++)
            {
                if (i >= 1)
                {
                    finalTitle += "  "; // Add two spaces before the second one
                }
                var currentTier = diceTierCounters[i];
                finalTitle += $"{currentTier.diceTierAmount} x {currentTier.diceTier.GetLocalizedDiceTier()}";
            }

            titleDice.text = finalTitle;
        }
        #endregion

        #region Button Event Methods

        /// <summary>
        /// Shows the canvas by enabling the Canvas component; the GameObject stays active either
        /// way.
        /// </summary>
        public void RunStatsTabPressed()
        {
            runstatsCanvas.enabled = true;
        }

        public void OtherTabPressed()
        {
            runstatsCanvas.enabled = false;
        }

        /// <summary>
        /// This method is used to identify the characters that have runs
        /// </summary>
        private void ReloadCharacterDropdown()
        {
            // Copies the stored runs in reverse order, so the last stored run comes first. Then it
            // lists the localized names, in charactersList order, of characters with at least one
            // run.
            runs = new List<RunStatsData.RunData>();

            for (int i = runStatsData.datas.Count - 1; i >= 0; i--)
            {
                runs.Add(runStatsData.datas[i]);
            }

            charactersHaveRuns = new List<string>();

            for (int i = 0; i < charactersData.charactersList.Length; i++)
            {
                if (runs.Find(a => a.character == charactersData.charactersList[i].CharacterName) != null)
                {
                    charactersHaveRuns.Add(charactersData.charactersList[i].LocalizedCharacterName);
                }
            }
        }

        /// <summary>
        /// SetValueWithoutNotify keeps the dropdown's change event from firing, so the run is
        /// loaded by the explicit call below instead.
        /// </summary>
        public void NextRunButton()
        {
            if (dateDropdown.value < dateDropdown.options.Count)
            {
                dateDropdown.SetValueWithoutNotify(dateDropdown.value + 1);
                LoadRunDataByDateIndex(dateDropdown.value);
            }
        }

        /// <summary>
        /// Steps to the previous date option without the dropdown event, then loads it; at index 0
        /// nothing happens.
        /// </summary>
        public void PreviousRunButton()
        {
            if (dateDropdown.value > 0)
            {
                dateDropdown.SetValueWithoutNotify(dateDropdown.value - 1);
                LoadRunDataByDateIndex(dateDropdown.value);
            }
        }

        #endregion

        /// <summary>
        /// Entry point for first setup; it marks the canvas initialized only after Initialize has
        /// finished.
        /// </summary>
        public void OnInitializeGameStatsAndCompendium()
        {
            Initialize();
            initialized = true;
        }

        /// <summary>
        /// Rebuilds the language-dependent options while keeping the current selections. CHARACTERS
        /// is removed because InitializeCharacterDropdown adds it again. Flipping
        /// isOnVictoryAndDefeat makes FilterRunStats take the branch that rebuilds the win/lose
        /// options it currently shows, now localized in the new language. The date dropdown keeps
        /// its index.
        /// </summary>
        public void OnLanguageChanged()
        {
            if (initialized)
            {
                ReloadCharacterDropdown();
                originalOptionsName.Remove(CHARACTERS);

                isOnVictoryAndDefeat = !isOnVictoryAndDefeat;

                InitializeCharacterDropdown(false);
                FilterRunStats();
                InitializeDropDown(dateDropdown, runs.Select(a => a.playedDate).ToArray(), false);
                LoadCurrentRun();
            }
        }
    }
}
