/*
 * Shows a paged grid of a player's dice pool. OnShowPoolCanvas fades the panel in, fills the
 * title, copies the dice list, counts dice per tier for the tier summary, resets paging and fills
 * the previews, then hands joystick control and a close shortcut to the InputManager. Preview
 * slots are pooled objects created on the first fill and reused for every page. Each page shows
 * dicePreviewAmount dice starting at pageCounter * dicePreviewAmount. The 3D dice spawned by the
 * previews go back to the pool before each refill and when the panel hides.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;
using UnityEngine.EventSystems;
using FMODUnity;
using Rewired;
using FMOD.Studio;
using NaughtyAttributes;

namespace Astrea
{
    public class DicePoolPanel : MonoBehaviour
    {
        #region FIELDS

        /// <summary>
        /// dicePreviewAmount is both the number of slots per page and the divisor for the page
        /// count. The first fill also reads that many child positions from dicePreviewHolders, so
        /// the holder needs at least this many children.
        /// </summary>
        [Header("Dice Preview")]
        [SerializeField] private int dicePreviewAmount = 6;

        [Header("Joystick")]
        [SerializeField] private bool checkForCancelButtonUp;
        /// <summary>
        /// When set, joystick confirm treats the selected preview as a DicePreviewSearchDice, and
        /// fading out returns the panel's parent to the pool.
        /// </summary>
        [SerializeField] private bool dicePreviewSearchDiceAction;
        [SerializeField, ShowIf("dicePreviewSearchDiceAction")] private Button hideButton;
        [SerializeField, ShowIf("dicePreviewSearchDiceAction")] private Button unhideButton;
        [SerializeField] private bool dontDisableAllDicePanelJoystickInputAfterConfirmButton;

        [Header("Confirm Canvas")]
        [SerializeField] private bool enableConfirmCanvasPrefab;
        [SerializeField, ShowIf("enableConfirmCanvasPrefab")] protected GameObject confirmCanvasPrefab;
        [SerializeField] private bool enableConfirmCanvasBackgroundSprite;
        [SerializeField, ShowIf("enableConfirmCanvasBackgroundSprite")] protected Sprite confirmCanvasBackgroundSprite;

        [SerializeField] protected DicePanelShopRewardsJoystickKeyboardGlyphPanel dicePanelJoystickKeyboardGlyphPanel;
        [SerializeField] protected bool canGoBack;
        [SerializeField] private bool canSkip;
        [SerializeField, ShowIf("canSkip")] protected SkipRewardButton skipRewardButton;

        [SerializeField] private GameObject dicePreviewPrefab;
        [SerializeField] private Transform dicePreviewHolders;

        [Header("Components")]
        [SerializeField] protected TextMeshProUGUI poolNameText;
        [SerializeField] private GameObject previousButton;
        [SerializeField] protected Button backButton;
        [SerializeField] private GameObject nextButton;
        [SerializeField] private TextMeshProUGUI pageCounterText;

        [Header("Tooltip")]
        [SerializeField] private GalreNia.Variables.GameObjectReference actionDescriptionActionOwnerReference;

        [Header("Runtime")]
        [SerializeField] private DicePreview[] dicePreviews;
        [SerializeField] private ZoomableDicePreview[] zoomableDicePreviews;
        /// <summary>
        /// Zero-based page index; the page label shows it plus one.
        /// </summary>
        [SerializeField] private int pageCounter;
        /// <summary>
        /// Filled from GetAllDices on each show; every paging calculation reads its Count.
        /// </summary>
        [SerializeField] protected List<Dice> dices;

        protected FadeCanvasGroup fadeCanvasGroup;

        /// <summary>
        /// Makes sure the confirm canvas prefab's pool is registered only once per component, even
        /// though OnEnable runs on every enable.
        /// </summary>
        private bool confirmCanvasSpawned;
        private DiceTierAmountPanel diceTierAmountPanel;

        protected GameObject confirmCanvas;

        protected bool disableJoystickGoBack;

        protected bool isOpened;

        #endregion

        #region PROPERTIES

        public bool DicePreviewSearchDiceAction => dicePreviewSearchDiceAction;
        public Button HideButton => hideButton;
        public Button UnhideButton => unhideButton;
        public bool CanGoBack => canGoBack;
        public SkipRewardButton SkipRewardButton => skipRewardButton;
        public Button BackButton => backButton;
        public GameObject PreviousButton => previousButton;
        public GameObject NextButton => nextButton;
        public ZoomableDicePreview[] ZoomableDicePreviews => zoomableDicePreviews;
        public bool DisableJoystickGoBack => disableJoystickGoBack;
        public bool IsOpened => isOpened;

        #endregion

        #region METHODS

        /// <summary>
        /// Runs on every enable and takes a new confirm canvas from the pool each time. With
        /// enableConfirmCanvasBackgroundSprite set, it initializes a ConfirmDiceCanvas with the
        /// sprite. Otherwise it initializes a ConfirmDestroyDuplicateForgeCanvas, so the prefab
        /// must carry whichever component the flag selects.
        /// </summary>
        private void OnEnable()
        {
            if (!confirmCanvasPrefab)
                return;

            if (!confirmCanvasSpawned)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(confirmCanvasPrefab);
                confirmCanvasSpawned = true;
            }

            confirmCanvas = ReferenceSingleton<PoolHandler>.Instance.GetObject(confirmCanvasPrefab.name);

            if(enableConfirmCanvasBackgroundSprite)
                confirmCanvas.GetComponent<ConfirmDiceCanvas>().Initialize(confirmCanvasBackgroundSprite);
            else
                confirmCanvas.GetComponent<ConfirmDestroyDuplicateForgeCanvas>().Initialize();
        }

        /// <summary>
        /// Both lookups are cached once. The show and hide methods need a FadeCanvasGroup on a
        /// parent, and the tier count step needs a DiceTierAmountPanel on a child.
        /// </summary>
        private void Awake()
        {
            fadeCanvasGroup = GetComponentInParent<FadeCanvasGroup>();
            diceTierAmountPanel = GetComponentInChildren<DiceTierAmountPanel>();
        }
        
        /// <summary>
        /// dices must be assigned before InitializePanel and PopulateDicePreviews, because both
        /// read dices.Count.
        /// </summary>
        public virtual void OnShowPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData)
        {
            isOpened = true;

            fadeCanvasGroup.Fade(true);

            // The tooltip owner points at the battle's player object when a BattleHandler exists,
            // and is cleared to null otherwise.
            if(ReferenceSingleton<BattleHandler>.Instance != null)
                actionDescriptionActionOwnerReference.Set(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);
            else
                actionDescriptionActionOwnerReference.Set(null);

            poolNameText.SetText(GetDicePoolNameTitle(playerDiceInventoryData));

            dices = playerDiceInventoryData.GetAllDices();

            PopulatePoolDiceTierAmountInstances(playerDiceInventoryData);

            InitializePanel();
            PopulateDicePreviews();

            ReferenceSingleton<InputManager>.Instance.InitializeAllDicePanelJoystickInput(this, checkForCancelButtonUp, GetJoystickConfirmButtonAction(),
                dontDisableAllDicePanelJoystickInputAfterConfirmButton, GetJoystickConfirmButtonDicePreviewAction());
            // The close shortcut goes through OnEscapePress, so it only acts while the back button
            // is active and the panel is open. OnHideAllDicePanel removes it.
            ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = new Action(() => ShortcutButtonPressedClosePanel());
        }

        private void ShortcutButtonPressedClosePanel()
        {
            OnEscapePress();
        }

        /// <summary>
        /// Sums item amounts per tier name; for example, an item holding three copies of a Safe die
        /// adds 3 to "Safe". Items whose die is null are logged and skipped, and so are dice with
        /// no tier or the "Debug" tier. Any other tier name must be one of the six keys, because +=
        /// on the indexer needs an existing entry.
        /// </summary>
        private void PopulatePoolDiceTierAmountInstances(PlayerDiceInventoryData playerDiceInventoryData)
        {
            Dictionary<string, int> diceTierAmount = new Dictionary<string, int>()
            {
                { "Starter", 0 },
                { "Safe", 0 },
                { "Balanced", 0 },
                { "Risky", 0 },
                { "Epic", 0 },
                { "Hex", 0 },
            };

            // Counts come from InventoryItems and include duplicates, unlike the dices list that
            // is shown in the grid.
            for(int i = 0; i < playerDiceInventoryData.InventoryItems.Count; i++)
            {
                List<InventoryItem> inventoryItems = playerDiceInventoryData.InventoryItems;
                Dice dice = inventoryItems[i].dice;

                if (dice == null)
                {
                    Debug.Log("GetDiceByTypeAmount DIE NULL");
                }
                else
                {
                    // DiceTier is tested by Unity object truthiness, so a missing or destroyed
                    // tier is skipped.
                    if (dice.DiceTier)
                        if(dice.DiceTier.name != "Debug")
                            diceTierAmount[dice.DiceTier.name] += inventoryItems[i].amount;
                }
            }

            diceTierAmountPanel.Populate(diceTierAmount);
        }

        /// <summary>
        /// The returned delegate casts with "as", so in search mode every confirmed preview must
        /// really be a DicePreviewSearchDice. Without search mode it returns null, and subclasses
        /// supply their own action.
        /// </summary>
        protected virtual Action<DicePreview> GetJoystickConfirmButtonAction()
        {
            if (dicePreviewSearchDiceAction)
                return (dicePreview) => 
                    (dicePreview as DicePreviewSearchDice).DiceChosen();

            return null;
        }

        protected virtual Func<DiceFaceInstance2D, bool> GetJoystickConfirmButtonDicePreviewAction()
        {
            return null;
        }

        /// <summary>
        /// Fades out with the AfterFadeAction callback, returns the slots' 3D dice to the pool and
        /// removes the close shortcut.
        /// </summary>
        public virtual void OnHideAllDicePanel()
        {
            isOpened = false;

            fadeCanvasGroup.Fade(false, AfterFadeAction());

            StorePreviouslyDices();

            ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = null;
        }

        /// <summary>
        /// Unlike OnHideAllDicePanel, this variant leaves isOpened and the InputManager close
        /// shortcut unchanged, and it runs no after-fade callback.
        /// </summary>
        public void OnHideAllDicePanelWithoutAfterFadeAction()
        {
            fadeCanvasGroup.Fade(false);

            StorePreviouslyDices();
        }

        /// <summary>
        /// In search mode the whole parent object goes back to the pool once the fade ends.
        /// Otherwise no callback runs.
        /// </summary>
        protected virtual Action AfterFadeAction()
        {
            if (dicePreviewSearchDiceAction)
                return () => ReferenceSingleton<PoolHandler>.Instance.StoreObject(transform.parent.gameObject);

            return null;
        }

        /// <summary>
        /// Escape never closes the panel directly: it clicks the back button, so the button's own
        /// onClick listeners do the closing.
        /// </summary>
        public virtual void OnEscapePress()
        {
            if (!backButton.gameObject.activeSelf)
                return;

            if (!isOpened)
                return;

            backButton.onClick.Invoke();
        }

        protected virtual string GetDicePoolNameTitle(PlayerDiceInventoryData playerDiceInventoryData)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(playerDiceInventoryData.PoolNameID);
        }

        /// <summary>
        /// The page count is ceil(dices.Count / dicePreviewAmount). With 13 dice and 6 per page
        /// this is ceil(2.17) = 3, so next is shown; with 6 dice it is 1, so next is hidden.
        /// </summary>
        protected void InitializePanel()
        {
            pageCounter = 0;

            previousButton.SetActive(false);

            if (Mathf.Ceil((float)dices.Count / (float)dicePreviewAmount) == 1)
                nextButton.SetActive(false);
            else
                nextButton.SetActive(true);
        }

        protected void PopulateDicePreviews()
        {
            // The label shows the one-based page over the page count, for example "1/3" on the
            // first of three pages.
            pageCounterText.SetText("{0}/{1}", pageCounter + 1, Mathf.Ceil((float)dices.Count / (float)dicePreviewAmount));

            // The slots' current 3D dice must be stored first, because a slot's Populate spawns a
            // new 3D die only while its dice3DSpawned flag is false.
            StorePreviouslyDices();

            if (dicePreviews.Length == 0)
            {
                // GetChildren is only used for positions here; each new preview is parented to
                // this panel and moved to the matching holder child.
                List<Transform> dicePreviewTransforms = dicePreviewHolders.GetChildren();

                dicePreviews = new DicePreview[dicePreviewAmount];
                zoomableDicePreviews = new ZoomableDicePreview[dicePreviewAmount];

                for (int i = 0; i < dicePreviewAmount; i++)
                {
                    GameObject dicePreviewInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(dicePreviewPrefab.name, transform);

                    dicePreviews[i] = dicePreviewInstance.GetComponent<DicePreview>();
                    dicePreviews[i].transform.position = dicePreviewTransforms[i].position;

                    zoomableDicePreviews[i] = dicePreviewInstance.GetComponent<ZoomableDicePreview>();
                }
            }

            // The first die for this page: pageCounter 1 with 6 per page starts at dices[6].
            int index = pageCounter * dicePreviewAmount;

            for(int i = 0; i < dicePreviews.Length; i++)
            {
                // Slots past the end of the list are hidden. With 13 dice, page 3 shows dices[12]
                // in slot 0 and hides slots 1 to 5.
                if (index >= dices.Count)
                {
                    dicePreviews[i].gameObject.SetActive(false);

                    index++;

                    continue;
                }

                dicePreviews[i].gameObject.SetActive(true);

                dicePreviews[i].Populate(dices[index]);

                index++;
            }
        }

        /// <summary>
        /// There is no bounds check here; it relies on the next button being hidden on the last
        /// page.
        /// </summary>
        public void GoToNextPage()
        {
            previousButton.SetActive(true);

            pageCounter++;

            // With 3 pages, moving to pageCounter 2 makes pageCounter + 1 equal 3, which hides the
            // next button.
            if (pageCounter + 1 == Mathf.Ceil((float)dices.Count / (float)dicePreviewAmount))
                nextButton.SetActive(false);

            PopulateDicePreviews();
        }

        /// <summary>
        /// Relies on the previous button being hidden on page 0; reaching page 0 hides it again.
        /// </summary>
        public void GoToPreviousPage()
        {
            nextButton.SetActive(true);

            pageCounter--;

            if (pageCounter == 0)
                previousButton.SetActive(false);

            PopulateDicePreviews();
        }

        /// <summary>
        /// Slots that hold no 3D die are left as they are, because each preview checks its own
        /// spawn flag.
        /// </summary>
        public void StorePreviouslyDices()
        {
            for(int i = 0; i < dicePreviews.Length; i++)
                dicePreviews[i].StoreDice3DSpawned();
        }

        #endregion
    }
}
