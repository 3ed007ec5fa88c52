/*
 * Drives a dice's outline and brightness cues as the battle moves through its choose-dice,
 * choose-player-dice, choose-enemy-dice and transition states. Each state handler looks at the
 * dice's owner, its enabled flag, its dragged state and its must-use flag, then calls
 * ToggleOutline or the brightness animation. ToggleOutline shows or hides the main outline by
 * moving the dice hierarchy onto one of four layers. Each layer change, and each brightness pulse,
 * is mirrored on two low-quality sprite renderers. Those sprite paths run only while
 * LowQualityOutline is non-null; Start clears that reference.
 */
namespace Astrea
{
    using UnityEngine;
    using GalreNia.Events;
    using System.Collections;
    using GalreNia.Variables;

    public class DiceInstanceOutlineHandler : ActionInstanceOutlineHandler
    {
        [Header("Dice Outline Handler")]
        [SerializeField] private BoolEvent OnPlayActionBrightnessAnimation;
        [SerializeField] private BoolEvent OnSetTransitionOutlineLayerColor;
        [SerializeField] private VoidEvent OnSetTransitionOutlineLayerNoColor;
        [SerializeField] private GameObject LowQualityOutline;
        [SerializeField] private GameObject LowQualityOutlineAdditive;
        /// <summary>
        /// Target alpha for the additive sprite's pulse, taken from the highlight colour's alpha in
        /// UpdateLowQualityOutlineColor.
        /// </summary>
        private float lowQualityHighlightIntensity;
        /// <summary>
        /// Handle of the running pulse, kept so a new pulse can stop the old one first.
        /// </summary>
        private Coroutine lowQualitybrightnessCoroutine;
        private SpriteRenderer lowQualityRender, lowQualityAdditiveRender;
        [SerializeField] private FloatReference lowQualityBrightnessOnDurationReference;
        [SerializeField] private AnimationCurveReference lowQualityBrightnessOnCurveReference;
        [SerializeField] private FloatReference lowQualityBrightnessStayBrightDurationReference;
        [SerializeField] private FloatReference lowQualityBrightnessOffDurationReference;
        [SerializeField] private AnimationCurveReference lowQualityBrightnessOffCurveReference;

        /// <summary>
        /// Index 1 is the normal pair (opaque blue outline, translucent cyan highlight at alpha
        /// 0.4); index 2 is the must-use pair (opaque red for both).
        /// </summary>
        private readonly UnityEngine.Color LowQualityOutlineColor1 = new UnityEngine.Color(0, 0, 1, 1);
        private readonly UnityEngine.Color LowQualityOutlineColor2 = new UnityEngine.Color(1, 0, 0, 1);
        private readonly UnityEngine.Color LowQualityHighlightColor1 = new UnityEngine.Color(0, 0.8f, 1, 0.4f);
        private readonly UnityEngine.Color LowQualityHighlightColor2 = new UnityEngine.Color(1, 0, 0, 1);

        private DiceInstance diceInstance => actionInstance as DiceInstance;
        /// <summary>
        /// Looked up again on each access through the choose-dice action instance's current face,
        /// so it follows whichever action is active at that moment.
        /// </summary>
        private BattleActions.ChooseDiceAction chooseDiceAction => diceInstance.ChooseDiceActionInstanceReference.Value.ActionFace.BattleAction as BattleActions.ChooseDiceAction;

        /// <summary>
        /// Outline layers applied to the whole dice hierarchy; ToggleOutline picks 6, 7 or 8, and
        /// the transition methods pick 9.
        /// </summary>
        private readonly int LAYER_NO_OUTLINE = 6;
        private readonly int LAYER_BLUE_OUTLINE = 7;
        private readonly int LAYER_RED_OUTLINE = 8;
        private readonly int LAYER_TRANSITION_OUTLINE = 9;

        private SpriteRenderer LowQualityRender
        {
            get
            {
                // Looks up the component on first access and caches it; later reads skip
                // GetComponent.
                if (lowQualityRender == null)
                {
                    lowQualityRender = LowQualityOutline.GetComponent<SpriteRenderer>();
                }
                return lowQualityRender;
            }
        }

        private SpriteRenderer LowQualityAdditiveRender
        {
            get
            {
                if (lowQualityAdditiveRender == null)
                {
                    lowQualityAdditiveRender = LowQualityOutlineAdditive.GetComponent<SpriteRenderer>();
                }
                return lowQualityAdditiveRender;
            }
        }

