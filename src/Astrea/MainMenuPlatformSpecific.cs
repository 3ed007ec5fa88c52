/*
 * Drives gamepad navigation of the main menu. It covers the title menu items, the studio and
 * social-media logo rows, a mod-settings button, the character-selection grid, and the character
 * lore panel with its difficulty controls and set buttons. Start caches components, menu positions
 * and the character grid layout. Each frame, Update first returns early for several blocking
 * states. It then sends the directional and select input to HandleSocialMedias, HandleMenuItems or
 * HandleCharacterSelection, chosen by boolean mode flags. Public callbacks raise and clear those
 * flags, and several flags are cleared one or more frames late, so Update keeps returning early
 * for those frames. Focus lives in currentMenuItem, selectedCharacterButtonIndex,
 * currentlySelectedLorePanelZoomable and the logo indices, and the Hover and UnHover helpers are
 * called in pairs to move it.
 */
using DG.Tweening;
using GalreNia;
using NaughtyAttributes;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// currentZoomableInstance and the HoverItem, UnHoverItem, ClickItem and ChangeSelectedItem
    /// helpers used below are not declared in this class, so they come from
    /// PlatformSpecificUtility.
    /// </summary>
    public class MainMenuPlatformSpecific : PlatformSpecificUtility
    {
        [Header("Configs")]

        [SerializeField]
        private Button TitleButton;
        /// <summary>
        /// Index order is navigation order: left moves toward index 0 and right toward the end. The
        /// studio row sits to the left of the social row, so moving right past the last studio logo
        /// lands on social index 0, and moving left past social index 0 lands on the last studio
        /// logo.
        /// </summary>
        [SerializeField]
        private MouseOverButtons[] studioLogos;
        [SerializeField]
        private MouseOverButtons[] socialMedias;
        /// <summary>
        /// Target colours tweened onto the logo Image components with DOTween; each tween lasts
        /// timeDurationTween seconds.
        /// </summary>
        [SerializeField]
        private Color normalColor;
        [SerializeField]
        private Color highlightColor;
        [SerializeField]
        private float timeDurationTween;

        [SerializeField]
        private GameObject SettingsPanel;
        [SerializeField]
        private GameObject GameStatsPanel;
        [SerializeField]
        private GameObject CompendiumPanel;

        [Header("Menu Items")]

        [SerializeField]
        private GameObject NewGameMenuItem;
        [SerializeField]
        private GameObject ContinueMenuItem;
        [SerializeField]
        private GameObject SettingsMenuItem;
        [SerializeField]
        private GameObject PatchNotesMenuItem;
        [SerializeField]
        private GameObject QuitMenuItem;
        [SerializeField]
        private GameObject StatisticsMenuItem;
        [SerializeField]
        private GameObject CompendiumMenuItem;
        /// <summary>
        /// This object's local position is the reference point for the title menu's
        /// nearest-neighbour search. Its TitleMenuCursor component's itemsVisible value gates the
        /// title menu and the first-input title press.
        /// </summary>
        [SerializeField]
        private GameObject TitleMenuCursor;

        /// <summary>
        /// Planets is the parent whose MouseOverButtons children SetupPlanets splits into
        /// selectable character buttons and locked slots.
        /// </summary>
        [Header("Character Selection")]

        [SerializeField]
        private GameObject Planets;
        /// <summary>
        /// Both back buttons are invoked one frame later through
        /// InvokeAlternatives.InvokeAfterFrame, never in the same frame as the cancel or escape
        /// input that triggers them.
        /// </summary>
        [SerializeField]
        private Button backButtonCharMain;
        [SerializeField]
        private Button backButtonLoreMain;
        /// <summary>
        /// Its starting local x is recorded in SetupCharacters, and its play-button
        /// ZoomableInstance becomes playButtonZoomable.
        /// </summary>
        [SerializeField]
        private GameObject CharacterLorePanel;
        [SerializeField]
        private GameObject CharacterLorePanelPlayButton;

        /// <summary>
        /// Candidate difficulty controls. Only those that are active in the hierarchy are copied
        /// into difficultyLevelZoomableInstancesList, so list indices shift whenever a control is
        /// shown or hidden.
        /// </summary>
        [SerializeField]
        private ZoomableInstance[] difficultyLevelZoomableInstances;
        /// <summary>
        /// When a clicked arrow turns itself inactive, ClickCharacterLorePanelButton moves focus to
        /// the background of the group the arrow belongs to.
        /// </summary>
        [SerializeField]
        private List<ZoomableInstance> anomalyLevelArrows = new List<ZoomableInstance>();
        [SerializeField]
        private List<ZoomableInstance> astreaLevelArrows = new List<ZoomableInstance>();
        [SerializeField]
        private ZoomableInstance anomalyLevelBackground;
        [SerializeField]
        private ZoomableInstance astreaLevelBackground;

        [SerializeField]
        private GameObject steamGameObject;

        /// <summary>
        /// The set buttons below are only navigated to while their GameObject is activeSelf; the
        /// OnEnable* callbacks at the end of the class switch them on.
        /// </summary>
        [Header("Mods")]

        [SerializeField]
        private ZoomableInstance modSettingsButtonZoomableInstance;
        [SerializeField]
        private ZoomableInstance virtuesButtonZoomableInstance;
        [SerializeField]
        private ZoomableInstance starterDiceSetsButtonZoomableInstance;
        [SerializeField]
        private ZoomableInstance blessingsSetsButtonZoomableInstance;
        [SerializeField]
        private ZoomableInstance sentinelsSetsButtonZoomableInstance;

        /// <summary>
        /// Parallel to titleMenuLocalPositions: entry i of one matches entry i of the other.
        /// </summary>
        private GameObject[] titleMenuItems;
        private Vector3[] titleMenuLocalPositions;

        private TitleMenuCursor cursorScript;
        private CanvasGroup compendiumCanvasGroup;

        /// <summary>
        /// Both arrays are filled by SetupPlanets in hierarchy order. The hover helpers index
        /// lockedCharacterSlots with a choose-button index, so each locked slot must sit at the
        /// same position among the locked slots as its choose button does among the choose buttons.
        /// </summary>
        private GameObject[] chooseCharacterButtons;
        private GameObject[] lockedCharacterSlots;
        /// <summary>
        /// World-space snapshot taken once in SetupPlanets; HandleCharacterSelection compares these
        /// positions with 0.01-unit thresholds.
        /// </summary>
        private Vector3[] characterSelectPositions;
        private Button[] characterSelectPanelButtons;
        /// <summary>
        /// Two entries each: [0] is the button with the extreme x, and [1] is another button within
        /// 0.1 units of that x.
        /// </summary>
        private int[] leftmostCharacterSelectIndices;
        private int[] rightmostCharacterSelectIndices;
        /// <summary>
        /// Derived in SetupCharacters by comparing the y of the two buttons in each extreme column.
        /// </summary>
        private int topLeftCharacterSelectIndex;
        private int bottomRightCharacterSelectIndex;
        /// <summary>
        /// -1 means no grid button has focus. While focus is inside the lore panel this is -1, and
        /// previewSelectedCharacterButtonIndex keeps the character to return to.
        /// </summary>
        private int selectedCharacterButtonIndex = -1;
        /// <summary>
        /// The character whose lore panel is showing, or the grid slot focus leaves from;
        /// GoToCharacterSelection and a left press at difficulty index 0 restore focus to it.
        /// </summary>
        private int previewSelectedCharacterButtonIndex = -1;

        /// <summary>
        /// ShowNonSerializedField is a NaughtyAttributes attribute that shows these private runtime
        /// values in the inspector.
        /// </summary>
        [ShowNonSerializedField]
        private ZoomableInstance playButtonZoomable;
        /// <summary>
        /// The lore-panel item that has focus: play, one of the four set buttons, or a difficulty
        /// control. Null while focus is on the grid, because HoverCharacterSelectButton clears it.
        /// </summary>
        [ShowNonSerializedField]
        private ZoomableInstance currentlySelectedLorePanelZoomable;
        /// <summary>
        /// An index into the filtered difficultyLevelZoomableInstancesList, not into the serialized
        /// array.
        /// </summary>
        [ShowNonSerializedField]
        private int selectedDifficultyLevelIndex = -1;
        /// <summary>
        /// The difficulty index saved when moving down to the play button, and restored when moving
        /// back up. -1 means none has been saved yet, so the first active control is used.
        /// </summary>
        private int previewDifficultyLevelsIndex = -1;
        private float characterLorePanelStartingXPos;
        /// <summary>
        /// Decides where a right press from the grid lands. When true, focus goes to virtues, then
        /// starter dice, then play, taking the first one that is active. When false, it goes to the
        /// first difficulty control. It is set false only when leaving difficulty index 0 with a
        /// left press.
        /// </summary>
        private bool previewLorePanelItemWasPlayButton = true;
        /// <summary>
        /// Reused buffer, cleared and refilled by UpdateDifficultyLevelZoomableInstancesList before
        /// each use.
        /// </summary>
        private List<ZoomableInstance> difficultyLevelZoomableInstancesList = new List<ZoomableInstance>();

        /// <summary>
        /// On the first successful character click after the select screen opens, this clears
        /// isLorePanelAnimationEnded. Update then stalls until OnOpeningLorePanelAnimationEnded
        /// runs. OnClosingCharacterSelectScreenAnimationEnded resets it.
        /// </summary>
        private bool isSelectingCharacterFirstTime = true;

        private bool isSettingsMenuActive = false;
        /// <summary>
        /// True only while the cursor's items are visible and none of settings, stats, compendium
        /// or character select is open.
        /// </summary>
        private bool isTitleMenuActive
        {
            get
            {
                return cursorScript.itemsVisible && !isSettingsMenuActive && !isStatsMenuActive && !isCompendiumMenuActive && !isCharacterSelectActive;
            }
        }

        private bool isStatsMenuActive = false;
        private bool isCompendiumMenuActive = false;

        private bool isCharacterSelectActive = false;
        private bool isCharacterLorePanelActive = false;

        /// <summary>
        /// While either this or isSelectingStudio is set, Update routes input to HandleSocialMedias
        /// before any other mode; the index fields hold the highlighted logo.
        /// </summary>
        private bool isSelectingSocial;
        private int currentIndexSocial;

        private bool isSelectingStudio;
        private bool isOnCredits = false;
        private bool isOnNewGamePanel = false;
        private bool isOnPatchNotesCanvas = false;
        private int currentIndexStudio;

        /// <summary>
        /// The title item last moved to by navigation or by the start-button shortcut. It is the
        /// return target when leaving the logo rows upward or leaving the mod button.
        /// </summary>
        private GameObject currentMenuItem;

        private Image[] studioLogosImages;
        private Image[] socialMediasImages;

        /// <summary>
        /// While false, Update returns immediately, so no input is read during the first lore panel
        /// opening.
        /// </summary>
        private bool isLorePanelAnimationEnded = true;

        /// <summary>
        /// Panel flags checked by IsInAnyPanel; any one of them being set blocks Update, the
        /// input-toggle handler and OnEscapePress.
        /// </summary>
        private bool isOnModCanvas = false;
        private bool isOnHeartPreviewChooseSetPanel = false;
        private bool isOnStarterDiceSetsSetsPanel = false;
        private bool isOnBlessingsSetsPanel = false;
        private bool isOnSentinelsSetsPanel = false;

        /// <summary>
        /// Resolves the singleton on each access rather than caching it.
        /// </summary>
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        #region MonoBehaviour

        /// <summary>
        /// SetupComponents must run first because it creates titleMenuItems and sizes
        /// titleMenuLocalPositions for the loop below. SetupPlanets must come before
        /// SetupCharacters, which reads chooseCharacterButtons.
        /// </summary>
        private void Start()
        {
            SetupComponents();
            SetupPlanets();
            SetupCharacters();

            // setting up demo exclusive stuff
            if (GameInitializer.isDemo)
            {
                // The label is hidden and the Button is disabled. HandleMenuItems checks
                // Button.enabled before invoking onClick, so Patch Notes can still be hovered but
                // not activated with the gamepad.
                PatchNotesMenuItem.GetComponentInChildren<TMP_Text>().gameObject.SetActive(false);
                PatchNotesMenuItem.GetComponent<Button>().interactable = false;
                PatchNotesMenuItem.GetComponent<Button>().enabled = false;
            }

            // initialize menu item positions
            for (int i = 0; i < titleMenuLocalPositions.Length; i++)
            {
                // Captured once, in local space. The title menu's nearest-neighbour search
                // compares these values against the cursor's local position, so items moved later
                // would still be searched at these positions.
                titleMenuLocalPositions[i] = titleMenuItems[i].transform.localPosition;
            }
        }

        /// <summary>
        /// Finds the extreme left and right columns of the character grid, and within them the
        /// top-left and bottom-right buttons. Example with buttons 0:(-2,1), 1:(-2,-1), 2:(0,0),
        /// 3:(2,1), 4:(2,-1): the first pass gives leftmost[0]=0 and rightmost[0]=3, because later
        /// equal x values are not strictly smaller or larger. The second pass gives leftmost[1]=1
        /// and rightmost[1]=4, so topLeft=0 and bottomRight=4.
        /// </summary>
        private void SetupCharacters()
        {
            // These hold x coordinates, not distances. maxDistance starts at 0, so only a button
            // with x above 0 can be recorded as rightmost.
            float minDistance = float.MaxValue;
            float maxDistance = 0;

            rightmostCharacterSelectIndices = new int[2];
            leftmostCharacterSelectIndices = new int[2];

            // find the leftmost and rightmost indices
            for (int i = 0; i < chooseCharacterButtons.Length; i++)
            {
                if (chooseCharacterButtons[i].transform.position.x < minDistance)
                {
                    minDistance = chooseCharacterButtons[i].transform.position.x;
                    leftmostCharacterSelectIndices[0] = i;
                }
                if (chooseCharacterButtons[i].transform.position.x > maxDistance)
                {
                    maxDistance = chooseCharacterButtons[i].transform.position.x;
                    rightmostCharacterSelectIndices[0] = i;
                }
            }

            // find the left and right secondary indices
            for (int i = 0; i < chooseCharacterButtons.Length; i++)
            {
                // If several buttons share the column, the last one checked wins. If none does,
                // [1] keeps the array's default of 0.
                if (i != leftmostCharacterSelectIndices[0] &&
                    Mathf.Abs(chooseCharacterButtons[i].transform.position.x - chooseCharacterButtons[leftmostCharacterSelectIndices[0]].transform.position.x) < 0.1f)
                {
                    leftmostCharacterSelectIndices[1] = i;
                }
                if (i != rightmostCharacterSelectIndices[0] &&
                    Mathf.Abs(chooseCharacterButtons[i].transform.position.x - chooseCharacterButtons[rightmostCharacterSelectIndices[0]].transform.position.x) < 0.1f)
                {
                    rightmostCharacterSelectIndices[1] = i;
                }
            }

            // The button with the greater y of the left pair becomes top-left; on equal y, [0] is
            // used.
            if (chooseCharacterButtons[leftmostCharacterSelectIndices[0]].transform.position.y <
                chooseCharacterButtons[leftmostCharacterSelectIndices[1]].transform.position.y)
            {
                topLeftCharacterSelectIndex = leftmostCharacterSelectIndices[1];
            }
            else
            {
                topLeftCharacterSelectIndex = leftmostCharacterSelectIndices[0];
            }

            if (chooseCharacterButtons[rightmostCharacterSelectIndices[0]].transform.position.y <
                chooseCharacterButtons[rightmostCharacterSelectIndices[1]].transform.position.y)
            {
                bottomRightCharacterSelectIndex = rightmostCharacterSelectIndices[0];
            }
            else
            {
                bottomRightCharacterSelectIndex = rightmostCharacterSelectIndices[1];
            }
            // Records the lore panel's local x as laid out at start.
            characterLorePanelStartingXPos = CharacterLorePanel.transform.localPosition.x;

            playButtonZoomable = CharacterLorePanelPlayButton.GetComponent<ZoomableInstance>();
        }

        /// <summary>
        /// includeInactive gathers hidden buttons too, so every slot is indexed whether or not it
        /// is shown yet. A child with a ChooseCharacterButton component is a selectable character;
        /// any other MouseOverButtons child is a locked slot.
        /// </summary>
        private void SetupPlanets()
        {
            MouseOverButtons[] mouseOverButtons = Planets.GetComponentsInChildren<MouseOverButtons>(includeInactive: true);
            List<GameObject> unlockedBlockList = new List<GameObject>();
            List<GameObject> chooseBlockList = new List<GameObject>();

            for (int i = 0; i < mouseOverButtons.Length; i++)
            {
                if (mouseOverButtons[i].GetComponent<ChooseCharacterButton>() != null)
                {
                    chooseBlockList.Add(mouseOverButtons[i].gameObject);
                }
                else
                {
                    unlockedBlockList.Add(mouseOverButtons[i].gameObject);
                }
            }
            lockedCharacterSlots = unlockedBlockList.ToArray();
            chooseCharacterButtons = chooseBlockList.ToArray();

            // Positions are snapshotted here, so moving the buttons later does not change grid
            // navigation.
            characterSelectPositions = new Vector3[chooseCharacterButtons.Length];
            for (int i = 0; i < chooseCharacterButtons.Length; i++)
            {
                characterSelectPositions[i] = chooseCharacterButtons[i].transform.position;
            }

            // Includes inactive buttons in the lore panel.
            characterSelectPanelButtons = CharacterLorePanel.GetComponentsInChildren<Button>(includeInactive: true);
        }

        /// <summary>
        /// Puts every logo into its unhovered state and starts a tween to normalColor, then builds
        /// the title item array and caches the cursor and compendium components.
        /// </summary>
        private void SetupComponents()
        {
            studioLogosImages = new Image[studioLogos.Length];
            for (int i = 0; i < studioLogosImages.Length; i++)
            {
                studioLogosImages[i] = studioLogos[i].GetComponent<Image>();
                // Clears any hover left over on the logo before its colour is reset.
                studioLogos[i].OnMouseExit();
                studioLogosImages[i].DOColor(normalColor, timeDurationTween);
            }

            socialMediasImages = new Image[socialMedias.Length];
            for (int i = 0; i < socialMedias.Length; i++)
            {
                socialMediasImages[i] = socialMedias[i].GetComponent<Image>();
                socialMedias[i].OnMouseExit();
                socialMediasImages[i].DOColor(normalColor, timeDurationTween);
            }

            // The order here fixes which item wins when several candidates qualify equally in
            // HandleMenuItems, because the first qualifying item becomes the initial best.
            titleMenuItems = new GameObject[]
            {
                NewGameMenuItem, ContinueMenuItem, SettingsMenuItem, PatchNotesMenuItem, StatisticsMenuItem, CompendiumMenuItem, QuitMenuItem
            };
            titleMenuLocalPositions = new Vector3[titleMenuItems.Length];

            // TitleMenuCursor must carry a TitleMenuCursor component; isTitleMenuActive reads
            // itemsVisible from it every frame.
            cursorScript = TitleMenuCursor.GetComponent<TitleMenuCursor>();
            compendiumCanvasGroup = CompendiumPanel.GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Three early returns come first: the input blocker canvas, an unfinished first lore panel
        /// animation, and any open panel. The start-button shortcut runs for any input device.
        /// Everything after the joystick check is gamepad only.
        /// </summary>
        private void Update()
        {
            // The blocker field is declared further down, beside TryToGoSocialOrStudioLogos.
            if (mouseInputBlockerCanvasCharacterSelection.IsActive())
            {
                return;
            }

            if (isLorePanelAnimationEnded == false)
            {
                return;
            }

            if (IsInAnyPanel())
            {
                return;
            }

            // The settings item is made current, hovered and clicked one frame later through
            // InvokeAlternatives.InvokeAfterFrame, so the previous item is unhovered first.
            if (ReferenceSingleton<InputManager>.Instance.GetStartButtonUp() && cursorScript.itemsVisible)
            {
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    UnHoverItem(currentMenuItem);
                    currentMenuItem = SettingsMenuItem;
                    HoverItem(currentMenuItem);
                    ClickItem(currentMenuItem);
                });
            }

            // Mouse and keyboard users drive the menu through the UI itself, so directional
            // handling stops here for them.
            if (!inputManager.IsJoystickBeingUsed)
            {
                return;
            }

            // Read once per frame and passed to the handlers, so every branch in this frame sees
            // the same input.
            bool axisUp = inputManager.GetVerticalAxisUp();
            bool axisDown = inputManager.GetVerticalAxisDown();
            bool axisLeft = inputManager.GetHorizontalAxisLeft();
            bool axisRight = inputManager.GetHorizontalAxisRight();
            bool select = inputManager.GetSelectButtonUp();

            // if the menu items are not yet active then show them
            if (!cursorScript.itemsVisible && inputManager.GetAnyInput())
            {
                // Pressing the title button reveals the items, and New Game is hovered. The return
                // stops that same input from also navigating.
                TitleButton.onClick.Invoke();

                HoverItem(NewGameMenuItem);
                return;
            }

            // handling of the special "modSettingsButtonZoomableInstance" button
            if (modSettingsButtonZoomableInstance != null && currentZoomableInstance == modSettingsButtonZoomableInstance)
            {
                // Leaving the mod button left or up returns to currentMenuItem, which is still the
                // item it was entered from.
                if (axisLeft || axisUp)
                {
                    UnHoverItem(modSettingsButtonZoomableInstance.gameObject);

                    ChangeSelectedItem(currentMenuItem);
                }
                else if (axisDown)
                {
                    // Down enters the social row at its first logo.
                    isSelectingSocial = true;
                    UnHoverItem(modSettingsButtonZoomableInstance.gameObject);

                    currentIndexSocial = 0;

                    socialMedias[currentIndexSocial].OnMouseOver();

                    socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                }
                else if (select)
                {
                    UnHoverItem(modSettingsButtonZoomableInstance.gameObject);

                    ClickItem(modSettingsButtonZoomableInstance.gameObject);
                }

            }
            else // no other position can select this button
            {
                // handling of all the social medias logos and the studio logos at the bottom
                if (isSelectingSocial || isSelectingStudio)
                {
                    // The logo rows take priority over the title menu, and the title menu over
                    // character select, matching the order of these checks.
                    HandleSocialMedias(axisUp, axisLeft, axisDown, axisRight, select);
                }
                else if (isTitleMenuActive)
                {
                    HandleMenuItems(axisUp, axisLeft, axisDown, axisRight, select);
                }
                else if (isCharacterSelectActive)
                {
                    HandleCharacterSelection(axisUp, axisLeft, axisDown, axisRight, select);
                }
            }
        }

        /// <summary>
        /// Used by Update, OnInputChangedToMouseToggleObjects and OnEscapePress to ignore input
        /// while any overlay panel is open.
        /// </summary>
        private bool IsInAnyPanel()
        {
            return isOnCredits || isOnNewGamePanel || isOnPatchNotesCanvas || isOnModCanvas || isSettingsMenuActive || isCompendiumMenuActive || isStatsMenuActive ||
                isOnHeartPreviewChooseSetPanel || isOnStarterDiceSetsSetsPanel || isOnBlessingsSetsPanel || isOnSentinelsSetsPanel;
        }

        /// <summary>
        /// Treats the studio row and the social row as one strip: left and right move along it and
        /// clamp at both ends. Example with 2 studio logos and 3 social logos: left from social 0
        /// goes to studio 1, right from studio 1 goes to social 0, left at studio 0 stays there,
        /// and right at social 2 stays there. Up returns to the menu.
        /// </summary>
        private void HandleSocialMedias(bool axisUp, bool axisLeft, bool axisDown, bool axisRight, bool select)
        {
            if (axisUp)
            {
                // The studio row returns straight to the title item it was left from.
                if (isSelectingStudio)
                {
                    UnHoverSelectedStudio();
                    HoverItem(currentMenuItem);
                }
                else if (isSelectingSocial)
                {
                    // The social row sits under the mod button, so up goes there when that button
                    // is active, and to currentMenuItem otherwise.
                    UnHoverSelectedSocial();

                    if (modSettingsButtonZoomableInstance != null && modSettingsButtonZoomableInstance.gameObject.activeSelf)
                    {
                        HoverItem(modSettingsButtonZoomableInstance.gameObject);
                    }
                    else
                    {
                        HoverItem(currentMenuItem);
                    }
                }
            }
            else if (axisLeft)
            {
                if (isSelectingStudio)
                {
                    studioLogos[currentIndexStudio].OnMouseExit();
                    studioLogosImages[currentIndexStudio].DOColor(normalColor, timeDurationTween);

                    // Clamped at the leftmost studio logo, which is unhovered and then hovered
                    // again.
                    currentIndexStudio--;
                    if (currentIndexStudio < 0)
                    {
                        currentIndexStudio = 0;
                    }

                    studioLogos[currentIndexStudio].OnMouseOver();
                    studioLogosImages[currentIndexStudio].DOColor(highlightColor, timeDurationTween);
                }
                else if (isSelectingSocial)
                {
                    socialMedias[currentIndexSocial].OnMouseExit();
                    socialMediasImages[currentIndexSocial].DOColor(normalColor, timeDurationTween);

                    // Moving past social index 0 crosses into the studio row at its last logo, and
                    // the social index is reset to 0.
                    currentIndexSocial--;
                    if (currentIndexSocial < 0)
                    {
                        isSelectingSocial = false;
                        isSelectingStudio = true;

                        currentIndexSocial = 0;
                        currentIndexStudio = studioLogos.Length - 1;

                        studioLogos[currentIndexStudio].OnMouseOver();
                        studioLogosImages[currentIndexStudio].DOColor(highlightColor, timeDurationTween);
                    }
                    else
                    {
                        socialMedias[currentIndexSocial].OnMouseOver();
                        socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                    }
                }
            }
            else if (axisRight)
            {
                if (isSelectingStudio)
                {
                    studioLogos[currentIndexStudio].OnMouseExit();
                    studioLogosImages[currentIndexStudio].DOColor(normalColor, timeDurationTween);

                    // Moving past the last studio logo crosses into the social row at index 0.
                    currentIndexStudio++;

                    if (currentIndexStudio >= studioLogos.Length)
                    {
                        isSelectingSocial = true;
                        isSelectingStudio = false;

                        currentIndexStudio = studioLogos.Length - 1; // important for UnHoverSelectedStudio in future
                        currentIndexSocial = 0;
                        socialMedias[currentIndexSocial].OnMouseOver();
                        socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                    }
                    else
                    {
                        studioLogos[currentIndexStudio].OnMouseOver();
                        studioLogosImages[currentIndexStudio].DOColor(highlightColor, timeDurationTween);
                    }
                }
                else if (isSelectingSocial)
                {
                    socialMedias[currentIndexSocial].OnMouseExit();
                    socialMediasImages[currentIndexSocial].DOColor(normalColor, timeDurationTween);

                    // Clamped at the last social logo, which is unhovered and then hovered again.
                    currentIndexSocial++;

                    if (currentIndexSocial >= socialMedias.Length)
                    {
                        currentIndexSocial = socialMedias.Length - 1;
                    }

                    socialMedias[currentIndexSocial].OnMouseOver();
                    socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                }
            }
            else if (inputManager.GetSelectButtonUp())
            {
                // The select press is read again from the input manager here; it opens the
                // highlighted logo through its OpenUrl component.
                if (isSelectingStudio)
                {
                    studioLogos[currentIndexStudio].GetComponent<OpenUrl>().OpenUrlButtonPressed();
                }
                else
                {
                    socialMedias[currentIndexSocial].GetComponent<OpenUrl>().OpenUrlButtonPressed();
                }
            }
        }

        /// <summary>
        /// Clears the hover on the stored index and the flag, but keeps the index; callers reset it
        /// where needed. OnInputChangedToMouseToggleObjects calls both unhover helpers, whichever
        /// row was active.
        /// </summary>
        private void UnHoverSelectedSocial()
        {
            socialMedias[currentIndexSocial].OnMouseExit();
            socialMediasImages[currentIndexSocial].DOColor(normalColor, timeDurationTween);
            isSelectingSocial = false;
        }

        private void UnHoverSelectedStudio()
        {
            studioLogos[currentIndexStudio].OnMouseExit();
            studioLogosImages[currentIndexStudio].DOColor(normalColor, timeDurationTween);
            isSelectingStudio = false;
        }

        /// <summary>
        /// Nearest-neighbour move among active title items, measured from the cursor's local
        /// position. spatialDistance is the signed offset in the pressed direction, and distance is
        /// the straight-line distance. An item counts as a candidate only if both are above 20. The
        /// move happens only when exactly one best candidate remains. Example: cursor (0,0),
        /// pressing down, items at (0,-50) and (0,-100): the first is the best, the second is
        /// neither tied nor nearer, so focus moves to (0,-50).
        /// </summary>
        private void HandleMenuItems(bool axisUp, bool axisLeft, bool axisDown, bool axisRight, bool select)
        {
            GameObject newMenuItem = null;
            GameObject selectedMenuItem = null;

            float minimalSpatialDistance = float.MaxValue;
            float minimalDistance = float.MaxValue;
            int count = 0;

            // The cursor's position stands for the current item; the item within 20 units of it is
            // treated as the one being left.
            Vector3 itemPosition = TitleMenuCursor.transform.localPosition;

            // Edge items with special exits (Quit, Statistics, Patch Notes) are handled first;
            // when one fires, the spatial search is skipped.
            if (TryToGoSocialOrStudioLogos(axisLeft, axisDown, axisRight))
            {
                return;
            }

            for (int i = 0; i < titleMenuItems.Length; i++)
            {
                GameObject item = titleMenuItems[i];
                // Inactive items are neither candidates nor treated as the current item.
                if (!item.activeSelf)
                {
                    continue;
                }

                float spatialDistance = 0;
                // Vector2.Distance drops z, so only x and y count.
                float distance = Vector2.Distance(titleMenuLocalPositions[i], itemPosition);

                // With no direction pressed, spatialDistance stays 0, so no item can become a
                // candidate and only select matters.
                if (axisUp)
                {
                    spatialDistance = titleMenuLocalPositions[i].y - itemPosition.y;
                }
                else if (axisLeft)
                {
                    spatialDistance = itemPosition.x - titleMenuLocalPositions[i].x;
                }
                else if (axisDown)
                {
                    spatialDistance = itemPosition.y - titleMenuLocalPositions[i].y;
                }
                else if (axisRight)
                {
                    spatialDistance = titleMenuLocalPositions[i].x - itemPosition.x;
                }

                // If no item is within 20 units of the cursor, selectedMenuItem stays null and
                // select does nothing.
                if (distance < 20 && (select || axisUp || axisLeft || axisDown || axisRight))
                {
                    selectedMenuItem = titleMenuItems[i];
                }

                // Items less than 20 units ahead, or nearer than 20 units in a straight line, are
                // treated as level with the cursor and skipped.
                if (spatialDistance > 20 && distance > 20)
                {
                    // A later item whose two offsets are both within 20 of the current best counts
                    // as a tie. Example: cursor (0,0), pressing down, items at (-40,-50) and
                    // (40,-50): both have offset 50 and distance of about 64, so count becomes 2
                    // and no move happens.
                    if (minimalSpatialDistance < float.MaxValue && minimalDistance < float.MaxValue &&
                        Mathf.Abs(minimalSpatialDistance - spatialDistance) < 20 && Mathf.Abs(minimalDistance - distance) < 20)
                    {
                        count++;
                    }
                    else if (distance < minimalDistance)
                    {
                        // A nearer candidate that is not tied replaces the best and restarts the
                        // tie count at 1.
                        newMenuItem = item;
                        count = 1;

                        minimalSpatialDistance = spatialDistance;
                        minimalDistance = distance;
                    }
                }
            }

            // if there is only a unique near item
            if (newMenuItem != null && count == 1)
            {
                // A null selectedMenuItem is passed through here when the cursor was not on an
                // item.
                UnHoverItem(selectedMenuItem);
                HoverItem(newMenuItem);

                currentMenuItem = newMenuItem;
            }

            // if the selection button was pressed, invoke the button event
            if (select && selectedMenuItem != null)
            {
                // Character select is entered with this component disabled;
                // OnOpeningCharacterSelectScreenAnimationEnded enables it again.
                if (selectedMenuItem == NewGameMenuItem)
                {
                    enabled = false;
                    currentlySelectedLorePanelZoomable = null;
                    isCharacterSelectActive = true;
                    isCharacterLorePanelActive = false;
                }

                Button selectedButton = selectedMenuItem.GetComponent<Button>();
                // A disabled Button, such as Patch Notes in the demo, is not invoked.
                if (selectedButton.enabled == true)
                {
                    selectedButton.onClick.Invoke();

                    inputManager.FadeHighlight();

                    // Continue also disables this component, so Update stops reading menu input.
                    if (selectedButton.gameObject == ContinueMenuItem)
                    {
                        enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// While this canvas reports IsActive, Update returns before reading any input.
        /// </summary>
        [Header("Mouse Input Blocker Canvas")]
        [SerializeField] private MouseInputBlockerCanvasCharacterSelection mouseInputBlockerCanvasCharacterSelection;

        /// <summary>
        /// Returns true when the press leaves the title menu through an edge item: Quit plus down
        /// goes to social 0, Statistics plus left goes to the last studio logo, and Patch Notes
        /// plus right goes to the mod button if it is active, otherwise to social 0.
        /// currentMenuItem is left unchanged so the way back knows where to return.
        /// </summary>
        private bool TryToGoSocialOrStudioLogos(bool axisLeft, bool axisDown, bool axisRight)
        {
            if (currentMenuItem == QuitMenuItem)
            {
                if (axisDown)
                {
                    isSelectingSocial = true;
                    UnHoverItem(currentMenuItem);

                    currentIndexSocial = 0;

                    socialMedias[currentIndexSocial].OnMouseOver();
                    socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);

                    return true;
                }
            }
            else if (currentMenuItem == StatisticsMenuItem)
            {
                if (axisLeft)
                {
                    isSelectingStudio = true;
                    UnHoverItem(currentMenuItem);

                    currentIndexStudio = studioLogos.Length - 1;

                    studioLogos[currentIndexStudio].OnMouseOver();
                    studioLogosImages[currentIndexStudio].DOColor(highlightColor, timeDurationTween);

                    return true;
                }
            }
            else if (currentMenuItem == PatchNotesMenuItem)
            {
                if (axisRight)
                {
                    // The mod button is hovered without setting a logo flag; Update recognises it
                    // through currentZoomableInstance.
                    if (modSettingsButtonZoomableInstance != null && modSettingsButtonZoomableInstance.gameObject.activeSelf)
                    {
                        UnHoverItem(currentMenuItem);
                        HoverItem(modSettingsButtonZoomableInstance.gameObject);
                    }
                    else
                    {
                        isSelectingSocial = true;
                        UnHoverItem(currentMenuItem);

                        currentIndexSocial = 0;

                        socialMedias[currentIndexSocial].OnMouseOver();
                        socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Has two layers. While a grid button has focus, it runs a nearest-neighbour search over
        /// characterSelectPositions. When no grid move happens and the lore panel is open, a
        /// hand-written state machine moves focus between the play button, four set buttons and the
        /// difficulty controls. Select, cancel and start are handled after both layers.
        /// </summary>
        private void HandleCharacterSelection(bool axisUp, bool axisLeft, bool axisDown, bool axisRight, bool select)
        {
            int newCharacterSelected = -1;

            float minimalSpatialDistance = float.MaxValue;
            float minimalDistance = float.MaxValue;
            int count = 0;

            // Vector3.zero is only a placeholder; with no focused character the loop below exits
            // at once.
            Vector3 itemPosition = selectedCharacterButtonIndex >= 0 ? characterSelectPositions[selectedCharacterButtonIndex] : Vector3.zero;

            for (int i = 0; i < chooseCharacterButtons.Length; i++)
            {
                // With no grid focus, count stays 0, so control falls through to the lore panel
                // branch.
                if (selectedCharacterButtonIndex < 0)
                {
                    break;
                }
                if (i == selectedCharacterButtonIndex)
                {
                    continue;
                }


                float spatialDistance = 0;
                float distance = Vector2.Distance(characterSelectPositions[i], itemPosition);

                if (axisUp)
                {
                    spatialDistance = characterSelectPositions[i].y - itemPosition.y;
                }
                else if (axisLeft)
                {
                    spatialDistance = itemPosition.x - characterSelectPositions[i].x;
                }
                else if (axisDown)
                {
                    spatialDistance = itemPosition.y - characterSelectPositions[i].y;
                }
                else if (axisRight)
                {
                    spatialDistance = characterSelectPositions[i].x - itemPosition.x;
                }

                // World-unit thresholds: a button must be more than 0.01 ahead in the pressed
                // direction.
                if (spatialDistance > 0.01f && distance > 0.01f)
                {
                    // A tie needs both offsets within 0.01 of the best; ties stop the move.
                    if (minimalSpatialDistance < float.MaxValue && minimalDistance < float.MaxValue &&
                        Mathf.Abs(minimalSpatialDistance - spatialDistance) < 0.01f && Mathf.Abs(minimalDistance - distance) < 0.01f)
                    {
                        count++;
                    }
                    else if (spatialDistance < minimalSpatialDistance && Mathf.Abs(minimalSpatialDistance - spatialDistance) >= 0.01f ||
                        distance < minimalDistance)
                    {
                        // A candidate replaces the best when it is at least 0.01 closer along the
                        // axis, or closer in a straight line. Example pressing right from (0,0): A
                        // (1,0) becomes the best. B (1,0.5) has the same axis offset but a
                        // distance of 1.118, so it is neither tied nor better, and A is kept.
                        newCharacterSelected = i;
                        count = 1;

                        minimalSpatialDistance = spatialDistance;
                        minimalDistance = distance;
                    }
                }
            }

            // if there is only a unique near item
            if (minimalSpatialDistance >= 0 && count == 1)
            {
                // minimalSpatialDistance is never negative here, because candidates must be more
                // than 0.01 ahead, so count == 1 is the real test.
                UnHoverCharacterSelectButton(selectedCharacterButtonIndex);
                HoverCharacterSelectButton(newCharacterSelected);
            }

            else if (isCharacterLorePanelActive)
            {
                // Reached only when no grid neighbour lies to the right; for a button in the
                // rightmost column, focus enters the lore panel.
                if (axisRight && selectedCharacterButtonIndex != -1)
                {
                    for (int i = 0; i < rightmostCharacterSelectIndices.Length; i++)
                    {
                        if (selectedCharacterButtonIndex == rightmostCharacterSelectIndices[i])
                        {
                            UnHoverCharacterSelectButton(selectedCharacterButtonIndex);

                            // See previewLorePanelItemWasPlayButton: fresh entries land on the
                            // leftmost active set button or play, and returns from difficulty
                            // index 0 land on the first difficulty.
                            if (previewLorePanelItemWasPlayButton)
                            {
                                if (virtuesButtonZoomableInstance.gameObject.activeSelf)
                                {
                                    HoverCharacterLorePanelButton(virtuesButtonZoomableInstance);
                                }
                                else if (starterDiceSetsButtonZoomableInstance.gameObject.activeSelf)
                                {
                                    HoverCharacterLorePanelButton(starterDiceSetsButtonZoomableInstance);
                                }
                                else
                                {
                                    HoverCharacterLorePanelButton(playButtonZoomable);
                                }
                            }
                            else
                            {
                                // previewDifficultyLevelsIndex is reset to 0 so that moving up
                                // later resumes at the first difficulty.
                                UpdateDifficultyLevelZoomableInstancesList();
                                previewDifficultyLevelsIndex = 0;
                                if (difficultyLevelZoomableInstancesList.Count > 0)
                                {
                                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList.First());
                                }
                                else if (virtuesButtonZoomableInstance.gameObject.activeSelf)
                                {
                                    HoverCharacterLorePanelButton(virtuesButtonZoomableInstance);
                                }
                                else
                                {
                                    HoverCharacterLorePanelButton(playButtonZoomable);
                                }
                            }
                        }
                    }
                    // Runs for any right press reaching this branch: the character is parked in
                    // previewSelectedCharacterButtonIndex, and clearing
                    // selectedCharacterButtonIndex turns off the grid search until a return path
                    // sets it again.
                    previewSelectedCharacterButtonIndex = selectedCharacterButtonIndex;
                    selectedCharacterButtonIndex = -1;

                }
                else if (currentlySelectedLorePanelZoomable == virtuesButtonZoomableInstance)
                {
                    // Virtues sits left of play: left returns to the grid, right goes to play, up
                    // goes to the difficulties and down to starter dice when that button is
                    // active.
                    if (axisLeft)
                    {
                        UnHoverCharacterLorePanelButton(virtuesButtonZoomableInstance);

                        GoToCharacterSelection();
                        previewLorePanelItemWasPlayButton = true;
                    }
                    else if (axisRight)
                    {
                        UnHoverCharacterLorePanelButton(virtuesButtonZoomableInstance);

                        HoverCharacterLorePanelButton(playButtonZoomable);
                    }
                    else if (axisUp)
                    {
                        // The list is rebuilt before indexing because controls may have been shown
                        // or hidden since the last visit.
                        UpdateDifficultyLevelZoomableInstancesList();
                        if (difficultyLevelZoomableInstancesList.Count > 0)
                        {
                            UnHoverCharacterLorePanelButton(virtuesButtonZoomableInstance);
                            UnHoverCharacterLorePanelButton(playButtonZoomable);

                            // Resumes at the difficulty saved by the last down press; the saved
                            // index is used unchecked against the rebuilt list's new size.
                            if (previewDifficultyLevelsIndex != -1)
                            {
                                HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[previewDifficultyLevelsIndex]);
                            }
                            else
                            {
                                selectedDifficultyLevelIndex = 0;
                                HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList.First());
                            }
                        }
                    }
                    else if (axisDown)
                    {
                        // Down does nothing if starter dice is not active.
                        if (starterDiceSetsButtonZoomableInstance.gameObject.activeSelf)
                        {
                            UnHoverCharacterLorePanelButton(virtuesButtonZoomableInstance);
                            HoverCharacterLorePanelButton(starterDiceSetsButtonZoomableInstance);
                        }
                    }
                }
                else if (currentlySelectedLorePanelZoomable == starterDiceSetsButtonZoomableInstance)
                {
                    // Starter dice sits below virtues: left returns to the grid, right goes to
                    // play, and up goes to virtues when active, otherwise to the difficulties.
                    if (axisLeft)
                    {
                        UnHoverCharacterLorePanelButton(starterDiceSetsButtonZoomableInstance);

                        GoToCharacterSelection();
                        previewLorePanelItemWasPlayButton = true;
                    }
                    else if (axisRight)
                    {
                        UnHoverCharacterLorePanelButton(starterDiceSetsButtonZoomableInstance);

                        HoverCharacterLorePanelButton(playButtonZoomable);
                    }
                    else if (axisUp)
                    {
                        if (virtuesButtonZoomableInstance.gameObject.activeSelf)
                        {
                            UnHoverCharacterLorePanelButton(starterDiceSetsButtonZoomableInstance);
                            HoverCharacterLorePanelButton(virtuesButtonZoomableInstance);
                        }
                        else
                        {
                            UpdateDifficultyLevelZoomableInstancesList();
                            if (difficultyLevelZoomableInstancesList.Count > 0)
                            {
                                UnHoverCharacterLorePanelButton(virtuesButtonZoomableInstance);
                                UnHoverCharacterLorePanelButton(playButtonZoomable);

                                if (previewDifficultyLevelsIndex != -1)
                                {
                                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[previewDifficultyLevelsIndex]);
                                }
                                else
                                {
                                    selectedDifficultyLevelIndex = 0;
                                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList.First());
                                }
                            }
                        }
                    }
                }
                else if (currentlySelectedLorePanelZoomable == blessingsSetsButtonZoomableInstance)
                {
                    // Blessings sits right of play: left returns to play, up goes to the
                    // difficulties and down to sentinels when active.
                    if (axisLeft)
                    {
                        UnHoverCharacterLorePanelButton(blessingsSetsButtonZoomableInstance);

                        HoverCharacterLorePanelButton(playButtonZoomable);
                    }
                    else if (axisUp)
                    {
                        UpdateDifficultyLevelZoomableInstancesList();
                        if (difficultyLevelZoomableInstancesList.Count > 0)
                        {
                            UnHoverCharacterLorePanelButton(virtuesButtonZoomableInstance);
                            UnHoverCharacterLorePanelButton(playButtonZoomable);

                            if (previewDifficultyLevelsIndex != -1)
                            {
                                HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[previewDifficultyLevelsIndex]);
                            }
                            else
                            {
                                selectedDifficultyLevelIndex = 0;
                                HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList.First());
                            }
                        }
                    }
                    else if (axisDown)
                    {
                        if (sentinelsSetsButtonZoomableInstance.gameObject.activeSelf)
                        {
                            UnHoverCharacterLorePanelButton(blessingsSetsButtonZoomableInstance);
                            HoverCharacterLorePanelButton(sentinelsSetsButtonZoomableInstance);
                        }
                    }
                }
                else if (currentlySelectedLorePanelZoomable == sentinelsSetsButtonZoomableInstance)
                {
                    // Sentinels sits below blessings: left returns to play, and up goes to
                    // blessings when active, otherwise to the difficulties.
                    if (axisLeft)
                    {
                        UnHoverCharacterLorePanelButton(sentinelsSetsButtonZoomableInstance);

                        HoverCharacterLorePanelButton(playButtonZoomable);
                    }
                    else if (axisUp)
                    {
                        if (blessingsSetsButtonZoomableInstance.gameObject.activeSelf)
                        {
                            UnHoverCharacterLorePanelButton(sentinelsSetsButtonZoomableInstance);
                            HoverCharacterLorePanelButton(blessingsSetsButtonZoomableInstance);
                        }
                        else
                        {
                            UpdateDifficultyLevelZoomableInstancesList();
                            if (difficultyLevelZoomableInstancesList.Count > 0)
                            {
                                UnHoverCharacterLorePanelButton(virtuesButtonZoomableInstance);
                                UnHoverCharacterLorePanelButton(playButtonZoomable);

                                if (previewDifficultyLevelsIndex != -1)
                                {
                                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[previewDifficultyLevelsIndex]);
                                }
                                else
                                {
                                    selectedDifficultyLevelIndex = 0;
                                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList.First());
                                }
                            }
                        }
                    }
                }

                else if (currentlySelectedLorePanelZoomable == playButtonZoomable)
                {
                    // Left from play tries virtues, then starter dice, and falls back to the grid
                    // when neither is active.
                    if (axisLeft)
                    {
                        if (virtuesButtonZoomableInstance.gameObject.activeSelf)
                        {
                            UnHoverCharacterLorePanelButton(playButtonZoomable);
                            HoverCharacterLorePanelButton(virtuesButtonZoomableInstance);
                        }
                        else if (starterDiceSetsButtonZoomableInstance.gameObject.activeSelf)
                        {
                            UnHoverCharacterLorePanelButton(playButtonZoomable);
                            HoverCharacterLorePanelButton(starterDiceSetsButtonZoomableInstance);
                        }
                        else
                        {
                            GoToCharacterSelection();
                            previewLorePanelItemWasPlayButton = true;
                        }
                    }
                    else if (axisRight)
                    {
                        // Right from play tries blessings, then sentinels; with neither active,
                        // focus stays on play.
                        if (blessingsSetsButtonZoomableInstance.gameObject.activeSelf)
                        {
                            UnHoverCharacterLorePanelButton(playButtonZoomable);
                            HoverCharacterLorePanelButton(blessingsSetsButtonZoomableInstance);
                        }
                        else if (sentinelsSetsButtonZoomableInstance.gameObject.activeSelf)
                        {
                            UnHoverCharacterLorePanelButton(playButtonZoomable);
                            HoverCharacterLorePanelButton(sentinelsSetsButtonZoomableInstance);
                        }
                    }
                    else if (axisUp)
                    {
                        // GoToDifficulties leaves play highlighted when no difficulty control is
                        // active.
                        GoToDifficulties();
                    }
                }
                else if (currentlySelectedLorePanelZoomable != null)
                {
                    // Any other focused item is a difficulty control; left and right step through
                    // the filtered list in array order.
                    if (axisLeft || axisRight)
                    {
                        UpdateDifficultyLevelZoomableInstancesList();
                        if (axisRight)
                        {
                            // Clamped to the last entry. Example with 3 active controls: index 2
                            // plus right gives Mathf.Min(3, 2) = 2, so focus stays put.
                            selectedDifficultyLevelIndex++;
                            selectedDifficultyLevelIndex = Mathf.Min(selectedDifficultyLevelIndex, difficultyLevelZoomableInstancesList.Count - 1);

                            UnHoverCharacterLorePanelButton(currentlySelectedLorePanelZoomable);
                            HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[selectedDifficultyLevelIndex]);
                        }
                        else
                        {
                            // Left from the first difficulty returns to the parked character.
                            // Clearing the flag makes the next right press from the grid come back
                            // to the difficulties.
                            if (selectedDifficultyLevelIndex == 0)
                            {
                                UnHoverCharacterLorePanelButton(currentlySelectedLorePanelZoomable);
                                HoverCharacterSelectButton(previewSelectedCharacterButtonIndex);
                                previewLorePanelItemWasPlayButton = false;
                            }
                            else
                            {
                                selectedDifficultyLevelIndex--;
                                selectedDifficultyLevelIndex = Mathf.Max(selectedDifficultyLevelIndex, 0);

                                UnHoverCharacterLorePanelButton(currentlySelectedLorePanelZoomable);
                                HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[selectedDifficultyLevelIndex]);
                            }
                        }
                        // Returning here skips the select, cancel and start handling below for
                        // this frame.
                        return;
                    }
                    else if (axisDown)
                    {
                        // Saves the difficulty so that up from play or from a set button resumes
                        // here.
                        previewDifficultyLevelsIndex = selectedDifficultyLevelIndex;

                        UnHoverCharacterLorePanelButton(currentlySelectedLorePanelZoomable);
                        HoverCharacterLorePanelButton(playButtonZoomable);
                        return;
                    }
                }
            }

            // if the selection button was pressed, invoke the button event
            if (select && selectedCharacterButtonIndex >= 0)
            {
                // Grid focus wins: select clicks the focused character.
                ClickCharacterSelectButton(selectedCharacterButtonIndex);
            }
            else if (select && currentlySelectedLorePanelZoomable != null)
            {
                // Play and the four set buttons are clicked through the base ClickItem, with their
                // hover cleared first. Difficulty controls go through
                // ClickCharacterLorePanelButton, which keeps focus among the difficulties.
                if (IsSelectingLorePanelZoomable())
                {
                    currentlySelectedLorePanelZoomable.OnMouseExit();
                    ClickItem(currentlySelectedLorePanelZoomable.gameObject);

                    inputManager.FadeHighlight();
                }
                else
                {
                    ClickCharacterLorePanelButton(currentlySelectedLorePanelZoomable);
                }
            }
            else if (inputManager.GetCancelButtonUp() || inputManager.GetStartButtonUp())
            {
                // fade effect just like any other button
                if (virtuesButtonZoomableInstance.gameObject.activeSelf)
                {
                    // Only set buttons that are active are unhovered. The lore-panel item with
                    // focus is unhovered inside ClickCharacterSelectBackButton when the lore panel
                    // is open.
                    UnHoverCharacterLorePanelButton(virtuesButtonZoomableInstance);
                }
                if (starterDiceSetsButtonZoomableInstance.gameObject.activeSelf)
                {
                    UnHoverCharacterLorePanelButton(starterDiceSetsButtonZoomableInstance);
                }
                if (blessingsSetsButtonZoomableInstance.gameObject.activeSelf)
                {
                    UnHoverCharacterLorePanelButton(blessingsSetsButtonZoomableInstance);
                }
                if (sentinelsSetsButtonZoomableInstance.gameObject.activeSelf)
                {
                    UnHoverCharacterLorePanelButton(sentinelsSetsButtonZoomableInstance);
                }

                // Both character indices are reset so that reopening the screen starts from the
                // default in OnOpeningCharacterSelectScreenAnimationEnded.
                if (selectedCharacterButtonIndex != -1)
                {
                    UnHoverCharacterSelectButton(selectedCharacterButtonIndex);
                    previewSelectedCharacterButtonIndex = -1;
                    selectedCharacterButtonIndex = -1;
                }

                // The back button is picked by isCharacterLorePanelActive and invoked one frame
                // later.
                ClickCharacterSelectBackButton();
            }
        }

        /// <summary>
        /// True for the five fixed lore-panel buttons; any other non-null focus is a difficulty
        /// control.
        /// </summary>
        private bool IsSelectingLorePanelZoomable()
        {
            return currentlySelectedLorePanelZoomable == playButtonZoomable
                || currentlySelectedLorePanelZoomable == virtuesButtonZoomableInstance
                || currentlySelectedLorePanelZoomable == starterDiceSetsButtonZoomableInstance
                || currentlySelectedLorePanelZoomable == blessingsSetsButtonZoomableInstance
                || currentlySelectedLorePanelZoomable == sentinelsSetsButtonZoomableInstance;
        }

        /// <summary>
        /// Jumps from play to the saved difficulty, or to the first one with the index reset to 0.
        /// An empty list leaves everything unchanged.
        /// </summary>
        private void GoToDifficulties()
        {
            UpdateDifficultyLevelZoomableInstancesList();
            if (difficultyLevelZoomableInstancesList.Count > 0)
            {
                UnHoverCharacterLorePanelButton(playButtonZoomable);
                if (previewDifficultyLevelsIndex != -1)
                {
                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[previewDifficultyLevelsIndex]);
                }
                else
                {
                    selectedDifficultyLevelIndex = 0;
                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList.First());
                }
            }
        }

        /// <summary>
        /// The play button is unhovered whichever button the caller left from. If the parked index
        /// is -1, the hover returns early and the assignment below sets grid focus to -1.
        /// </summary>
        private void GoToCharacterSelection()
        {
            UnHoverCharacterLorePanelButton(playButtonZoomable);

            HoverCharacterSelectButton(previewSelectedCharacterButtonIndex);
            // HoverCharacterSelectButton already sets this for valid indices; this assignment also
            // covers -1.
            selectedCharacterButtonIndex = previewSelectedCharacterButtonIndex;
        }

        /// <summary>
        /// Ignores negative indices. Focusing a grid slot clears the lore-panel focus, so the grid
        /// becomes the active area for HandleCharacterSelection.
        /// </summary>
        private void HoverCharacterSelectButton(int index)
        {
            if (index < 0)
            {
                return;
            }

            GameObject newCharacterSelected = chooseCharacterButtons[index];

            // A hidden character button is stood in for by the locked slot with the same index.
            if (!newCharacterSelected.activeInHierarchy)
            {
                newCharacterSelected = lockedCharacterSlots[index];
            }

            newCharacterSelected.GetComponent<MouseOverButtons>().OnMouseOver();

            // Keeping this assignment here lets every caller move grid focus by hovering alone.
            selectedCharacterButtonIndex = index;
            currentlySelectedLorePanelZoomable = null;
        }

        /// <summary>
        /// Uses the same locked-slot fallback as hovering, so the object that was hovered is the
        /// one unhovered.
        /// </summary>
        private void UnHoverCharacterSelectButton(int index, bool onlyTooltip = false)
        {
            if (index < 0)
            {
                return;
            }

            GameObject selectedMenuItem = chooseCharacterButtons[index];

            if (!selectedMenuItem.activeInHierarchy)
            {
                selectedMenuItem = lockedCharacterSlots[index];
            }

            // The tooltip-only exit is used when a different character is clicked and focus stays
            // on the grid.
            if (onlyTooltip)
            {
                selectedMenuItem.GetComponent<MouseOverButtons>().OnMouseExitOnlyTooltip();
            }
            else
            {
                selectedMenuItem.GetComponent<MouseOverButtons>().OnMouseExit();
            }
        }

        /// <summary>
        /// Acts only when ClickItem returns true. Example: with preview -1, clicking index 2 takes
        /// the else branch, sets preview to 2 and keeps grid focus. Clicking index 2 again matches
        /// the preview, so focus moves to the play button and grid focus is cleared.
        /// </summary>
        private void ClickCharacterSelectButton(int index)
        {
            if (index < 0)
            {
                return;
            }

            // open the lore panel (do regular selecting behavior)
            // then we go code into the lore panel buttons here (very different)
            // and then if desired go back to the character selection
            if (ClickItem(chooseCharacterButtons[index]))
            {
                // The gate is raised only on the first click, because only the first click plays
                // the lore panel's opening animation.
                if (isSelectingCharacterFirstTime)
                {
                    isSelectingCharacterFirstTime = false;
                    // so that character lore panel open and close aren't assigned social media logos isSelectingSocial = true interactions
                    isLorePanelAnimationEnded = false;
                }

                // lore panel behavior
                if (previewSelectedCharacterButtonIndex == selectedCharacterButtonIndex)
                {
                    // Same character again: the grid button is fully unhovered and focus moves
                    // into the lore panel on play.
                    UnHoverCharacterSelectButton(index);
                    HoverCharacterLorePanelButton(playButtonZoomable);
                    previewSelectedCharacterButtonIndex = selectedCharacterButtonIndex;
                    selectedCharacterButtonIndex = -1;
                }
                else
                {
                    // A different character: only the tooltip is removed, the button keeps focus,
                    // and it becomes the character the lore panel refers to.
                    UnHoverCharacterSelectButton(index, true);
                    previewSelectedCharacterButtonIndex = selectedCharacterButtonIndex;
                }

                inputManager.FadeHighlight();
                // Marks the lore panel as open, which enables the state machine in
                // HandleCharacterSelection.
                isCharacterLorePanelActive = true;
            }
        }

        /// <summary>
        /// Disables this component and leaves character select. The opening and closing animation
        /// callbacks each enable it again.
        /// </summary>
        private void ClickCharacterSelectBackButton()
        {
            enabled = false;
            isCharacterSelectActive = false;

            // When the lore panel is open, the item with focus there is unhovered and the lore
            // back button is used; otherwise the grid focus is unhovered and the character back
            // button is used.
            if (isCharacterLorePanelActive)
            {
                UnHoverCharacterLorePanelButton(currentlySelectedLorePanelZoomable);

                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    backButtonLoreMain.onClick.Invoke();
                });
            }
            else
            {
                UnHoverCharacterSelectButton(selectedCharacterButtonIndex);

                // need it to play some animation and for the select panels to be disabled
                // so we use a timer
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    backButtonCharMain.onClick.Invoke();
                });
            }
        }

        /// <summary>
        /// Ignores null. It records the lore-panel focus before handing the object to the base
        /// ChangeSelectedItem; it does not clear grid focus, so callers do that themselves.
        /// </summary>
        private void HoverCharacterLorePanelButton(ZoomableInstance button)
        {
            if (button == null)
            {
                return;
            }

            currentlySelectedLorePanelZoomable = button;

            // Update compares currentZoomableInstance against the mod button, so what
            // ChangeSelectedItem sets there decides whether the mod-button branch runs.
            ChangeSelectedItem(button.gameObject);
        }

        /// <summary>
        /// Only clears the hover; currentlySelectedLorePanelZoomable is left as it was.
        /// </summary>
        private void UnHoverCharacterLorePanelButton(ZoomableInstance button)
        {
            if (button == null)
            {
                return;
            }

            button.OnMouseExit();
        }

        /// <summary>
        /// Invokes the control's Button. For anything other than play, it then rebuilds the
        /// difficulty list and refocuses, because the click may have shown or hidden controls.
        /// </summary>
        private void ClickCharacterLorePanelButton(ZoomableInstance button)
        {
            if (button == null)
            {
                return;
            }

            Button castButton = button.gameObject.GetComponent<Button>();
            if (castButton != null)
            {
                castButton.onClick.Invoke();

                // Play is only invoked; focus handling afterwards belongs to the panel that opens.
                if (button != playButtonZoomable)
                {
                    UnHoverCharacterLorePanelButton(button);

                    // Rebuilt after onClick so the index reflects the visibility that the click
                    // produced.
                    UpdateDifficultyLevelZoomableInstancesList();

                    // An arrow that hid itself, for example at the end of its range, hands focus
                    // to its group's background control.
                    if (!button.gameObject.activeInHierarchy)
                    {
                        if (anomalyLevelArrows.Contains(button))
                        {
                            selectedDifficultyLevelIndex = difficultyLevelZoomableInstancesList.IndexOf(anomalyLevelBackground);
                        }
                        else if (astreaLevelArrows.Contains(button))
                        {
                            selectedDifficultyLevelIndex = difficultyLevelZoomableInstancesList.IndexOf(astreaLevelBackground);
                        }
                    }
                    else
                    {
                        // Otherwise the same control keeps focus, at its possibly shifted index.
                        selectedDifficultyLevelIndex = difficultyLevelZoomableInstancesList.IndexOf(button);
                    }

                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[selectedDifficultyLevelIndex]);
                }
            }
        }

        /// <summary>
        /// Copies only controls that are active in the hierarchy, in array order; callers rebuild
        /// it before each index lookup.
        /// </summary>
        private void UpdateDifficultyLevelZoomableInstancesList()
        {
            difficultyLevelZoomableInstancesList.Clear();

            for (int i = 0; i < difficultyLevelZoomableInstances.Length; i++)
            {
                // Uses activeInHierarchy, so a control under a hidden parent is left out even if
                // it is itself active.
                if (difficultyLevelZoomableInstances[i].gameObject.activeInHierarchy)
                {
                    difficultyLevelZoomableInstancesList.Add(difficultyLevelZoomableInstances[i]);
                }
            }
        }

        /// <summary>
        /// Replays the highlight on the current zoomable when a panel closes; with nothing current,
        /// nothing happens.
        /// </summary>
        private void HighlightCurrentZoomable()
        {
            if (currentZoomableInstance != null)
            {
                currentZoomableInstance.OnMouseExit(); // reset
                currentZoomableInstance.OnMouseOver(); // fade
            }
        }

        #endregion

        #region Animation Events

        /// <summary>
        /// Clearing the flag lets Update run again, and the re-highlight shows where focus still
        /// sits.
        /// </summary>
        public void OnCloseGameStats()
        {
            isStatsMenuActive = false;
            HighlightCurrentZoomable();
        }

        /// <summary>
        /// Raising this flag makes IsInAnyPanel true, so Update stops reading input while the stats
        /// panel is open.
        /// </summary>
        public void OnGameStatsButtonPressed()
        {
            isStatsMenuActive = true;
        }

        /// <summary>
        /// Clears the compendium flag and restores the highlight, as for the stats panel.
        /// </summary>
        public void OnCompendiumBackButtonPressed()
        {
            isCompendiumMenuActive = false;
            HighlightCurrentZoomable();
        }

        public void OnCompendiumButtonPressed()
        {
            isCompendiumMenuActive = true;
        }

        /// <summary>
        /// Runs when the select screen has finished opening. Focus defaults to character 0, is
        /// shown only for gamepad users, and the component disabled by the New Game path is enabled
        /// again.
        /// </summary>
        public void OnOpeningCharacterSelectScreenAnimationEnded()
        {
            // -1 here means the previous cancel reset the indices, or no character has been
            // focused yet.
            if (selectedCharacterButtonIndex == -1)
            {
                selectedCharacterButtonIndex = 0;
            }

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                HoverCharacterSelectButton(selectedCharacterButtonIndex);
            }

            currentlySelectedLorePanelZoomable = null;
            isCharacterSelectActive = true;
            isCharacterLorePanelActive = false;
            // Pairs with the enabled = false set in HandleMenuItems for New Game.
            enabled = true;
        }

        /// <summary>
        /// Resets character-select state and enables the component after the back animation, so the
        /// next first click again waits for the lore animation.
        /// </summary>
        public void OnClosingCharacterSelectScreenAnimationEnded()
        {
            UnHoverCharacterSelectButton(selectedCharacterButtonIndex);
            isCharacterSelectActive = false;
            isCharacterLorePanelActive = false;
            isSelectingCharacterFirstTime = true;
            enabled = true;
        }

        /// <summary>
        /// Clears the gate raised in ClickCharacterSelectButton, so Update starts reading input
        /// again.
        /// </summary>
        public void OnOpeningLorePanelAnimationEnded()
        {
            isCharacterSelectActive = true;
            isCharacterLorePanelActive = true;
            isLorePanelAnimationEnded = true;
            enabled = true;
            if (inputManager.IsJoystickBeingUsed)
            {
                // Unhovering and then hovering the same index replays its highlight after the
                // animation.
                UnHoverCharacterSelectButton(selectedCharacterButtonIndex);
                HoverCharacterSelectButton(selectedCharacterButtonIndex);

            }
        }

        /// <summary>
        /// Blocks Update through IsInAnyPanel and removes the title menu from isTitleMenuActive.
        /// </summary>
        public void OnEnterSettingsButtonPressed()
        {
            isSettingsMenuActive = true;
        }

        /// <summary>
        /// Clears the flag at once and replays the highlight on the current zoomable.
        /// </summary>
        public void OnExitSettingsButtonPressed()
        {
            isSettingsMenuActive = false;
            HighlightCurrentZoomable();
        }

        /// <summary>
        /// Credits block Update until the back button or the end of scrolling clears the flag.
        /// </summary>
        public void OnInitializeCredits()
        {
            isOnCredits = true;
        }

        public void OnCreditsBackButtonPressed()
        {
            isOnCredits = false;
        }

        /// <summary>
        /// The end of scrolling is handled exactly like pressing back.
        /// </summary>
        public void OnCreditsScrollingEnded()
        {
            OnCreditsBackButtonPressed();
        }

        #endregion

        #region Input Manager Delegates

        /// <summary>
        /// When value is true, all gamepad highlights are removed and FadeHighlight is called; when
        /// false, the last focused item is hovered again. Title-menu and character-select states
        /// are handled separately. Ignored while any panel is open.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (IsInAnyPanel())
            {
                return;
            }

            // Both logo rows are dropped and their indices reset whatever the value, so the
            // gamepad resumes on the title menu rather than on a logo.
            if (isCharacterSelectActive == false)
            {
                UnHoverSelectedStudio();
                currentIndexStudio = 0;
                UnHoverSelectedSocial();
                currentIndexSocial = 0;

                // The mod button gets an explicit exit because UnHoverItem only clears
                // currentMenuItem.
                if (value == true)
                {
                    UnHoverItem(currentMenuItem);
                    if (modSettingsButtonZoomableInstance != null && modSettingsButtonZoomableInstance.gameObject.activeSelf)
                    {
                        modSettingsButtonZoomableInstance.OnMouseExit();
                    }
                    ReferenceSingleton<InputManager>.Instance.FadeHighlight();
                }
                else
                {
                    HoverItem(currentMenuItem);
                }
            }
            else
            {
                // Clears the grid button, the current difficulty, every active set button and
                // play, so no highlight survives the switch.
                if (value == true)
                {
                    UnHoverCharacterSelectButton(selectedCharacterButtonIndex);
                    ReferenceSingleton<InputManager>.Instance.FadeHighlight();

                    // The bounds check covers an empty or stale list and the initial -1.
                    if (selectedDifficultyLevelIndex >= 0 && selectedDifficultyLevelIndex < difficultyLevelZoomableInstancesList.Count)
                    {
                        UnHoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[selectedDifficultyLevelIndex]);
                    }
                    if (virtuesButtonZoomableInstance.gameObject.activeSelf)
                    {
                        virtuesButtonZoomableInstance.OnMouseExit();
                    }
                    if (starterDiceSetsButtonZoomableInstance.gameObject.activeSelf)
                    {
                        starterDiceSetsButtonZoomableInstance.OnMouseExit();
                    }
                    if (blessingsSetsButtonZoomableInstance.gameObject.activeSelf)
                    {
                        blessingsSetsButtonZoomableInstance.OnMouseExit();
                    }
                    if (sentinelsSetsButtonZoomableInstance.gameObject.activeSelf)
                    {
                        sentinelsSetsButtonZoomableInstance.OnMouseExit();
                    }
                    // playButtonZoomable is set in SetupCharacters, so it is available here.
                    playButtonZoomable.OnMouseExit();
                }
                else
                {
                    // The grid takes precedence; with no grid focus, the lore-panel focus held by
                    // the base is replayed.
                    if (selectedCharacterButtonIndex != -1)
                    {
                        HoverCharacterSelectButton(selectedCharacterButtonIndex);
                    }
                    else
                    {
                        HighlightCurrentZoomable();
                    }
                }
            }
        }

        /// <summary>
        /// Blocks Update until OnExitNewGamePanel clears the flag.
        /// </summary>
        public void OnEnterNewGamePanel()
        {
            isOnNewGamePanel = true;
        }
        /// <summary>
        /// The flag is cleared five frames later, so Update stays blocked for those frames.
        /// </summary>
        public void OnExitNewGamePanel()
        {
            // The play button is highlighted at once below, while input stays blocked until the
            // deferred clear runs.
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 5, () =>
            {
                isOnNewGamePanel = false;
            });

            // when exitting the avatar selection panel it expects to go back to the character selection
            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == false)
            {
                return;
            }

            // Calls OnMouseOver directly, so currentlySelectedLorePanelZoomable stays as it was,
            // normally the play button that opened the panel.
            playButtonZoomable.OnMouseOver();
        }

        /// <summary>
        /// Blocks Update until OnExitPatchNotes clears the flag five frames later.
        /// </summary>
        public void OnEnterPatchNotes()
        {
            isOnPatchNotesCanvas = true;
        }

        /// <summary>
        /// The flag clears five frames later, but the highlight is replayed immediately.
        /// </summary>
        public void OnExitPatchNotes()
        {
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 5, () =>
            {
                isOnPatchNotesCanvas = false;
            });

            HighlightCurrentZoomable();
        }

        public void OnTurnContinueGameButtonOn()
        {
        }

        /// <summary>
        /// Blocks Update until OnExitModCanvas clears the flag.
        /// </summary>
        public void OnEnterModCanvas()
        {
            isOnModCanvas = true;
        }

        /// <summary>
        /// The flag clears one frame later. Gamepad users get the mod button hovered again, which
        /// keeps the mod-button branch in Update working.
        /// </summary>
        public void OnExitModCanvas()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnModCanvas = false;
            });

            // when exitting the mod canvas it expects to go back to the mod settings button
            if (inputManager.IsJoystickBeingUsed == false)
            {
                return;
            }

            // Uses HoverItem so that currentZoomableInstance becomes the mod button again.
            HoverItem(modSettingsButtonZoomableInstance.gameObject);
        }

        /// <summary>
        /// The keyboard and mouse counterpart of the cancel handling in HandleCharacterSelection;
        /// gamepad users are handled there instead.
        /// </summary>
        public void OnEscapePress()
        {
            // Returns at once for gamepad users so cancel is not handled twice.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            if (IsInAnyPanel())
            {
                return;
            }

            // comes back from the lore panel
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                // The lore panel is checked first because it is open on top of character select.
                // Both flags are cleared before the back button runs, and unlike
                // ClickCharacterSelectBackButton the component stays enabled.
                if (isCharacterLorePanelActive)
                {
                    isCharacterLorePanelActive = false;
                    isCharacterSelectActive = false;

                    backButtonLoreMain.onClick.Invoke();
                }
                else if (isCharacterSelectActive)
                {
                    isCharacterLorePanelActive = false;
                    isCharacterSelectActive = false;

                    backButtonCharMain.onClick.Invoke();
                }
            });
        }

        /// <summary>
        /// The four set panels follow one pattern: Show raises a flag that blocks Update, Hide
        /// clears it one frame later, and gamepad users get the panel's button focused again.
        /// </summary>
        public void OnShowChooseVirtuesSetsPanel()
        {
            isOnHeartPreviewChooseSetPanel = true;
        }

        public void OnHideChooseVirtuesSetsPanel()
        {
            // One-frame delay, so Update stays blocked for the frame in which the panel closes.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnHeartPreviewChooseSetPanel = false;
            });

            // when exitting the virtue set selection panel it expects to go back to the virtues button
            if (inputManager.IsJoystickBeingUsed == false)
            {
                return;
            }

            // Goes through HoverCharacterLorePanelButton, so the lore-panel focus is restored
            // along with the highlight.
            HoverCharacterLorePanelButton(virtuesButtonZoomableInstance);
        }

        /// <summary>
        /// Navigation checks activeSelf on these buttons, so turning one on adds it to the
        /// lore-panel routes straight away.
        /// </summary>
        public void OnEnableVirtuesButton()
        {
            virtuesButtonZoomableInstance.gameObject.SetActive(true);
        }

        /// <summary>
        /// Blocks Update while the starter dice panel is open.
        /// </summary>
        public void OnShowChooseStarterDiceSetsPanel()
        {
            isOnStarterDiceSetsSetsPanel = true;
        }

        /// <summary>
        /// Same pattern as the virtues panel, returning focus to the starter dice button.
        /// </summary>
        public void OnHideChooseStarterDiceSetsPanel()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnStarterDiceSetsSetsPanel = false;
            });

            // when exitting the starter dice set selection panel it expects to go back to the starter dice sets button
            if (inputManager.IsJoystickBeingUsed == false)
            {
                return;
            }

            HoverCharacterLorePanelButton(starterDiceSetsButtonZoomableInstance);
        }

        /// <summary>
        /// Makes starter dice reachable from virtues, from play and from the grid entry route.
        /// </summary>
        public void OnEnableStarterDiceSetsButton()
        {
            starterDiceSetsButtonZoomableInstance.gameObject.SetActive(true);
        }

        /// <summary>
        /// Blocks Update while the blessings panel is open.
        /// </summary>
        public void OnShowBlessingsSetsPanel()
        {
            isOnBlessingsSetsPanel = true;
        }

        /// <summary>
        /// Same pattern as the virtues panel, returning focus to the blessings button.
        /// </summary>
        public void OnHideBlessingsSetsPanel()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnBlessingsSetsPanel = false;
            });

            // when exitting the blessing set selection panel it expects to go back to the blessings button
            if (inputManager.IsJoystickBeingUsed == false)
            {
                return;
            }

            HoverCharacterLorePanelButton(blessingsSetsButtonZoomableInstance);
        }

        /// <summary>
        /// Makes blessings the first stop to the right of play.
        /// </summary>
        public void OnEnableBlessingsButton()
        {
            blessingsSetsButtonZoomableInstance.gameObject.SetActive(true);
        }

        /// <summary>
        /// Blocks Update while the sentinels panel is open.
        /// </summary>
        public void OnShowChooseSentinelsSetsPanel()
        {
            isOnSentinelsSetsPanel = true;
        }

        /// <summary>
        /// Same pattern as the virtues panel, returning focus to the sentinels button.
        /// </summary>
        public void OnHideChooseSentinelsSetsPanel()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnSentinelsSetsPanel = false;
            });

            // when exitting the sentinel set selection panel it expects to go back to the sentinels button
            if (inputManager.IsJoystickBeingUsed == false)
            {
                return;
            }

            HoverCharacterLorePanelButton(sentinelsSetsButtonZoomableInstance);
        }

        /// <summary>
        /// Makes sentinels reachable to the right of play when blessings is inactive, and below
        /// blessings otherwise.
        /// </summary>
        public void OnEnableSentinelsSetsButton()
        {
            sentinelsSetsButtonZoomableInstance.gameObject.SetActive(true);
        }

        #endregion
    }
}
