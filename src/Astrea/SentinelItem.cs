/*
 * Drives one selectable companion entry in a list. It shows the companion's localized name, or a
 * hidden placeholder according to its compendium state, builds a RuntimeCompanion for previewing,
 * and reacts to hover and clicks through scriptable events. SetSentinel must run before Reload or
 * any click, because both use the RuntimeCompanion it creates. A click latches the item into a
 * clicked state in which hovering only shows the tooltip and leaving only hides it. ResetClick
 * releases the latch and replays a mouse exit so the name colour returns to normal.
 */
using DG.Tweening;
using GalreNia.Events;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class SentinelItem : MouseOverButtons
    {
        /// <summary>
        /// Duration in seconds of the name colour tweens.
        /// </summary>
        [SerializeField] protected float                duration;
        [SerializeField] protected GameObject           lockedIcon;
        [SerializeField] protected SentinelItemEvent    OnSelectSentinelItem;
        [SerializeField] protected RuntimeCompanionEvent onShowRuntimeCompanionPreview;
        [SerializeField] protected TextMeshProUGUI      nameTMP;

        [Header("Tooltip")]
        [SerializeField] protected ButtonDescriptionData lockedButtonDescriptionData;
        [SerializeField] protected ButtonDescriptionData undiscoveredButtonDescriptionData;

        [Header("Events")]
        [SerializeField] protected SentinelItemEvent    OnMouseOverSentinelItem;
        [SerializeField] protected VoidEvent            OnMouseExitSentinelItem;

        //Data
        protected CompanionData     companionData;
        /// <summary>
        /// Zero-based index into the companion's level list; run-stats names show it plus one.
        /// </summary>
        protected int               level;

        protected TweenParams       tweenParams;
        protected Color             normalColor;

        protected CompendiumItemState  compendiumItemState;
        /// <summary>
        /// Set by the first OnClick and cleared by ResetClick or ForceMouseExit; while it is set,
        /// hovering no longer recolours the name.
        /// </summary>
        protected bool              clicked;
        /// <summary>
        /// Guards ResetClick until Start has captured normalColor.
        /// </summary>
        protected bool              started;

        protected RuntimeCompanion  runtimeCompanionReward;
        /// <summary>
        /// When true, the name is shown without the owner prefix and with a level suffix.
        /// </summary>
        protected bool              runStats;

        /// <summary>
        /// Line and element positions given to SetSentinel, kept only to be read through the
        /// properties below.
        /// </summary>
        protected int               lineIndex;
        protected int               elementIndex;

        public TextMeshProUGUI NameTMP => nameTMP;
        public CompendiumItemState CompendiumItemState => compendiumItemState;
        public RuntimeCompanion RuntimeCompanionReward => runtimeCompanionReward;
        public int LineIndex => lineIndex;
        public int ElementIndex => elementIndex;

        protected override void Awake()
        {
            base.Awake();

            // One ease setting shared by the hover-in and hover-out colour tweens.
            tweenParams = new TweenParams().SetEase(Ease.OutQuad);
        }

        private void Start()
        {
            // Captures the text colour set up in the scene as the colour to fade back to on exit;
            // before this runs, normalColor is default(Color).
            normalColor = nameTMP.color;

            started = true;
        }
 
        public void Reload()
        {
            // Rebuilds the item from the stored data and level, reusing the previous reward's
            // added starting effects. runtimeCompanionReward must already exist, and lineIndex and
            // elementIndex fall back to their defaults of 0.
            SetSentinel(companionData, level, runStats, runtimeCompanionReward.StartingEffectsAdded);
        }

        public override void OnMouseOver()
        {
            // The hover event is raised only while the item is not clicked.
            if(!clicked && runtimeCompanionReward != null)
            {
                OnMouseOverSentinelItem.Raise(this);
            }

            // While clicked, hovering shows the tooltip at once unless a delayed one is pending,
            // and it skips the colour tween and base hover. If the description is disabled, it
            // falls through to the normal hover path.
            if (clicked && !DisableButtonDescriptionData)
            {
                if (tooltipDelayCoroutine == null)
                    ShowTooltip();

                return;
            }
            
            nameTMP.DOColor(Color.white, duration).SetAs(tweenParams);

            base.OnMouseOver();
        }

        public override void OnMouseExit()
        {
            if (!clicked)
            {
                nameTMP.DOColor(normalColor, duration).SetAs(tweenParams);
                
                OnMouseExitSentinelItem.Raise();
                
                base.OnMouseExit();
            }
            else
            {
                // While clicked, leaving stops any pending delayed tooltip and hides the current
                // one, and the name stays white.
                StopShowTooltip();
                HideTooltip();
                return;
            }
        }

        private void StopShowTooltip()
        {
            if (tooltipDelayCoroutine != null)
            {
                StopCoroutine(tooltipDelayCoroutine);
                tooltipDelayCoroutine = null;
            }
        }

        /// <summary>
        /// Clears clicked and sets mouseOver before calling OnMouseExit, so the exit takes the
        /// unclicked branch that fades the name back and raises the exit event.
        /// </summary>
        public void ForceMouseExit()
        {
            clicked = false;
            mouseOver = true;

            OnMouseExit();
        }

        public void SetSentinel(CompanionData value, int level, bool runStats, List<StartingEffect> startingEffectsAdded, int lineIndex=0, int elementIndex = 0)
        {
            this.lineIndex = lineIndex;
            this.elementIndex = elementIndex;

            companionData = value;
            this.level = level;
            this.runStats = runStats;
            // The reward is built for every compendium state from the level's starting effects
            // plus the supplied added effects; level must be a valid index into
            // GetCompanionLevels().
            runtimeCompanionReward = new RuntimeCompanion(companionData, this.level, companionData.GetCompanionLevels()[this.level].StartingEffects.ToList(), startingEffectsAdded);

            switch (value.CompendiumItemState)
            {
                case CompendiumItemState.Discovered:
                    enableActionDescriptionPanel = false;

                    // A companion tied to the character asset named "Any" gets the localized
                    // neutral owner label instead of a character name.
                    if (companionData.Character.name == "Any")
                    {
                        if (runStats)
                        {
                            nameTMP.text = $"{GetCompanionName(value)}";
                        }
                        else
                        {
                            nameTMP.text = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(), ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedNeutral(), GetCompanionName(value));
                        }
                    }
                    else
                    {
                        if (runStats)
                        {
                            nameTMP.text = $"{GetCompanionName(value)}";
                        }
                        else
                        {
                            nameTMP.text = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(), companionData.Character.LocalizedCharacterName, GetCompanionName(value));
                        }
                    }

                    // The custom suffix is added when the companion itself, or any level's die, is
                    // modded; the loop stops at the first modded die.
                    var hasCustomDie = false;
                    if (value.IsModdedCompanion())
                    {
                        hasCustomDie = true;
                    }
                    for (int i = 0; i < value.CompanionLevels.Length; i++)
                    {
                        if (value.CompanionLevels[i].CompanionDice.IsModdedDie())
                        {
                            hasCustomDie = true;
                            break;
                        }
                    }
                    if (hasCustomDie)
                        nameTMP.text += $"{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()}{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedCustom()}";
                    // Stored levels start at 0, so level 0 shows as 1 in the gauge text.
                    if (runStats)
                        nameTMP.text += " " + string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("LevelGauge"), level + 1);
                        
                    lockedIcon.SetActive(false);
                    break;
                // Undiscovered and locked entries hide the name and use their own tooltip data;
                // only the locked state shows the lock icon.
                case CompendiumItemState.Undiscovered:
                    enableActionDescriptionPanel = true;
                    nameTMP.text = "??????";
                    lockedIcon.SetActive(false);
                    SetButtonDescriptionData(undiscoveredButtonDescriptionData);
                    break;
                case CompendiumItemState.Locked:
                    enableActionDescriptionPanel = true;
                    nameTMP.text = "??????";
                    lockedIcon.SetActive(true);
                    SetButtonDescriptionData(lockedButtonDescriptionData);
                    break;
            }

            compendiumItemState = value.CompendiumItemState;
        }
        
        private string GetCompanionName(CompanionData value)
        {
            return value.GetLocalizedCompanionName();
        }

        public void OnClick()
        {
            mouseOver = false;
            
            // Only the first click raises the preview and locks hover, while the select event is
            // raised on every click.
            if (!clicked)
            {
                clicked = true;
                onShowRuntimeCompanionPreview.Raise(runtimeCompanionReward);
                lockMouseOver = true;
            }
            OnSelectSentinelItem.Raise(this);
        }

        public void ResetClick()
        {
            // Before Start, normalColor is still default(Color), so a reset here would fade the
            // name towards it.
            if (!started)
                return;

            clicked = false;
            lockMouseOver = false;
            ForceMouseExit();
            // Hiding the tooltip is deferred through InvokeAfterFrame, after the forced exit has
            // already run.
            this.InvokeAfterFrame(() => HideTooltip());
        }
    }
}