        /// <summary>
        /// Both low-quality objects are hidden and their references dropped, so after this every
        /// method guarded by LowQualityOutline != null skips the sprite work.
        /// </summary>
        private void Start()
        {
            LowQualityOutline.SetActive(false);
            LowQualityOutlineAdditive.SetActive(false);
            LowQualityOutline = null;
            LowQualityOutlineAdditive = null;
        }

        public void OnChooseDiceState()
        {
            // An action that fails its condition, a disabled action, or a dice already in the cast
            // space gets no outline. A dragged dice is left as it is so its current layer is not
            // reset mid-drag.
            if (!chooseDiceAction.CheckCondition(diceInstance) || !diceInstance.ActionEnabled || diceInstance.DiceState == DiceState.OnBattleActionCastSpace)
            {
                if (diceInstance.DiceState == DiceState.Dragged) return;
                ToggleOutline(false);
                return;
            }
            // While dragging, the shake and pulse are skipped but the outline is left unchanged.
            if (dragging) return;
            PlayActionBrightnessAnimation();
        }

        /// <summary>
        /// Restores the resting outline: enemy dice off, companion dice on only when their action
        /// has logic and is enabled, and every other owner (the player) on.
        /// </summary>
        public void OnEndChooseDiceState()
        {
            if (diceOwnerEnum == DiceOwnerEnum.ENEMY)
            {
                ToggleOutline(false);
                return;
            }

            if (diceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                if (actionFace.BattleAction.DiceActionLogic != null && actionEnabled)
                {
                    ToggleOutline(true);
                }
                else
                {
                    ToggleOutline(false);
                }
                return;
            }

            ToggleOutline(true);
        }

        /// <summary>
        /// Only player dice take part in choosing; every other dice is hidden unless it is being
        /// dragged.
        /// </summary>
        public void OnChoosePlayerDiceState()
        {
            if (diceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                OnChooseDiceState();
                return;
            }

            if (diceInstance.DiceState == DiceState.Dragged) return;

            ToggleOutline(false);
        }

        /// <summary>
        /// Unlike OnEndChooseDiceState, enemy dice and companion dice that fail the check are left
        /// untouched here instead of being switched off.
        /// </summary>
        public void OnEndChoosePlayerDiceState()
        {
            if (diceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                if (actionFace.BattleAction.DiceActionLogic != null && actionEnabled)
                {
                    ToggleOutline(true);
                }
            }
            else if (diceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                ToggleOutline(true);
            }
        }

        public void OnChooseEnemyDiceState()
        {
            if (diceOwnerEnum == DiceOwnerEnum.ENEMY)
            {
                OnChooseDiceState();
                return;
            }


            if (diceInstance.DiceState == DiceState.Dragged) return;

            ToggleOutline(false);
        }

        public void OnEndChooseEnemyDiceState()
        {
            OnEndChooseDiceState();
        }

        public void OnCancelActionButtonPressed()
        {
            OnEndChooseDiceState();
        }

        public void OnStartChooseActionState()
        {
            OnEndChooseDiceState();
        }

        /// <summary>
        /// Does nothing at all on an inactive object, so neither the layer nor the sprites change
        /// until the object is active again. With toggle true, mustUse picks the red layer and
        /// colours, otherwise blue; a companion whose action is disabled is treated like toggle
        /// false.
        /// </summary>
        public override void ToggleOutline(bool toggle, bool animation = true)
        {
            if (!gameObject.activeInHierarchy) return;

            if (toggle)
            {
                if (diceOwnerEnum == DiceOwnerEnum.COMPANION && !diceInstance.ActionEnabled)
                {
                    actionInstance.transform.SetLayerAndChildLayers(LAYER_NO_OUTLINE);
                    HideLowQualityOutline();
                }
                else
                {
                    if (mustUse)
                    {
                        actionInstance.transform.SetLayerAndChildLayers(LAYER_RED_OUTLINE);
                    }
                    else
                    {
                        actionInstance.transform.SetLayerAndChildLayers(LAYER_BLUE_OUTLINE);
                    }
                    // Restores sprite colours that HideLowQualityOutline may have zeroed.
                    UpdateLowQualityOutlineColor(mustUse ? LowQualityOutlineColor2 : LowQualityOutlineColor1, mustUse ? LowQualityHighlightColor2 : LowQualityHighlightColor1);
                }
            }
            else
            {
                actionInstance.transform.SetLayerAndChildLayers(LAYER_NO_OUTLINE);
                HideLowQualityOutline();
            }
        }

