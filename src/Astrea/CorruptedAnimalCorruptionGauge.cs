/*
 * Shows an enemy's corruption and over-corruption on two UI fill bars with text labels, animating
 * each change over fillDuration along fillCurve. Initialize must run first: it sets the fill
 * direction, stores the maxima that later fill ratios divide by, clears the hidden states and
 * detects the infinite-corruption marker. After that, the stats component calls
 * UpdateCorruptionGauge after each change. That call also latches the over-corrupted state when
 * over-corruption reaches its maximum on an undefeated enemy, queueing the over-corruption routine
 * and switching to the actions queue state. Hidden or infinite gauges keep fixed full bars instead
 * of animating.
 */
using Febucci.UI;
using NaughtyAttributes;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class CorruptedAnimalCorruptionGauge : MonoBehaviour
    {
        /// <summary>
        /// When set, the bar fills from the right and the label counts the amount purified (max
        /// minus current) instead of the amount remaining.
        /// </summary>
        [SerializeField, Header("Direction")] private bool purifyIncreasing;

        [SerializeField, Header("Fill Animation")] private float fillDuration;
        [SerializeField] private AnimationCurve fillCurve;

        [SerializeField, Header("Player Current Omens")] private MiscOmensHandler miscOmensHandler;

        [SerializeField, Header("Components")] private CorruptedAnimalOverCorruption corruptedAnimalOverCorruption;
        [SerializeField] private GameObject corruptedAnimalGo;
        [SerializeField] private CorruptionStats corruptionStats;

        [SerializeField, Header("Components Corruption Gauge")] private Image gaugeFill;
        [SerializeField] private TextMeshProUGUI corruptionAmountText;

        [SerializeField, Header("Components Overcorrupted Gauge")] private Image overCorruptedGaugeFill;
        [SerializeField] private TextMeshProUGUI overCorruptedAmountText;

        /// <summary>
        /// These are the denominators for the fill ratios. They are set by Initialize and the
        /// Modify methods and must be nonzero before any fill is computed.
        /// </summary>
        private float maxCorruption;
        private float maxOverCorruption;

        /// <summary>
        /// Latches once over-corruption hits its maximum, so the over-corruption routine is queued
        /// only once. It is cleared only when an update arrives with zero over-corruption.
        /// </summary>
        [ShowNonSerializedField] private bool overCorrupted;
        public bool OverCorrupted { get => overCorrupted;}

        private bool hideCorruption;
        private bool hideOverCorruption;

        /// <summary>
        /// While set, the corruption bar and label keep the full bar and "∞" rather than being
        /// animated or rewritten.
        /// </summary>
        private bool infinityCorruption;

        /// <summary>
        /// The starting corruption becomes the maximum, so the bar always shows current divided by
        /// starting. With startBattleInitialize both bars snap instantly to full and empty.
        /// Otherwise UpdateCorruptionGauge animates them from their present fills.
        /// </summary>
        public void Initialize(float startingCorruption, float maxOverCorruption, bool startBattleInitialize)
        {
            if (purifyIncreasing)
            {
                gaugeFill.fillOrigin = (int)Image.OriginHorizontal.Right;
            }
            else
            {
                gaugeFill.fillOrigin = (int)Image.OriginHorizontal.Left;
            }

            maxCorruption = startingCorruption;
            this.maxOverCorruption = maxOverCorruption;

            // Activation has to come before the fill update below, because FillAnimation does
            // nothing while the object is inactive in the hierarchy.
            gameObject.SetActive(true);

            ToggleHideCorruption(false);
            ToggleHideOverCorruption(false);

            // Runs before the branches below, whose text updates are skipped once the infinite
            // flag is set, so the "∞" label stays in place.
            CheckInfinityCorruption(startingCorruption);

            if (startBattleInitialize)
            {
                gaugeFill.fillAmount = 1;
                overCorruptedGaugeFill.fillAmount = 0;

                UpdateCorruptionText(startingCorruption);
                UpdateOverCorruptionText(0);
            }
            else
            {
                // Current equals max here, so the corruption bar animates to full and the
                // over-corruption bar to empty. Passing zero also clears the overCorrupted latch.
                UpdateCorruptionGauge(startingCorruption, 0);
            }
        }

        public void UpdateCorruptionGauge(float currentCorruption, float currentOverCorruption)
        {
            Debug.Log("currentCorruption: " + currentCorruption);
            Debug.Log("currentOverCorruption: " + currentOverCorruption);

            // The latch reset comes first, so an enemy whose over-corruption was emptied can
            // trigger the over-corrupted state again later.
            if (currentOverCorruption == 0)
            {
                Debug.Log("currentOverCorruption == 0 -> TRUE");
                overCorrupted = false;
            }

            // A hidden gauge re-applies the hide, which forces a black full bar and "? ? ?". An
            // infinite, unhidden gauge is left unchanged.
            if (!hideCorruption && !infinityCorruption)
            {
                FillAnimation(gaugeFill, currentCorruption, maxCorruption);
                UpdateCorruptionText(currentCorruption);
            }
            else if (hideCorruption)
            {
                ToggleHideCorruption(true);
            }

            Debug.Log($"OVERCORRUPTION: currentOverCorruption {currentOverCorruption}, overCorrupted {overCorrupted}");

            if (!corruptionStats.IsDefeated())
            {
                Debug.Log($"OVERCORRUPTION: !corruptionStats.IsDefeated() -> TRUE");
                // Exact equality relies on callers clamping with Mathf.Min. Example: max 5,
                // current 5 triggers once, and later updates at 5 are ignored until an update with
                // 0 clears the latch.
                if (currentOverCorruption == maxOverCorruption && !overCorrupted)
                {
                    Debug.Log($"currentOverCorruption == maxOverCorruption && !overCorrupted -> TRUE");
                    overCorrupted = true;

                    // Queues the over-corruption routine and hands control to the actions queue
                    // state, then fires the omens reacting to an over-corrupted enemy.
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(corruptedAnimalOverCorruption.OverCorruptedCoroutine());
                    ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);

                    miscOmensHandler.ActivateOnEnemyOverCorruptedOmens(corruptedAnimalGo);
                }
            }

            if (!hideOverCorruption)
            {
                FillAnimation(overCorruptedGaugeFill, currentOverCorruption, maxOverCorruption);
                UpdateOverCorruptionText(currentOverCorruption);
            }
            else
            {
                ToggleHideOverCorruption(true);
            }
        }

        /// <summary>
        /// Tweens from the bar's present fill to current divided by max, using the curve value v as
        /// the lerp weight. Example: fill 1.0 with 15 of 20 animates to 0.75. StartCoroutine cannot
        /// run on an inactive object, hence the early return, which leaves the fill where it was.
        /// </summary>
        private void FillAnimation(Image gauge, float currentAmount, float maxAmount, Action afterFillAction = null)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            var startingFill = gauge.fillAmount;
            var targetFill = currentAmount / maxAmount;

            StartCoroutine(CoroutineUtility.CurveRoutine(fillDuration, fillCurve,
                (t, v) =>
                {
                    gauge.fillAmount = Mathf.Lerp(startingFill, targetFill, v);
                },
                () =>
                {
                    afterFillAction?.Invoke();
                }));
        }

        /// <summary>
        /// With purifyIncreasing, max 20 and current 15 shows "5 / 20", and without it "15 / 20".
        /// The label is never written under infinite corruption.
        /// </summary>
        private void UpdateCorruptionText(float currentCorruption)
        {
            var amountText = currentCorruption;
            if (purifyIncreasing)
            {
                amountText = maxCorruption - currentCorruption;
            }
            if (!infinityCorruption)
                corruptionAmountText.SetText(string.Format("{0} / {1}", amountText.ToString(), maxCorruption.ToString()));
        }

		private void UpdateOverCorruptionText(float currentOverCorruption)
		{
			overCorruptedAmountText.SetText(string.Format("{0}/{1}", currentOverCorruption.ToString(), maxOverCorruption.ToString()));
		}

        /// <summary>
        /// Hiding blackens the bar, fills it and masks the label. Unhiding only restores the color
        /// and flag, leaving fill and text until the next update redraws them.
        /// </summary>
        public void ToggleHideCorruption(bool hide)
        {
            gaugeFill.color = hide ? Color.black : Color.white;
			hideCorruption = hide;

			if (hide)
            {
                gaugeFill.fillAmount = 1;
                corruptionAmountText.SetText("? ? ?");
            }
        }

        public void ToggleHideOverCorruption(bool hide)
        {
            overCorruptedGaugeFill.color = hide ? Color.black : Color.white;
			hideOverCorruption = hide;

			if (hide)
            {
                overCorruptedGaugeFill.fillAmount = 1;
                overCorruptedAmountText.SetText("? ? ?");
            }
        }

        /// <summary>
        /// Only stores the new maximum and shakes the over-corruption visuals. The bar and label
        /// keep their old values until a following UpdateCorruptionGauge call, which is what the
        /// stats class does next.
        /// </summary>
        public void ModifyMaxOverCorruption(float newMaxOverCorruption)
        {
            maxOverCorruption = newMaxOverCorruption;
            corruptedAnimalOverCorruption.ShakeOverCorruptionAction();
            corruptedAnimalOverCorruption.ShakeOverCorruptionGauge();
        }

        /// <summary>
        /// A value of 999 marks infinite corruption: it sets the flag, shows "∞" and fills the bar.
        /// Any other value clears the flag without redrawing.
        /// </summary>
        private void CheckInfinityCorruption(float startingCorruption)
        {
            if (startingCorruption == 999)
            {
                infinityCorruption = true;
                corruptionAmountText.SetText("∞");
                gaugeFill.fillAmount = 1;
            }
            else
            {
                infinityCorruption = false;
            }
        }

        /// <summary>
        /// The new maximum and both shakes apply even while the gauge is hidden. Only the bar tween
        /// and the text count are skipped.
        /// </summary>
        public void ModifyMaxCorruptionAnimatedFill(float currentCorruption, float newMaxCorruption, float extraFillDuration, bool changingToInfinityCorruption)
        {
            maxCorruption = newMaxCorruption;
            
            var newDuration = fillDuration + extraFillDuration;
            CoroutineUtility.ShakeRoutine(this, transform, newDuration, 5);
            // Requires corruptedAnimalGo to carry a SpriteControl component.
            CoroutineUtility.ShakeRoutine(this, corruptedAnimalGo.GetComponent<SpriteControl>().AnimationSkeletonTransform, newDuration, 0.2f);

            if (!hideCorruption)
            {
                var startingFill = gaugeFill.fillAmount;
                var targetFill = currentCorruption / newMaxCorruption;

                if (changingToInfinityCorruption)
                {
                    CheckInfinityCorruption(newMaxCorruption);
                }
                else
                {
                    infinityCorruption = false;
                }

                // The label counts up from zero with the curve. Example: current 30 at v 0.5 shows
                // 15, formatted against the new maximum already stored above.
                StartCoroutine(CoroutineUtility.CurveRoutine(newDuration, fillCurve,
                (t, v) =>
                {
                    if (!changingToInfinityCorruption)
                    {
                        UpdateCorruptionText(Mathf.RoundToInt(v * currentCorruption));
                    }

                    gaugeFill.fillAmount = Mathf.Lerp(startingFill, targetFill, v);
                }));
            }
        }

        /// <summary>
        /// Stores the new maximum. If the over-corruption gauge is visible, the bar tweens from its
        /// present fill to empty over fillDuration plus extraFillDuration, while the label is
        /// recomputed from v each frame.
        /// </summary>
        public void ModifyMaxOverCorruptionAnimatedFill(float currentOverCorruption, float newMaxOverCorruption, float extraFillDuration)
        {
            maxOverCorruption = newMaxOverCorruption;
            if (!hideOverCorruption)
            {
                var newDuration = fillDuration + extraFillDuration;

                var startingFill = overCorruptedGaugeFill.fillAmount;
                var targetFill = 0;

                StartCoroutine(CoroutineUtility.CurveRoutine(newDuration, fillCurve,
                (t, v) =>
                    {
                        UpdateOverCorruptionText(Mathf.RoundToInt(v * currentOverCorruption));
                        overCorruptedGaugeFill.fillAmount = Mathf.Lerp(startingFill, targetFill, v);
                    }));
            }
        }
    }
}
