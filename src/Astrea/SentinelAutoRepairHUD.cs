/*
 * HUD widget that counts the turns a broken sentinel waits before it is repaired, showing the
 * remaining turns as text and the progress as a fill tween. Initialize hides it when the player is
 * completely corrupted; otherwise it clears the fill and alpha. ShowSentinelAutoRepairHUD fades it
 * in after a delay. Callers add one turn with CheckSentinelBrokenTurnsCounter and clear the count
 * with ResetSentinelBrokenTurnsCounter. The description panel shows the same remaining count.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FMODUnity;
using GalreNia;
using TMPro;

namespace Astrea
{
    public class SentinelAutoRepairHUD : MouseOverButtons
    {
        #region Fields

        [Header("Animation")]
        [SerializeField] private float delayToShowSentinelAutoRepairHUD;
        [SerializeField] private float fillAmountDuration;

        [Header("Turns Amount")]
        [SerializeField] private int repairTimerTurns = 3;
        [SerializeField] private float delayToRepairSentinel = 0.4f;

        [SerializeField] private float companionRepairedAutomaticallyDelayForStartPlayerTurnState = 0.7f;

        [Header("Components")]
        [SerializeField] private Image sentinelAutoRepairFilling;
        [SerializeField] private TextMeshProUGUI autoRepairCounter;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        #endregion

        #region Properties

        private int sentinelBrokenTurnsCounter;
        public float DelayToRepairSentinel { get => delayToRepairSentinel; }

        public float CompanionRepairedAutomaticallyDelayForStartPlayerTurnState { get => companionRepairedAutomaticallyDelayForStartPlayerTurnState; }

        /// <summary>
        /// Set only by Initialize and never cleared here, so once it is true
        /// ShowSentinelAutoRepairHUD does nothing.
        /// </summary>
        bool playerCompletelyCorrupted;
        #endregion

        #region Methods

        public void Initialize(bool playerCompletelyCorrupted)
        {
            if(playerCompletelyCorrupted)
            {
                this.playerCompletelyCorrupted = true;
                this.gameObject.SetActive(false);
                return;
            }

            sentinelAutoRepairFilling.fillAmount = 0;
            fadeCanvasGroup.CanvasGroup.alpha = 0;

        }

        public void ShowSentinelAutoRepairHUD()
        {
            if (playerCompletelyCorrupted == false)
            {
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToShowSentinelAutoRepairHUD, () =>
                {
                    fadeCanvasGroup.Fade(true);
                });
            }
        }

        public bool CheckSentinelBrokenTurnsCounter()
        {
            // Each call counts one turn and updates the HUD. It returns true only on the call
            // where the count equals repairTimerTurns: with 3 turns the text goes 2, 1, 0 and the
            // third call returns true. Later calls return false until
            // ResetSentinelBrokenTurnsCounter is called.
            sentinelBrokenTurnsCounter++;

            UpdateRepairTimeCounter();

            if (sentinelBrokenTurnsCounter == repairTimerTurns)
            {
                return true;
            }

            return false;
        }

        public void UpdateRepairTimeCounter()
        {
            autoRepairCounter.SetText((repairTimerTurns - sentinelBrokenTurnsCounter).ToString());
            // The fill tweens to counter / repairTimerTurns; 2 of 3 turns gives about 0.667,
            // reached over fillAmountDuration.
            sentinelAutoRepairFilling.DOFillAmount((float)sentinelBrokenTurnsCounter / (float)repairTimerTurns, fillAmountDuration).SetEase(Ease.OutQuad);
        }

        public void ResetSentinelBrokenTurnsCounter()
        {
            sentinelBrokenTurnsCounter = 0;
            UpdateRepairTimeCounter();
        }
        #endregion

        public override void InitializeActionDescriptionPanel()
        {
          

            // ========== [Overrides the ActionDescriptionPanel positions when necessary] ========== //
            if (positionOverride)
            {
                actionDescriptionPanel.OverridePositions(transformPositionOverrides);

            }


            // Passes the remaining turns, the same number shown in the counter text.
            actionDescriptionPanel.InitializeButtonDescription(buttonDescriptionData, repairTimerTurns - sentinelBrokenTurnsCounter);
           
        }

        public void OnPlayerCompletelyCorruptedAnimation()
        {
            this.gameObject.SetActive(false);        
        }
    }
}
