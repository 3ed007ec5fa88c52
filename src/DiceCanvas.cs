/*
 * Lists dice in a compendium tab and drives a preview panel. The character dropdown index picks
 * the source: a character's reward dice, or the hex dice for the extra last entry. The tier
 * dropdown then filters or sorts that list, and pooled DiceItem rows are respawned a chunk per
 * frame. LoadCharacterDiceFilter rebuilds the tier options and calls LoadTierFilter, which calls
 * PopulateDices to start SpawnInChunksRoutine. Hover, exit and selection events reach the preview
 * canvas after a delay or grace period; populateCompleted blocks hover handling and defers mod
 * reloads while rows are still spawning.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GalreNia;
using GalreNia.Variables;
using UnityEngine.Events;
using Astrea;

public class DiceCanvas : MonoBehaviour
{
    /// <summary>
    /// LoadTierFilter casts currentTierIndex to this enum, so only index 6 (name A-Z) and 7 (name
    /// Z-A) choose a name sort.
    /// </summary>
    enum OrderName
    {
        Normal = 6,
        Inversed,
    }

    [Header("Components")]
    [SerializeField] private CompendiumDicePreview previewCanvas;
    [SerializeField] private Canvas diceCanvasCanvas;
    [Header("Prefab")]
    [SerializeField] private DiceItem prefabDiceItem;
    [SerializeField] private Transform content;
    [Header("TextMeshPro")]
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI subTitle;
    [Header("Dice Data")]
    [SerializeField] private DiceTiersList tierOrder;
    [SerializeField] private CharactersList charactersOrder;
    [SerializeField] private HexDiceList hexDices;
    [SerializeField] private DicesRewardsListsList allDicesRewards;
    [SerializeField] private AllPlayerDicesList allPlayerDicesList;
    [SerializeField] private PlayerDice orionSolarCradle;
    [SerializeField] private PlayerDice[] orionNotRewardDices;
    [Header("Dropdowns")]
    [SerializeField] private TMP_Dropdown listDiceDropdown;
    [SerializeField] private TMP_Dropdown tierDropdown;
    [Header("Scrollbar")]
    [SerializeField] private Scrollbar scrollbar;
    [Header("MouseOver Preview")]
    [SerializeField] private FloatReference mouseOverDelay;
    [Header("Listener")]
    [SerializeField] private GameObject canvasDiceListener;

    private List<PlayerDice> currentDiceList;
    private List<PlayerDice> originalDiceList;
    private DiceItem[] currentDiceItems;
    int currentCharacterIndex;
    DiceItem currentDiceItem;

    int totalDices;
    private Coroutine coroutineMouseOver;
    private Coroutine coroutineMouseExit;
    /// <summary>
    /// Number of DiceItem rows spawned per frame by SpawnInChunksRoutine.
    /// </summary>
    const int COUNT_SPAWN = 20;

    bool backButtonClicked;
    bool languageChanged;
    bool populateCompleted;
    bool isHoveringDiceItem;
    int discoveredDiceCount;
    /// <summary>
    /// Set when a mod load arrives mid-spawn; SpawnInChunksRoutine reloads the list when it
    /// finishes and then clears this flag.
    /// </summary>
    bool reloadAllDiceForModdingWhenPopulateIsOver;
    private Coroutine coroutineSpawnInChunks;

    public void Initialize()
    {
        InitializeDropdowns();
        currentTierIndex = 0;
        totalDices = allPlayerDicesList.GetAllPlayerDiceTotalWithoutTutorialAndDebug();
        SetTitleText(totalDices);
        LoadCharacterDiceFilter(currentCharacterIndex);
        // Only sets a flag; the rows and tier labels are refreshed at the next DiceTabPressed
        // rather than on the event itself.
        LocalizationManager.Instance.OnLanguageChanged += () => { languageChanged = true; };
    }

    public void DiceTabPressed()
    {
        diceCanvasCanvas.enabled = true;

        // With mouse or keyboard, clicking the remembered item again restores its selected state
        // when the tab reopens.
        if (!InputManager.Instance.IsJoystickBeingUsed && currentDiceItem)
        {
            currentDiceItem.OnClick();
        }

        backButtonClicked = false;
        previewCanvas.ShowLastDice();

        if (languageChanged)
        {
            languageChanged = false;
            UpdateCanvas();
        }

        // The scrollbar size is reset one frame later instead of immediately.
        InvokeAlternatives.InvokeAfterFrame(this, () =>
        {
            scrollbar.size = 0f;
        });
    }

    public void OtherTabPressed()
    {
        previewCanvas.HideDicePreview();
        diceCanvasCanvas.enabled = false;
    }

    void UpdateCanvas()
    {
        ReloadAllDices();
        InitializeTierDropdown();
        SetTitleText(totalDices);
    }

    public bool IsDiceListPopulated()
    {
        return populateCompleted;
    }

    public void HideDicePreview()
    {
        previewCanvas.HideDicePreview();
    }

    void SetTitleText(int totalDicesCount)
    {
        // Gives, for example, "Dice (12/40)": discovered count over the total passed in.
        title.text = $"{LocalizationManager.Instance.GetLocalizedString("Dice")} ({allPlayerDicesList.GetAllPlayerDiceDiscoveredTotal()}/{totalDicesCount})";
    }

    void ReloadAllDices()
    {
        if (currentDiceItems == null)
        {
            return;
        }

        for (int i = 0; i < currentDiceItems.Length; i++)
        {
            currentDiceItems[i].Reload();
        }
    }

    void InitializeDropdowns()
    {
        InitializeDiceDropdown();
        InitializeTierDropdown();
    }

    /// <summary>
    /// Option order is All, tiers, A-Z, Z-A. With five tiers, a normal character gets All=0, tiers
    /// 1..5, A-Z=6 and Z-A=7, which matches OrderName. The hex list gets only All=0 and A-Z=1.
    /// </summary>
    void InitializeTierDropdown()
    {
        tierDropdown.ClearOptions();

        // All
        tierDropdown.options.Add(new TMP_Dropdown.OptionData(LocalizationManager.Instance.GetLocalizedString("All")));

        // Dice Tiers
        if (currentCharacterIndex < charactersOrder.charactersList.Length)
        {
            // Character 0 skips the first tier, so its indices are one lower: with five tiers, A-Z
            // is 5. LoadTierFilter adds the one back.
            if (currentCharacterIndex == 0)
            {
                for (int i = 1; i < tierOrder.diceTiers.Length; i++)
                {
                    tierDropdown.options.Add(new TMP_Dropdown.OptionData(tierOrder.diceTiers[i].GetLocalizedDiceTier()));
                }
            }
            else
            {
                for (int i = 0; i < tierOrder.diceTiers.Length; i++)
                {
                    tierDropdown.options.Add(new TMP_Dropdown.OptionData(tierOrder.diceTiers[i].GetLocalizedDiceTier()));
                }
            }
        }

        // Name
        tierDropdown.options.Add(new TMP_Dropdown.OptionData("A-Z"));

        if (currentCharacterIndex < charactersOrder.charactersList.Length)
        {
            tierDropdown.options.Add(new TMP_Dropdown.OptionData("Z-A"));
        }

        // Sets the option without firing the dropdown's onValueChanged, so rebuilding does not
        // trigger a new filter pass.
        tierDropdown.SetValueWithoutNotify(currentTierIndex);
        tierDropdown.RefreshShownValue();
    }

    void InitializeDiceDropdown()
    {
        listDiceDropdown.ClearOptions();

        for (int i = 0; i < charactersOrder.charactersList.Length; i++)
        {
            // An entry whose CharacterEnum tests true is labelled with the localized neutral name.
            if (charactersOrder.charactersList[i].CharacterEnum)
            {
                listDiceDropdown.options.Add(new TMP_Dropdown.OptionData(LocalizationManager.Instance.GetLocalizedNeutral()));
            }
            else if (charactersOrder.charactersList[i].CharacterName == "Orion")
            {
                // Orion's name stays hidden as "??????" until the character is unlocked.
                if (charactersOrder.charactersList[i].CharacterProgression.CharacterUnlocked)
                {
                    listDiceDropdown.options.Add(new TMP_Dropdown.OptionData(charactersOrder.charactersList[i].LocalizedCharacterName));
                }
                else
                {
                    listDiceDropdown.options.Add(new TMP_Dropdown.OptionData("??????"));
                }
            }
            else
            {
                listDiceDropdown.options.Add(new TMP_Dropdown.OptionData(charactersOrder.charactersList[i].LocalizedCharacterName));
            }
        }

        // Extra last option, labelled with the first hex die's tier. Its index equals
        // charactersList.Length, which LoadCharacterDiceFilter treats as the hex list.
        listDiceDropdown.options.Add(new TMP_Dropdown.OptionData(hexDices.dice.First().DiceTier.GetLocalizedDiceTier()));

        listDiceDropdown.SetValueWithoutNotify(currentCharacterIndex);
        listDiceDropdown.RefreshShownValue();
    }

    public void LoadCharacterDiceFilter(int index)
    {
        // currentTierIndex holds the value shifted up by LoadTierFilter for character 0, so it is
        // lowered back to a dropdown index first. Example: A-Z is stored as 6, becomes 5 here, and
        // LoadTierFilter raises it to 6 again.
        if (index == 0 && currentTierIndex > 0)
        {
            currentTierIndex--;
        }

        currentCharacterIndex = index;

        if (currentCharacterIndex < charactersOrder.charactersList.Length)
        {
            Character character = charactersOrder.charactersList[currentCharacterIndex];

            // Characters dice
            originalDiceList = allDicesRewards.GetDiceRewardsList(character).GetAllDice(true).Select(a => a as PlayerDice).ToList();

            if (character.CharacterName == "Orion")
            {
                // Removing and then adding moves the solar cradle to the end of the list, or
                // appends it if it was missing. The non-reward dice follow it.
                originalDiceList.Remove(orionSolarCradle);
                originalDiceList.Add(orionSolarCradle);
                originalDiceList.AddRange(orionNotRewardDices);
            }

            tierDropdown.gameObject.SetActive(true);
        }
        else
        {
            // Enemies dice
            tierDropdown.gameObject.SetActive(false);
            originalDiceList = hexDices.dice.Select(a => a as PlayerDice).ToList();
        }

        // Shallow copy, so filters can replace currentDiceList without touching originalDiceList.
        currentDiceList = originalDiceList.Select(a => a).ToList();

        InitializeTierDropdown();
        LoadTierFilter(currentTierIndex);
    }

    public int GetCurrentDiceItems()
    {
        return currentDiceItems != null ? currentDiceItems.Length : 0;
    }

    /// <summary>
    /// Stops any spawn in progress and returns every child of content to the pool. It then sizes
    /// currentDiceItems to the new list, starts the chunked spawn and counts discovered dice for
    /// the subtitle.
    /// </summary>
    void PopulateDices()
    {
        if (coroutineSpawnInChunks != null)
        {
            CoroutineHandler.Instance.StopCoroutine(coroutineSpawnInChunks);
        }

        List<Transform> children = content.GetChildren();

        for (int i = children.Count - 1; i >= 0; --i)
        {
            PoolHandler.Instance.StoreObject(children[i].gameObject);
        }

        currentDiceItems = new DiceItem[currentDiceList.Count];
        coroutineSpawnInChunks = CoroutineHandler.Instance.Run(SpawnInChunksRoutine(COUNT_SPAWN));

        discoveredDiceCount = 0;

        for (int i = 0; i < currentDiceList.Count; i++)
        {
            if (currentDiceList[i].CompendiumItemState == CompendiumItemState.Discovered)
            {
                discoveredDiceCount++;
            }
        }

        SetSubTitle();
    }

    void SetSubTitle()
    {
        // Dropdown label of the current entry plus a discovered count, for example "Orion (3/10)".
        subTitle.text = $"{listDiceDropdown.options[currentCharacterIndex].text} ({discoveredDiceCount}/{currentDiceList.Count})";
    }

    /// <summary>
    /// Each pass spawns up to countSpawns rows and waits a frame. With 45 dice and 20 per pass, the
    /// passes cover 0-19, 20-39 and 40-44. A fourth pass spawns nothing, leaves isFinished true and
    /// ends the loop.
    /// </summary>
    IEnumerator SpawnInChunksRoutine(int countSpawns)
    {
        populateCompleted = false;
        int currentStartIndexChunk = 0;
        bool isFinished = false;
        bool isFirstChunk = true;

        while (!isFinished)
        {
            isFinished = true;

            for (int i = currentStartIndexChunk; i < currentDiceList.Count && i < currentStartIndexChunk + countSpawns; i++)
            {
                PlayerDice currentDice = currentDiceList[i];
                DiceItem diceItem = PoolHandler.Instance.GetObject(prefabDiceItem.name, content).GetComponent<DiceItem>();
                currentDiceItems[i] = diceItem;
                diceItem.SetDice(currentDice, 0, true);
                diceItem.ResetClick();
                isFinished = false;
            }

            // Selects the first row and previews it. While this runs, the row's button description
            // data is disabled and its action panel is off; both flags are restored 30 frames
            // later.
            if (isFirstChunk && currentDiceList.Count > 0)
            {
                isFirstChunk = false;

                DiceItem firstDiceItem = currentDiceItems[0];
                bool disableButtonDescriptionData = firstDiceItem.DisableButtonDescriptionData;
                bool enableActionDescriptionPanel = firstDiceItem.EnableActionDescriptionPanel;

                firstDiceItem.SetDisableButtonDescriptionData(true);
                firstDiceItem.SetEnableActionDescriptionPanel(false);
                firstDiceItem.OnClick();
                firstDiceItem.OnMouseOver();
                previewCanvas.OnClickToShowDicePreview(firstDiceItem.Dice, firstDiceItem.CompendiumItemState);
                currentDiceItem = firstDiceItem;

                InvokeAlternatives.InvokeAfterMultipleFrames(this, 30, () =>
                {
                    firstDiceItem.SetDisableButtonDescriptionData(disableButtonDescriptionData);
                    firstDiceItem.SetEnableActionDescriptionPanel(enableActionDescriptionPanel);
                });
            }

            currentStartIndexChunk += countSpawns;
            yield return null;
        }

        tierDropdown.RefreshShownValue();
        scrollbar.value = 1f;
        // From here, hover events are handled again and OnDiceModificationModLoaded reloads at
        // once instead of deferring.
        populateCompleted = true;

        // A mod load that arrived during spawning is applied now by rebuilding the list, which
        // restarts this routine. The preview is hidden a frame later.
        if (reloadAllDiceForModdingWhenPopulateIsOver)
        {
            LoadCharacterDiceFilter(currentCharacterIndex);
            reloadAllDiceForModdingWhenPopulateIsOver = false;

            InvokeAlternatives.InvokeAfterFrame(CoroutineHandler.Instance, () =>
            {
                HideDicePreview();
            });
        }
    }

    /// <summary>
    /// Stays -1 until Initialize sets it to 0.
    /// </summary>
    int currentTierIndex = -1;
    /// <summary>
    /// index is a tier dropdown index. 0 sorts all dice by tier position, an index k inside the
    /// tier range keeps diceTiers[k-1], and 6 or 7 sort by localized name. Afterwards the list is
    /// grouped by compendium state.
    /// </summary>
    public void LoadTierFilter(int index)
    {
        currentTierIndex = index;

        if (currentTierIndex >= 0)
        {
            tierDropdown.value = currentTierIndex;
            tierDropdown.RefreshShownValue();
        }

        if (currentTierIndex == 0)
        {
            // All
            currentDiceList = originalDiceList.OrderBy(a => Array.IndexOf(tierOrder.diceTiers, a.DiceTier)).ToList();
        }
        else
        {
            // Character 0 shifts the index up one to match its missing first tier. For the hex
            // list, any non-zero choice becomes 0.
            if (currentCharacterIndex == 0)
            {
                currentTierIndex++;
            }
            else if (currentCharacterIndex >= charactersOrder.charactersList.Length)
            {
                currentTierIndex = 0;
            }
        }

        // Example: character 1 with index 3 keeps diceTiers[2], as does character 0 with dropdown
        // 2, which was shifted to 3.
        if (currentTierIndex != 0 && currentTierIndex - 1 < tierOrder.diceTiers.Length)
        {
            // Tiers
            currentDiceList = originalDiceList.Where(a => a.DiceTier == tierOrder.diceTiers[currentTierIndex - 1]).ToList();
        }
        else
        {
            OrderName orderName = (OrderName)currentTierIndex;

            switch (orderName)
            {
                case OrderName.Normal:
                    currentDiceList = originalDiceList.OrderBy(a => LocalizationManager.Instance.GetLocalizedString(a.GetNameID())).ToList();
                    break;

                case OrderName.Inversed:
                    // Sorted ascending and then reversed, giving Z-A.
                    currentDiceList = originalDiceList.OrderBy(a => LocalizationManager.Instance.GetLocalizedString(a.GetNameID())).ToList();
                    currentDiceList.Reverse();
                    break;

                // Index 0 arrives here and only logs, so the tier-sorted list from above is kept.
                default:
                    Debug.Log("Order name not exists");
                    break;
            }
        }

        // OrderBy is stable, so tier or name order is kept within each CompendiumItemState group.
        currentDiceList = currentDiceList.Select(a => a).OrderBy(a => (int)a.CompendiumItemState).ToList();
        PopulateDices();
    }

    /// <summary>
    /// Picking the current item again does nothing. Otherwise the previous item's click state is
    /// reset before the preview switches.
    /// </summary>
    public void OnSelectDiceItem(DiceItem diceItem)
    {
        if (diceItem != currentDiceItem)
        {
            if (currentDiceItem != null)
            {
                currentDiceItem.ResetClick();
            }

            currentDiceItem = diceItem;
            previewCanvas.OnClickToShowDicePreview(diceItem.Dice, diceItem.CompendiumItemState);
        }
    }

    /// <summary>
    /// Ignored after the back button or while rows are still spawning. Each new hover restarts the
    /// delay and cancels a pending exit.
    /// </summary>
    public void OnMouseOverDiceItem(DiceItem diceItem)
    {
        if (backButtonClicked)
        {
            return;
        }

        if (!populateCompleted)
        {
            return;
        }

        if (coroutineMouseOver != null)
        {
            StopCoroutine(coroutineMouseOver);
            coroutineMouseOver = null;
        }

        if (coroutineMouseExit != null)
        {
            StopCoroutine(coroutineMouseExit);
            coroutineMouseExit = null;
        }

        coroutineMouseOver = StartCoroutine(OnMouseOverDiceItemRoutine(diceItem));
    }

    /// <summary>
    /// Counts mouseOverDelay down by frame time; for example, 0.5 seconds at 60 fps takes about 30
    /// frames. Every frame it also cancels any exit routine started meanwhile.
    /// </summary>
    IEnumerator OnMouseOverDiceItemRoutine(DiceItem diceItem)
    {
        float countDown = mouseOverDelay.Value;
        isHoveringDiceItem = true;

        yield return new WaitUntil(() =>
        {
            if (coroutineMouseExit != null)
            {
                StopCoroutine(coroutineMouseExit);
                coroutineMouseExit = null;
            }

            countDown -= Time.deltaTime;

            return countDown <= 0f;
        });

        isHoveringDiceItem = true;
        previewCanvas.OnMouseOverToShowDicePreview(diceItem.Dice, diceItem.CompendiumItemState);
        coroutineMouseOver = null;
    }

    /// <summary>
    /// Cancels a pending hover and starts a 0.125 second grace period, so moving straight onto
    /// another row does not flash the last dice.
    /// </summary>
    public void OnMouseExitDiceItem()
    {
        if (backButtonClicked)
        {
            return;
        }

        isHoveringDiceItem = false;

        if (coroutineMouseOver != null)
        {
            StopCoroutine(coroutineMouseOver);
            coroutineMouseOver = null;
        }

        if (coroutineMouseExit != null)
        {
            StopCoroutine(coroutineMouseExit);
            coroutineMouseExit = null;
        }

        coroutineMouseExit = StartCoroutine(OnMouseExitDiceItemRoutine());
    }

    /// <summary>
    /// After the grace period it does nothing if the tab was closed. If no new hover has begun, it
    /// falls back to the last shown dice.
    /// </summary>
    IEnumerator OnMouseExitDiceItemRoutine()
    {
        yield return new WaitForSeconds(0.125f);

        if (!diceCanvasCanvas.enabled)
        {
            yield break;
        }

        if (!isHoveringDiceItem)
        {
            previewCanvas.ShowLastDice();
        }

        coroutineMouseExit = null;
    }

    /// <summary>
    /// Blocks hover and exit handling until DiceTabPressed clears backButtonClicked.
    /// </summary>
    public void OnCompendiumBackButtonPressed()
    {
        backButtonClicked = true;

        if (coroutineMouseOver != null)
        {
            StopCoroutine(coroutineMouseOver);
            coroutineMouseOver = null;
        }

        if (coroutineMouseExit != null)
        {
            StopCoroutine(coroutineMouseExit);
            coroutineMouseExit = null;
        }

        previewCanvas.HideDicePreview();
        canvasDiceListener.SetActive(false);
    }

    /// <summary>
    /// Reopens only when the dice tab was the visible one.
    /// </summary>
    public void OnCompendiumButtonPressed()
    {
        if (diceCanvasCanvas.enabled)
        {
            DiceTabPressed();
            canvasDiceListener.SetActive(true);
        }
    }

    /// <summary>
    /// Rebuilds the character labels and the subtitle, which reads them.
    /// </summary>
    public void OnLanguageChanged()
    {
        InitializeDiceDropdown();
        SetSubTitle();
    }

    /// <summary>
    /// While spawning, the reload is deferred to the end of SpawnInChunksRoutine. Otherwise the
    /// list is rebuilt now and the preview is hidden one frame later.
    /// </summary>
    public void OnDiceModificationModLoaded()
    {
        if (!populateCompleted)
        {
            reloadAllDiceForModdingWhenPopulateIsOver = true;
            return;
        }

        LoadCharacterDiceFilter(currentCharacterIndex);

        InvokeAlternatives.InvokeAfterFrame(CoroutineHandler.Instance, () =>
        {
            HideDicePreview();
        });
    }
}