        /// <summary>
        /// Raises the colour event before switching the hierarchy to the transition layer, so
        /// listeners get mustUse first.
        /// </summary>
        public void SetTransitionOutlineLayer()
        {
            OnSetTransitionOutlineLayerColor.Raise(mustUse);
            actionInstance.transform.SetLayerAndChildLayers(LAYER_TRANSITION_OUTLINE);
            UpdateLowQualityOutlineColor(mustUse ? LowQualityOutlineColor2 : LowQualityOutlineColor1, mustUse ? LowQualityHighlightColor2 : LowQualityHighlightColor1);
        }

        /// <summary>
        /// Same as SetTransitionOutlineLayer minus the layer change, for refreshing colours when
        /// mustUse changes while already on the transition layer.
        /// </summary>
        public void UpdateTransitionOutlineLayer()
        {
            OnSetTransitionOutlineLayerColor.Raise(mustUse);
            UpdateLowQualityOutlineColor(mustUse ? LowQualityOutlineColor2 : LowQualityOutlineColor1, mustUse ? LowQualityHighlightColor2 : LowQualityHighlightColor1);
        }

        public void SetTransitionOutlineLayerNoColor()
        {
            OnSetTransitionOutlineLayerNoColor.Raise();
            actionInstance.transform.SetLayerAndChildLayers(LAYER_TRANSITION_OUTLINE);
            HideLowQualityOutline();
        }

        /// <summary>
        /// A discarding dice gets no shake, outline or pulse. ToggleOutline runs before the
        /// coroutine starts, so lowQualityHighlightIntensity already holds the colour pair chosen
        /// from mustUse.
        /// </summary>
        protected override void PlayActionBrightnessAnimation()
        {
            if (actionInstance.Discarding) return;

            Shake();
            ToggleOutline(true);

            OnPlayActionBrightnessAnimation.Raise(mustUse);

            if (LowQualityOutline != null)
            {
                // Stops the previous pulse first so two coroutines never write the additive alpha
                // at the same time.
                if (lowQualitybrightnessCoroutine != null) StopCoroutine(lowQualitybrightnessCoroutine);
                lowQualitybrightnessCoroutine = StartCoroutine(LowQualityActionBrightnessAnimation());
            }
        }

        public void UpdateLowQualityOutlineColor(UnityEngine.Color col, UnityEngine.Color highlight)
        {
            if (LowQualityOutline != null)
            {
                LowQualityRender.color = col;
                // The additive sprite takes the highlight's RGB at alpha 0; its alpha is raised
                // only during a pulse, up to the stored intensity.
                LowQualityAdditiveRender.color = new UnityEngine.Color(highlight.r, highlight.g, highlight.b, 0);
                lowQualityHighlightIntensity = highlight.a;
            }
        }

        public void HideLowQualityOutline()
        {
            if (LowQualityOutline != null)
            {
                // Transparent black on both sprites hides them without deactivating the objects.
                LowQualityRender.color = new UnityEngine.Color(0, 0, 0, 0);
                LowQualityAdditiveRender.color = new UnityEngine.Color(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Fades the additive alpha up from 0 to lowQualityHighlightIntensity, holds, then fades
        /// back to 0. With the normal colours that is 0 → 0.4 → 0. Each step reads back the current
        /// colour and changes only alpha, so a colour update mid-pulse keeps its RGB.
        /// </summary>
        private IEnumerator LowQualityActionBrightnessAnimation()
        {
            yield return StartCoroutine(CoroutineUtility.CurveRoutine(lowQualityBrightnessOnDurationReference.Value, lowQualityBrightnessOnCurveReference.Value, (float t, float v) =>
            {
                UnityEngine.Color col = LowQualityAdditiveRender.color;
                LowQualityAdditiveRender.color = new UnityEngine.Color(col.r, col.g, col.b, Mathf.Lerp(0, lowQualityHighlightIntensity, v));
            }));
            yield return new WaitForSeconds(lowQualityBrightnessStayBrightDurationReference.Value);
            yield return StartCoroutine(CoroutineUtility.CurveRoutine(lowQualityBrightnessOffDurationReference.Value, lowQualityBrightnessOffCurveReference.Value, (float t, float v) =>
            {
                UnityEngine.Color col = LowQualityAdditiveRender.color;
                LowQualityAdditiveRender.color = new UnityEngine.Color(col.r, col.g, col.b, Mathf.Lerp(lowQualityHighlightIntensity, 0, v));
            }));
            // Three frame waits pass before the handle is cleared, so a new pulse in the next few
            // frames still stops this one through StopCoroutine.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            lowQualitybrightnessCoroutine = null;
        }
    }
}
