/*
 * Drives a Rewired ControlMapper screen for player 0 and switches it between a
 * keyboard-or-joystick view and a mouse view. Initialize must run first: its routine waits for the
 * localization table, opens the mapper, reads the input grid's rows into per-row lists of
 * ZoomableInstance, and then sets the initialized flag that RefreshControlMapper waits on. Each
 * category switch selects the matching map category, shows or hides the second keyboard field and
 * the joystick column, and redraws every visible field's glyph from the player's maps. The same
 * category also decides which row lists are exposed for navigation and which keyboard map
 * VerifyDefaultKeys checks for Select and the four move directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalreNia;
using Rewired;
using Rewired.Demos;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class ControlMapperManager : MonoBehaviour
    {
        [Header("Components")] 
        [SerializeField] private ControlMapper controlMapper;
        [SerializeField] private Transform mapCategoriesGroupTransform;
        [SerializeField] private Scrollbar scrollbar;
        [SerializeField] private Transform inputGridInnerGroupControlMapperManagerTransform;
        [SerializeField] private Transform headersGroupTransform;

        [Header("Buttons")] 
        [SerializeField] private Button restoreDefaultsButtonControlMapperManager;
        
        [Header("Glyphs")] 
        [SerializeField] private JoystickGlyphs joystickGlyphs;
        [SerializeField] private KeyboardGlyphs keyboardGlyphs;

        public Scrollbar Scrollbar => scrollbar;

        /// <summary>
        /// Resolved through the singleton on every access, not cached.
        /// </summary>
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        /// <summary>
        /// Each value is used both as the Rewired map category id and as the index into the
        /// player's keyboard map list, so the numbers must match that order.
        /// </summary>
        public enum CategoryEnum
        {
            KeyboardOrJoystick = 0, Mouse = 1
        }

        /// <summary>
        /// Compared against ActionElementMap.actionId; the horizontal and vertical ids are shared
        /// by two directions each.
        /// </summary>
        protected const int ACTION_HORIZONTAL_ID = 0;
        protected const int ACTION_VERTICAL_ID = 1;
        protected const int ACTION_SELECT_ID = 2;

        /// <summary>
        /// Tell apart the two directions that share one axis action, by the element map's
        /// actionDescriptiveName.
        /// </summary>
        protected const string MOVE_UP_DESCRIPTIVE_NAME = "MoveUp"; 
        protected const string MOVE_DOWN_DESCRIPTIVE_NAME = "MoveDown"; 
        protected const string MOVE_LEFT_DESCRIPTIVE_NAME = "MoveLeft"; 
        protected const string MOVE_RIGHT_DESCRIPTIVE_NAME = "MoveRight"; 
        
        private ButtonInfo buttonInfoMouse;
        private ButtonInfo buttonInfoKeyboardOrJoystick;
        /// <summary>
        /// One inner list per grid row. Filled from inactive keyboard rows, each with its joystick
        /// fields appended when the joystick row is also inactive.
        /// </summary>
        private List<List<ZoomableInstance>> controllerOrKeyboardControlsButtonListList;
        /// <summary>
        /// One inner list per active keyboard row, holding keyboard fields only.
        /// </summary>
        private List<List<ZoomableInstance>> mouseControlsButtonListList;
        /// <summary>
        /// Points at one of the two lists above, not a copy, so it sees the same contents after
        /// GetGridButtons rebuilds them.
        /// </summary>
        private List<List<ZoomableInstance>> currentControlsButtonListList;

        private Transform keyboardColumnTransform;
        private Transform joystickColumnTransform;
        /// <summary>
        /// Set once by the first InitializeRoutine and never cleared. Refresh routines block until
        /// it is true.
        /// </summary>
        private bool initialized;
        private Vector3 defaultSizeScale;
        private Vector3 buttonJoystickScale;
        /// <summary>
        /// Kept so that a new refresh request can stop the one still waiting.
        /// </summary>
        private Coroutine refreshControllerCoroutine;

        public List<List<ZoomableInstance>> CurrentControlsButtonListList => currentControlsButtonListList;

        private bool hasAnyKeyAssignedOnSelectAction;
        public bool HasAnyKeyAssignedOnSelectAction => hasAnyKeyAssignedOnSelectAction;
        private bool hasAnyKeyAssignedOnUpAction;
        public bool HasAnyKeyAssignedOnUpAction => hasAnyKeyAssignedOnUpAction;
        private bool hasAnyKeyAssignedOnDownAction;
        public bool HasAnyKeyAssignedOnDownAction => hasAnyKeyAssignedOnDownAction;
        private bool hasAnyKeyAssignedOnLeftAction;
        public bool HasAnyKeyAssignedOnLeftAction => hasAnyKeyAssignedOnLeftAction;
        private bool hasAnyKeyAssignedOnRightAction;
        public bool HasAnyKeyAssignedOnRightAction => hasAnyKeyAssignedOnRightAction;

        private CategoryEnum currentCategory;

        private void Awake()
        {
            // Joystick fields that get a glyph are drawn at 0.6. Everything else, including
            // keyboard glyphs and the default key sprite, uses 0.7.
            defaultSizeScale = new Vector3(0.7f, 0.7f, 0.7f);
            buttonJoystickScale = new Vector3(0.6f, 0.6f, 0.6f);
        }

        public void Initialize()
        {
            // Runs on the shared CoroutineHandler, so the routine keeps going even if this object
            // is inactive.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(InitializeRoutine());
        }

        private IEnumerator InitializeRoutine()
        {
            yield return new WaitUntil(() => ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded);
            
            // Opened before the grid is read, so the grid's rows exist when GetGridButtons walks
            // them.
            controlMapper.Open();
            
            // New lists on every call, so a repeated Initialize replaces the row lists. A list
            // previously exposed through CurrentControlsButtonListList keeps the old instance
            // until the next refresh.
            controllerOrKeyboardControlsButtonListList = new List<List<ZoomableInstance>>();
            mouseControlsButtonListList = new List<List<ZoomableInstance>>();
            GetHiddenCategoryButtons();
            GetGridButtons();
            
            // Player selection and the connect subscription happen only once, however often
            // Initialize is called.
            if (!initialized)
            {
                controlMapper.SetCurrentPlayerId(0);
                initialized = true;
                ReInput.ControllerConnectedEvent += OnJoystickConnected;
            }
            
            // Stays hidden until SetDefaultsButtonParent moves and shows it.
            restoreDefaultsButtonControlMapperManager.gameObject.SetActive(false);
            VerifyDefaultKeys();
            ResetScrollBar();
        }

        private void OnDestroy()
        {
            // Unsubscribes from the static Rewired event so that it does not keep calling into a
            // destroyed component.
            ReInput.ControllerConnectedEvent -= OnJoystickConnected;
        }

        private void OnJoystickConnected(ControllerStatusChangedEventArgs obj)
        {
            // Redraws the current category so that the new controller's glyphs appear.
            RefreshControlMapper(currentCategory);
        }

        public void InitializeJoystick(SettingsMenuPlatformSpecific settingsMenuPlatformSpecific, Action OnLeaveUpAction, Action OnLeaveDownAction)
        {
            inputManager.InitializeControlMapperManagerJoystickInput(this, settingsMenuPlatformSpecific, OnLeaveUpAction, OnLeaveDownAction);
        }
        
        public void ResetScrollBar()
        {
            // Skipped when inactive, because the deferred reset would otherwise act on a hidden
            // scrollbar.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            
            // Deferred by InvokeAfterFrame, so the values are set after the layout has been
            // rebuilt this frame. Size 0 and value 1 put the handle at the end of its range.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                scrollbar.size = 0;
                scrollbar.value = 1;
            });
        }

        /// <summary>
        /// Scans player 0's keyboard map for the current category. An empty name matches any
        /// element map bound to the action. For example, (ACTION_VERTICAL_ID, "MoveUp") is true
        /// only if some element map has actionId 1 and the descriptive name MoveUp.
        /// </summary>
        public bool HasAnyKeyInputAssignedOnAction(int actionID, string actionDescriptiveName = "")
        {
            Player player = ReInput.players.Players[0];
            var keyboardMaps = player.controllers.maps.GetMaps(ControllerType.Keyboard, 0);
            // Requires the keyboard map list of controller 0 to hold an entry at index 0 or 1 for
            // the current category.
            var controllerMapWithElementMaps = keyboardMaps[(int)currentCategory];
            foreach (ActionElementMap actionElementMap in controllerMapWithElementMaps.GetElementMaps())
            {
                if (actionElementMap.actionId == actionID)
                {
                    if (actionDescriptiveName == "" || actionElementMap.actionDescriptiveName == actionDescriptiveName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        public void VerifyDefaultKeys()
        {
            // Results are cached in the fields that back the public HasAnyKeyAssigned properties.
            // They reflect the category current at the time of the call.
            hasAnyKeyAssignedOnSelectAction = HasAnyKeyInputAssignedOnAction(ACTION_SELECT_ID);
            hasAnyKeyAssignedOnUpAction = HasAnyKeyInputAssignedOnAction(ACTION_VERTICAL_ID, MOVE_UP_DESCRIPTIVE_NAME);
            hasAnyKeyAssignedOnDownAction = HasAnyKeyInputAssignedOnAction(ACTION_VERTICAL_ID, MOVE_DOWN_DESCRIPTIVE_NAME);
            hasAnyKeyAssignedOnRightAction = HasAnyKeyInputAssignedOnAction(ACTION_HORIZONTAL_ID, MOVE_RIGHT_DESCRIPTIVE_NAME);
            hasAnyKeyAssignedOnLeftAction = HasAnyKeyInputAssignedOnAction(ACTION_HORIZONTAL_ID, MOVE_LEFT_DESCRIPTIVE_NAME);
        }

        public void GetHiddenCategoryButtons()
        {
            // Includes inactive children. Hierarchy order decides which ButtonInfo is treated as
            // mouse (first) and which as keyboard (second).
            ButtonInfo[] buttonInfos = mapCategoriesGroupTransform.GetComponentsInChildren<ButtonInfo>(true);
            if (buttonInfos.Length >= 2)
            {
                // Mouse
                buttonInfoMouse = buttonInfos[0];
                // Keyboard
                buttonInfoKeyboardOrJoystick = buttonInfos[1];
            }
            else
            {
                // With fewer than two, the previous references are kept, and a later refresh would
                // use those or null.
                Debug.Log("Control Mapper buttonInfos length is less then 2.");
            }
        }
        
        private void GetGridButtons()
        {
            // Cleared so that a second pass does not append duplicate rows.
            controllerOrKeyboardControlsButtonListList.Clear();
            mouseControlsButtonListList.Clear();
            
            if (inputGridInnerGroupControlMapperManagerTransform.childCount >= 2)
            {
                // Child 1 is the keyboard column and child 2, when present, the joystick column.
                // Child 0 is not read here.
                keyboardColumnTransform = inputGridInnerGroupControlMapperManagerTransform.GetChild(1);
                
                if (inputGridInnerGroupControlMapperManagerTransform.childCount > 2)
                {
                    joystickColumnTransform = inputGridInnerGroupControlMapperManagerTransform.GetChild(2);
                }

                int length = keyboardColumnTransform.childCount;
                for (int i = 0; i < length; i++)
                {
                    Transform keyboardFieldsChild = keyboardColumnTransform.GetChild(i);

                    // A row's own active state decides its list: an inactive row goes to the
                    // keyboard-or-joystick list and an active row to the mouse list, without
                    // joystick fields.
                    if (keyboardFieldsChild.gameObject.activeSelf == false)
                    {
                        AddControlsButtonListList(controllerOrKeyboardControlsButtonListList, keyboardFieldsChild, i);
                    }
                    else
                    {
                        AddControlsButtonListList(mouseControlsButtonListList, keyboardFieldsChild, i, true);
                    }
                }
            }
            else
            {
                Debug.Log("Control Mapper inputGridInnerGroupControlMapperManagerTransform length is less then 3.");
            }
        }

        /// <summary>
        /// Builds one navigation row: every child of the keyboard row, then the joystick row with
        /// the same index i. The two columns must therefore be aligned row by row.
        /// </summary>
        private void AddControlsButtonListList(List<List<ZoomableInstance>> controlsButtonListList, Transform keyboardFieldsChild, int i, bool ignoreJoystick = false)
        {
            var controlsButtonList = new List<ZoomableInstance>();
            int length2 = keyboardFieldsChild.childCount;
            
            for (int j = 0; j < length2; j++)
            {
                Transform child = keyboardFieldsChild.GetChild(j);
                var fieldButtonKeyboardTransform = child.GetComponent<Button>();
                // The ZoomableInstance is taken from the object holding the child's Button, so
                // each child is expected to carry a Button.
                ZoomableInstance zoomableInstance = fieldButtonKeyboardTransform.GetComponent<ZoomableInstance>();
                controlsButtonList.Add(zoomableInstance);
            }

            if (ignoreJoystick == false)
            {
                if (inputGridInnerGroupControlMapperManagerTransform.childCount > 2)
                {
                    Transform joystickFieldsChild = joystickColumnTransform.GetChild(i);
                    int length3 = joystickFieldsChild.childCount;
            
                    for (int j = 0; j < length3; j++)
                    {
                        Transform child = joystickFieldsChild.GetChild(j);
                        var fieldButtonJoystickTransform = child.GetComponent<Button>();
                        // Joystick fields are appended only when their whole row is inactive. The
                        // check is on the row, not on the individual field.
                        if (joystickFieldsChild.gameObject.activeSelf == false)
                        {
                            ZoomableInstance zoomableInstance = fieldButtonJoystickTransform.GetComponent<ZoomableInstance>();
                            controlsButtonList.Add(zoomableInstance);
                        }
                    }
                }
            }

            controlsButtonListList.Add(controlsButtonList);
        }
        
        public void RefreshControlMapper(CategoryEnum categoryEnum)
        {
            // Only the latest request survives. A pending routine still waiting on initialized is
            // stopped and replaced.
            if (refreshControllerCoroutine != null)
            {
                ReferenceSingleton<CoroutineHandler>.Instance.StopCoroutine(refreshControllerCoroutine);
                refreshControllerCoroutine = null;
            }

            refreshControllerCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.Run(RefreshControlMapperRoutine(categoryEnum));
        }

        private IEnumerator RefreshControlMapperRoutine(CategoryEnum categoryEnum)
        {
            // Lets Show or a controller connect event arrive before Initialize has finished.
            yield return new WaitUntil(() => initialized);

            // Stored before the switch, so HasAnyKeyInputAssignedOnAction reads the new category's
            // keyboard map from this point on.
            currentCategory = categoryEnum;
            
            switch (categoryEnum)
            {
                case CategoryEnum.KeyboardOrJoystick:
                    
                    RefreshToKeyboardOrJoystick();
                    
                    currentControlsButtonListList = controllerOrKeyboardControlsButtonListList;
                    break;
                case CategoryEnum.Mouse:
                    
                    RefreshToMouse();
                    
                    currentControlsButtonListList = mouseControlsButtonListList;
                    break;
            }
        }

        private void RefreshToMouse()
        {
            // Map category 1 matches CategoryEnum.Mouse. The ButtonInfo's intData selects the same
            // category in the mapper's UI.
            controlMapper.SetCurrentKeyboardCategoryMap(1);
            controlMapper.OnMapCategorySelected(buttonInfoMouse.intData, true);
            
            HideSecondKeyboardColumn();
            HideJoystickColumn();

            // Called after the columns are hidden, and ConfigureMapRoutine collects only active
            // fields, so hidden fields are not redrawn.
            UpdateAllIconButtons(CategoryEnum.Mouse, true);
            
            ResetScrollBar();
        }

        private void RefreshToKeyboardOrJoystick()
        {
            controlMapper.SetCurrentKeyboardCategoryMap(0);
            controlMapper.OnMapCategorySelected(buttonInfoKeyboardOrJoystick.intData, true);
            
            ShowSecondKeyboardColumn();
            ShowJoystickColumn();

            UpdateAllIconButtons(CategoryEnum.KeyboardOrJoystick);
            
            ResetScrollBar();
        }

        #region Columns Visibility

        /// <summary>
        /// Index 1 of each keyboard row is its second field. Every row must have at least two
        /// children.
        /// </summary>
        public void ShowSecondKeyboardColumn()
        {
            int length = keyboardColumnTransform.childCount;
            
            for (int i = 0; i < length; i++)
            {
                Transform keyboardFieldsChild = keyboardColumnTransform.GetChild(i);
                Transform child = keyboardFieldsChild.GetChild(1);
                child.gameObject.SetActive(true);
            }
        }

        public void HideSecondKeyboardColumn()
        {
            int length = keyboardColumnTransform.childCount;
            
            for (int i = 0; i < length; i++)
            {
                Transform keyboardFieldsChild = keyboardColumnTransform.GetChild(i);
                Transform child = keyboardFieldsChild.GetChild(1);
                child.gameObject.SetActive(false);
            }
        }
        
        public void ShowJoystickColumn()
        {
            // Header child 2 is the joystick column's header. It is toggled together with the
            // column itself.
            Transform child = headersGroupTransform.GetChild(2);
            child.gameObject.SetActive(true);
            joystickColumnTransform.gameObject.SetActive(true);
        }

        public void HideJoystickColumn()
        {
            Transform child = headersGroupTransform.GetChild(2);
            child.gameObject.SetActive(false);
            joystickColumnTransform.gameObject.SetActive(false);
        }

        #endregion

        /// <summary>
        /// Runs synchronously despite its name. For each active field in the chosen column, it
        /// looks up the element map by the id stored in the field's InputFieldInfo and draws either
        /// a glyph or the default key sprite. A null map is logged and nothing changes.
        /// </summary>
        private void ConfigureMapRoutine(ControllerMap controllerMap, bool isKeyboard)
        {
            if (controllerMap == null)
            {
                Debug.Log("ConfigureMapRoutine controllerMap is null");
                return;
            }

            InputGridFieldButtonControlMapperManager[] inputGridFieldButtonArray;

            if (isKeyboard)
            {
                // GetComponentsInChildren without includeInactive, so fields in hidden rows or
                // hidden second fields are skipped.
                inputGridFieldButtonArray = keyboardColumnTransform.GetComponentsInChildren<InputGridFieldButtonControlMapperManager>();
            }
            else
            {
                inputGridFieldButtonArray = joystickColumnTransform.GetComponentsInChildren<InputGridFieldButtonControlMapperManager>();
            }
            
            for (int i = 0; i < inputGridFieldButtonArray.Length; i++)
            {
                InputGridFieldButtonControlMapperManager inputGridFieldButtonControlMapperManager = inputGridFieldButtonArray[i];
                if (isKeyboard)
                {
                    var actionElementMapKeyboard = controllerMap.GetElementMap(inputGridFieldButtonControlMapperManager.GetActionElementMapId());

                    if (actionElementMapKeyboard != null)
                    {
                        Sprite glyph = keyboardGlyphs.GetGlyph(actionElementMapKeyboard);
                        inputGridFieldButtonControlMapperManager.SetScale(defaultSizeScale);
                        // A null glyph falls back to the default key sprite, with the label
                        // enabled showing whatever text the field already holds.
                        inputGridFieldButtonControlMapperManager.UpdateButton(glyph);
                    }
                    else
                    {
                        inputGridFieldButtonControlMapperManager.SetScale(defaultSizeScale);
                        inputGridFieldButtonControlMapperManager.UpdateButton(null);
                        // Unbound fields show the default sprite with an empty label.
                        inputGridFieldButtonControlMapperManager.TextMeshPro.text = "";
                    }
                }
                else
                {
                    var actionElementMapJoystick = controllerMap.GetElementMap(inputGridFieldButtonControlMapperManager.GetActionElementMapId());
                
                    if (actionElementMapJoystick != null)
                    {
                        // Bound joystick fields are made interactable again. Their label is
                        // enabled here and turned off by UpdateButton only when a glyph is found.
                        inputGridFieldButtonControlMapperManager.EnableButton();
                        Sprite glyph = joystickGlyphs.GetGlyph(actionElementMapJoystick);
                        // Example: a glyph found is drawn at 0.6. Without one, the default sprite
                        // is drawn at 0.7 with the text label.
                        if (glyph)
                        {
                            inputGridFieldButtonControlMapperManager.SetScale(buttonJoystickScale);
                        }
                        else
                        {
                            inputGridFieldButtonControlMapperManager.SetScale(defaultSizeScale);
                        }
                        inputGridFieldButtonControlMapperManager.UpdateButton(glyph);
                    }
                    else
                    {
                        inputGridFieldButtonControlMapperManager.SetScale(defaultSizeScale);
                        inputGridFieldButtonControlMapperManager.UpdateButton(null);
                        inputGridFieldButtonControlMapperManager.TextMeshPro.text = "";
                    }
                }
            }
        }
        
        #region Visibility

        public void Hide()
        {
            // Hands joystick navigation back and returns the restore button under this object,
            // hidden, undoing SetDefaultsButtonParent.
            inputManager.DisableControlMapperManagerJoystickInput();
            restoreDefaultsButtonControlMapperManager.gameObject.SetActive(false);
            restoreDefaultsButtonControlMapperManager.transform.parent = transform;
        }

        public void Show()
        {
            // Re-applies the stored category, which is KeyboardOrJoystick (0) until another one is
            // chosen.
            RefreshControlMapper(currentCategory);
        }

        public void SetDefaultsButtonParent(Transform newParent)
        {
            restoreDefaultsButtonControlMapperManager.gameObject.SetActive(true);
            restoreDefaultsButtonControlMapperManager.transform.parent = newParent;
        }

        #endregion

        public void UpdateAllIconButtons(CategoryEnum category, bool skipJoystick = false)
        {
            // Player 0's map for controller id 0 in the given category, layout 0. The category
            // enum value is passed as the Rewired category id.
            ControllerMap keyboardControllerMap = ReInput.players.Players[0].controllers.maps.GetMap(ControllerType.Keyboard, 0, (int)category, 0);
            ConfigureMapRoutine(keyboardControllerMap, true);

            // The mouse view hides the joystick column, so its map is not read.
            if (skipJoystick)
            {
                return;
            }
            
            ControllerMap joystickControllerMap = ReInput.players.Players[0].controllers.maps.GetMap(ControllerType.Joystick, 0, (int)category, 0);
            ConfigureMapRoutine(joystickControllerMap, false);
        }

        #region Reinput Saves

        public void Save()
        {
            // Does nothing when no user data store is set up.
            if (ReInput.userDataStore == null)
            {
                return;
            }
                
            ReInput.userDataStore.Save();
        }
        
        public void Load()
        {
            if (ReInput.userDataStore == null)
            {
                return;
            }
                
            ReInput.userDataStore.Load();
            // Forces the mapper to redraw, so that its fields show the bindings just loaded.
            controlMapper.ForceRefresh();
        }

        #endregion

        public void OnOpenWindowControlMapperManager()
        {
        }

        public void OnCloseWindowControlMapperManager()
        {
            // Icons are redrawn and the default keys verified one frame later so the ControlMapper
            // can apply the edited binding first.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                VerifyDefaultKeys();
                // The mouse view has no joystick column, so the joystick map is skipped in the
                // same way as in RefreshToMouse.
                if (currentCategory == CategoryEnum.Mouse)
                {
                    UpdateAllIconButtons(currentCategory, true);
                }
                else
                {
                    UpdateAllIconButtons(currentCategory);
                }
            });
        }
    }
}
