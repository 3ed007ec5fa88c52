/*
 * Runs the sentinel shop tutorial: a highlight mask is animated through shader properties while
 * dialogue plays, and each step moves the highlight, then unlocks the next dialogue. The panel
 * creates it and calls Initialize right after instantiation, so the panel reference exists when
 * Start runs. Start focuses the first new-sentinel slot, lifts the feedback canvas's sorting and
 * opens the highlight after half a second. The three DialogueSequenceEnded methods advance it, and
 * the last one restores sorting, hands joystick input to the panel, saves that the tutorial was
 * shown and destroys the handler.
 */
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Astrea
{
    public class SentinelShopTutorialHandler : HighlightHandler
    {
        #region Variables
        #region Inspector
        [Header("Components and Assets")]
        [SerializeField] private DialogueHandler dialogueHandler;
        [SerializeField] private InjectedUnitDialogueGetter saiphInjectedUnitDialogueGetter;
        [SerializeField] private CanvasReference purifyCorruptFeedbackCanvasReference;
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private PlayerData playerData;
        [SerializeField] protected ZoomableInstanceEvent OnMovedToNewZoomableInstanceShopReward;
        #endregion
        #region Private
        private SentinelShopPanel sentinelShopPanel;
        #endregion
        #endregion Variables

        #region Methods
        #region Lifetime
        private void Start()
        {
            // Uses First() on the slot array, so the panel needs at least one new-sentinel slot.
            OnMovedToNewZoomableInstanceShopReward.Raise(sentinelShopPanel.NewCompanionRewardInstances.First().GetComponent<ZoomableInstance>());
            // Changed only for the tutorial's duration; ThirdDialogueSequenceEnded puts the canvas
            // back when its threshold animation completes.
            purifyCorruptFeedbackCanvasReference.Value.sortingLayerName = "DicePreview-UpperHUD";
            purifyCorruptFeedbackCanvasReference.Value.sortingOrder = 100;

            // Initial mask values are applied at once; HighlightSentinels reapplies the same
            // center and size before animating.
            highlightSpriteRenderer.SetRendererFloat(mpb, "_Threshold", 2.2f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterX", 0.344f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterY", 0.500f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeX", 0.493f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeY", 0.755f);
            this.Invoke(0.5f, () =>
            {
                HighlightSentinels();
            });
            
        }
        #endregion
        #region Public

        public void Initialize(UnitDialogue saiphUnitDialogue, SentinelShopPanel sentinelShopPanel)
        {
            this.sentinelShopPanel = sentinelShopPanel;
            saiphInjectedUnitDialogueGetter.Initialize(saiphUnitDialogue);
        
        }
        #endregion Public
        #region Private
        private void HighlightSentinels()
        {
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterX", 0.344f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterY", 0.500f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeX", 0.493f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeY", 0.755f);
            // Only the threshold is animated, toward 0.2, and the next dialogue unlocks once it
            // finishes.
            HighLightAnimation("_Threshold", 0.2f, () =>
            {
                dialogueHandler.UnlockAndPlayNextDialogue();
            });
        }

        public void FirstDialogueSequenceEnded()
        {
            // All three animations start together; only the _CircleSizeY animation carries the
            // callback that unlocks the next dialogue.
            HighLightAnimation("_CenterY", 0.337f);
            HighLightAnimation("_CircleSizeX", 0.372f);
            HighLightAnimation("_CircleSizeY", 0.112f, () =>
            {
                dialogueHandler.UnlockAndPlayNextDialogue();
            });
        }
        public void SecondDialogueSequenceEnded()
        {
            // The target placement depends on whether a joystick is in use when this step starts,
            // so each input device gets its own highlight.
            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                HighLightAnimation("_CenterY", 0.076f);
                HighLightAnimation("_CircleSizeX", 0.15f);
                HighLightAnimation("_CircleSizeY", 0.055f, () =>
                {
                    dialogueHandler.UnlockAndPlayNextDialogue();
                });
            }
            else
            {
                HighLightAnimation("_CenterY", 0.13f);
                HighLightAnimation("_CircleSizeX", 0.199f);
                HighLightAnimation("_CircleSizeY", 0.144f, () =>
                {
                    dialogueHandler.UnlockAndPlayNextDialogue();
                });
            }
        }
        public void ThirdDialogueSequenceEnded()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                // With a joystick, the highlight first moves to the placement the mouse path used
                // in the previous step; both paths then animate the threshold to 50.
                HighLightAnimation("_CenterY", 0.13f);
                HighLightAnimation("_CircleSizeX", 0.199f);
                HighLightAnimation("_CircleSizeY", 0.144f);
            }

            // Cleanup waits for the threshold animation. It restores sorting, hands joystick input
            // to the panel, whose Initialize skipped this during the tutorial, sets the shown flag
            // in memory and in the save, then destroys the handler.
            HighLightAnimation("_Threshold", 50f, () =>
            {
                purifyCorruptFeedbackCanvasReference.Value.sortingLayerName = "DicePreview-FeedbackCanvas";
                purifyCorruptFeedbackCanvasReference.Value.sortingOrder = 0;
                ReferenceSingleton<InputManager>.Instance.InitializeSentinelShopJoystickInput(sentinelShopPanel);
                playerData.SentinelShopTutorialShowed = true;
                saveSystem.SaveSentinelShopTutorialShowed(true);
                Destroy(gameObject);

            });
        }


        #endregion Private
        #region Coroutines
        #endregion
        #endregion Methods
    }
}
