/*
 * Builds and drives a scrollable list of selectable item sets for the current character. One
 * default set sits at index 0, and each set found in the custom mod data follows it. Subclasses
 * supply the data and the saving through the abstract hooks. OnShowChooseSetsPanel fades in and
 * rebuilds the list through Populate. OnSelectSet keeps a single toggle on and records the chosen
 * set. OnHideChooseSetsPanel then saves or deletes that choice. While the panel is open, Update
 * reads joystick input and moves a highlight index over horizontalSetList.
 * ChangeActiveScrollBarValue tweens the scrollbar so the highlighted line stays in view.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GalreNia;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public abstract class ChooseSetsPanel<T0, T1, T2> : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] protected FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] protected GameObject horizontalSetPrefab;
        [SerializeField] protected RectTransform contentTransform;
        [SerializeField] protected Scrollbar activeScrollbar;

        [Header("Player Data")]
        [SerializeField] protected PlayerData playerData;

        [Header("Save System")]
        [SerializeField] protected SaveSystem saveSystem;

        [Header("Buttons")]
        [SerializeField] protected Button backButton;
        
        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;
        
        /// <summary>
        /// Length of each scrollbar tween in ChangeActiveScrollBarValue, in seconds (DOTween's
        /// default unit).
        /// </summary>
        protected const float SCROLL_SPEED_DURATION = 0.15f;
        /// <summary>
        /// Index into horizontalSetList of the set the joystick highlight is on. Update clamps it
        /// to 0..Count-1, and showing or hiding the panel resets it to 0.
        /// </summary>
        protected int indexCurrentSetNavigation;
        /// <summary>
        /// Filled by Populate in display order: the default set at index 0, then the custom sets.
        /// Each set receives its own position in this list as its index.
        /// </summary>
        protected List<IHorizontalSet<T0>> horizontalSetList;
        /// <summary>
        /// The set whose toggle is on. OnHideChooseSetsPanel reads its published id to decide
        /// between saving and deleting.
        /// </summary>
        protected IHorizontalSet<T0> CurrentHorizontalSetSelected;
        /// <summary>
        /// Gates Update and OnInputChangedToMouseToggleObjects, so input is ignored while the panel
        /// is hidden.
        /// </summary>
        protected bool isOnChoosePanel;

        protected abstract void SaveSetSelection(IHorizontalSet<T0> currentHorizontalSetSelected);
        protected abstract void DeleteSetSelection();
        
        
        protected virtual void BeforePopulate(Character currentCharacter) { }

        /// <summary>
        /// As Populate uses these hooks, each T1 is one custom entry with a published id and a list
        /// of T2 sets. Each T2 has a set id and a list of T0 items.
        /// </summary>
        protected abstract List<T0> GetItemsList(T2 setInfo);
        protected abstract string GetSetId(T2 setInfo);
        protected abstract List<T2> GetSetInfoList(T1 modInfos);
        protected abstract string GetPublishedId(T1 modInfos);
        protected abstract List<T1> GetCustomItems(Character currentCharacter);
        protected abstract List<T0> GetDefaultItems(Character currentCharacter);

        /// <summary>
        /// Populate ignores the return value and only uses the two out ids. Both empty means the
        /// default set is the saved choice.
        /// </summary>
        protected abstract bool VerifySaveSystem(Character currentCharacter, out string setIdSelected, out string publishedIdSelected);

        protected void Awake()
        {
            // The list must exist before Populate, which only clears it.
            horizontalSetList = new List<IHorizontalSet<T0>>();
        }
        
        public void Populate()
        {
            // The list is rebuilt from scratch. Store recycles the old set objects by walking
            // contentTransform's children, not this list.
            horizontalSetList.Clear();

            Character currentCharacter = playerData.CurrentCharacter;
            BeforePopulate(currentCharacter);
            // The ids come back before Store runs, so the saved choice is known before any set is
            // created.
            VerifySaveSystem(currentCharacter, out string setIdSelected, out string publishedIdSelected);

            Store();

            bool isSetSelected = false;
            // The default set is always created first and always lands at list index 0, with null
            // published and set ids.
            var horizontalSet = ReferenceSingleton<PoolHandler>.Instance.GetObject(horizontalSetPrefab.name, contentTransform).GetComponent<IHorizontalSet<T0>>();
            List<T0> defaultItemList = GetDefaultItems(currentCharacter);
            horizontalSetList.Add(horizontalSet);
            // Example: saved ids "" and "" select the default set. Any other pair is matched below
            // against each custom set's (publishedId, setId).
            if (publishedIdSelected == "" && setIdSelected == "")
            {
                CurrentHorizontalSetSelected = horizontalSet;
                horizontalSet.Populate(defaultItemList, horizontalSetList.Count - 1, null, null, true);
                isSetSelected = true;
            }
            else
            {
                horizontalSet.Populate(defaultItemList, horizontalSetList.Count - 1, null, null);
            }
            
            
            List<T1> customItemsList = GetCustomItems(currentCharacter);
            for (var indexModInfo = 0; indexModInfo < customItemsList.Count; indexModInfo++)
            {
                string publishedId = GetPublishedId(customItemsList[indexModInfo]);
                List<T2> setInfoList = GetSetInfoList(customItemsList[indexModInfo]);
                for (var indexSetInfo = 0; indexSetInfo < setInfoList.Count; indexSetInfo++)
                {
                    IHorizontalSet<T0> horizontalSetHorizontal = ReferenceSingleton<PoolHandler>.Instance.GetObject(horizontalSetPrefab.name, contentTransform).GetComponent<IHorizontalSet<T0>>();
                    horizontalSetList.Add(horizontalSetHorizontal);
                    string setId = GetSetId(setInfoList[indexSetInfo]);
                    List<T0> itemsList = GetItemsList(setInfoList[indexSetInfo]);
                    
                    // A set is marked selected only when both ids match. Its toggle is then set
                    // without notification inside HorizontalSet.Populate.
                    if (publishedId == publishedIdSelected && setId == setIdSelected)
                    {
                        CurrentHorizontalSetSelected = horizontalSetHorizontal;
                        horizontalSetHorizontal.Populate(itemsList, horizontalSetList.Count - 1, publishedId, setId, true);
                        isSetSelected = true;
                    }
                    else
                    {
                        horizontalSetHorizontal.Populate(itemsList, horizontalSetList.Count - 1, publishedId, setId);
                    }
                }
            }

            // No set matched, so the default set is selected instead. Select flips the toggle
            // through its normal value-changed path, unlike the silent set in Populate.
            if (!isSetSelected)
            {
                horizontalSet.Select();
            }

            // The rebuild waits one frame so the pooled sets just added have their content in
            // place before the layout is forced.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () =>
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(contentTransform);
                return;
            });
        }

        /// <summary>
        /// Returns every set object under contentTransform to the pool, after letting each set
        /// clear its own contents.
        /// </summary>
        protected void Store()
        {
            int childCount = contentTransform.childCount;
            for (int index = 0; index < childCount; index++)
            {
                // Child 0 is taken on each of childCount passes. This assumes StoreObject moves
                // the stored object out from under contentTransform, so the next child becomes
                // index 0.
                var gameObjectToStore = contentTransform.GetChild(0).gameObject;
                gameObjectToStore.GetComponent<IHorizontalSet<T0>>().Store();
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObjectToStore);
            }
        }

        void Update()
        {
            // Only joystick input is handled here. Mouse interaction goes through the toggles and
            // ZoomableInstances directly.
            if (!inputManager.IsJoystickBeingUsed)
            {
                return;
            }

            if (!isOnChoosePanel)
            {
                return;
            }
            
            if (HasOtherUpdateRestriction())
            {
                return;
            }

            // While a set is being inspected, it consumes all input. When UpdateInspection returns
            // true, the line inside the set has changed, so the scrollbar follows.
            if (horizontalSetList[indexCurrentSetNavigation].IsInspecting())
            {
                if (horizontalSetList[indexCurrentSetNavigation].UpdateInspection())
                {
                    ChangeActiveScrollBarValue();
                }
                return;
            }

            if (inputManager.GetSelectButtonUp())
            {
                horizontalSetList[indexCurrentSetNavigation].Select();
            }
            else if (inputManager.GetCancelButtonUp() || inputManager.GetStartButtonUp())
            {
                horizontalSetList[indexCurrentSetNavigation].OnToggleMouseExit();
                backButton.onClick.Invoke();
            }
            else if (inputManager.GetInspectButtonUp() || inputManager.GetHorizontalAxisRight())
            {
                horizontalSetList[indexCurrentSetNavigation].Inspect();
            }
            else if (inputManager.GetVerticalAxisUp())
            {
                horizontalSetList[indexCurrentSetNavigation].OnToggleMouseExit();
                // Up moves toward index 0 and stops there. Example: at index 0 it stays at 0 and
                // the same set is highlighted again.
                indexCurrentSetNavigation--;
                if (indexCurrentSetNavigation < 0)
                {
                    indexCurrentSetNavigation = 0;
                }
                ChangeActiveScrollBarValue();
                horizontalSetList[indexCurrentSetNavigation].OnToggleMouseOver();
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                horizontalSetList[indexCurrentSetNavigation].OnToggleMouseExit();
                // Down stops at the last set. Example: with 3 sets, index 2 stays at 2.
                indexCurrentSetNavigation++;
                if (indexCurrentSetNavigation >= horizontalSetList.Count)
                {
                    indexCurrentSetNavigation = horizontalSetList.Count - 1;
                }
                ChangeActiveScrollBarValue();
                horizontalSetList[indexCurrentSetNavigation].OnToggleMouseOver();
            }
        }

        /// <summary>
        /// Lets subclasses block joystick handling and the input-mode switch, for example while
        /// another view is open.
        /// </summary>
        protected virtual bool HasOtherUpdateRestriction()
        {
            return false;
        }

        /// <summary>
        /// Maps the highlighted line to a scrollbar value. The value is 1 at the top and 0 at the
        /// bottom.
        /// </summary>
        protected void ChangeActiveScrollBarValue()
        {
            int maxIndex = 0;
            int currentZoomableInstanceLineIndex = 0;
            // maxIndex ends as the total line count over all sets.
            // currentZoomableInstanceLineIndex is the count of lines in the sets above the
            // highlighted one.
            for (int i = 0; i < horizontalSetList.Count; i++)
            {
                if (i == indexCurrentSetNavigation)
                {
                    currentZoomableInstanceLineIndex = maxIndex;
                }
                maxIndex += horizontalSetList[i].GeVerticalCount();
            }
            float newScrollValue = 0;
            currentZoomableInstanceLineIndex += horizontalSetList[indexCurrentSetNavigation].GetCurrentZoomableInstanceLineIndex();
            if (indexCurrentSetNavigation != horizontalSetList.Count - 1)
            {
                newScrollValue = 1 - (((float)currentZoomableInstanceLineIndex) / (maxIndex - 1));
            }
            
            // A running tween is killed first, so quick repeated moves never leave two tweens
            // writing the scrollbar.
            tweenerNavigation?.Kill();
            tweenerNavigation = null;
            tweenerNavigation =
                DOTween.To(() => activeScrollbar.value, x => activeScrollbar.value = x, newScrollValue,
                        SCROLL_SPEED_DURATION)
                    .OnComplete(() =>
                    {
                        // On completion the value is snapped exactly, and the highlighted set's
                        // current zoomable gets its hover state once the scroll has settled.
                        activeScrollbar.value = newScrollValue;
                        horizontalSetList[indexCurrentSetNavigation].MouseOverCurrentZoomable();
                        tweenerNavigation = null;
                    });
        }

        /// <summary>
        /// Holds the running scroll tween so ChangeActiveScrollBarValue can kill it. It is cleared
        /// when the tween completes.
        /// </summary>
        DG.Tweening.Tweener tweenerNavigation;

        /// <summary>
        /// Called when the input mode changes. Inspection is always ended first. false restores the
        /// joystick highlight on the toggle and scrolls to it. true only removes the highlight.
        /// </summary>
        public virtual void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (!isOnChoosePanel)
            {
                return;
            }
            
            if (HasOtherUpdateRestriction())
            {
                return;
            }

            horizontalSetList[indexCurrentSetNavigation].DisableInspection();

            if (!value)
            {
                horizontalSetList[indexCurrentSetNavigation].ResetLineIndex();
                horizontalSetList[indexCurrentSetNavigation].OnToggleMouseOver();
                ChangeActiveScrollBarValue();
            }
            else
            {
                horizontalSetList[indexCurrentSetNavigation].OnToggleMouseExit();
            }
        }

        public void OnSelectSet(int indexHorizontalSet)
        {
            // Every other toggle is cleared without notification, so only the set at
            // indexHorizontalSet stays on.
            for (int index = 0; index < horizontalSetList.Count; index++)
            {
                if (index != indexHorizontalSet)
                {
                    horizontalSetList[index].DisableToggle();
                }
                else
                {
                    CurrentHorizontalSetSelected = horizontalSetList[index];
                }
            }
        }

        public virtual void OnHideChooseSetsPanel()
        { 
            fadeCanvasGroup.Fade(false);
            isOnChoosePanel = false;
            indexCurrentSetNavigation = 0;
            
            // The default set has a null published id, so choosing it deletes the saved selection.
            // Choosing a custom set saves it.
            if (!string.IsNullOrEmpty(CurrentHorizontalSetSelected.GetPublishedId()))
            {
                SaveSetSelection(CurrentHorizontalSetSelected);
            }
            else
            {
                DeleteSetSelection();
            }
        }

        public void OnShowChooseSetsPanel()
        {
            fadeCanvasGroup.Fade(true);
            isOnChoosePanel = true;
            // The list is rebuilt before the highlight below indexes into it, so index 0 always
            // exists.
            Populate();
            if (!inputManager.IsJoystickBeingUsed)
            {
                return;
            }
            // With a joystick, the highlight starts on the first set and the scrollbar is moved to
            // it.
            indexCurrentSetNavigation = default;
            horizontalSetList[indexCurrentSetNavigation].OnToggleMouseOver();
            ChangeActiveScrollBarValue();
        }
    }
}
