/*
 * Shows the character's level and the XP bar for that level. Initialize must run first: it stores
 * the level, the current XP and the XP needed for the next level, and every later gauge draw reads
 * these. GainXPAnimation tweens a local shown value toward the target, redrawing each step, and
 * stores the new XP only once it finishes. The zoom animation pulses the gauge and changes only
 * the level label. UpdateGauge is the one place that turns an XP value into fill and text.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// The character's level and an XP gauge for the current level. At the highest level the gauge
    /// is full and shows no numbers.
    /// </summary>
    public class CharacterXPGaugePanel : MonoBehaviour
    {
        /// <summary>
        /// At or above this level the gauge is drawn full with no numbers. The label shown after a
        /// level-up is also capped here.
        /// </summary>
        private const int MaxCharacterLevel = 6;

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI levelText;
        [SerializeField] private TextMeshProUGUI xpText;
        [SerializeField] private Image gaugeFillImage;
        [SerializeField] private Transform gaugeTransform;

        [Header("Animation")]
        [SerializeField] private float gainXPDuration = 1f;
        [SerializeField] private Ease gainXPEase = Ease.OutQuad;
        [SerializeField] private float gaugeZoomScale = 1.2f;
        [SerializeField] private float gaugeZoomDuration = 0.3f;

        [Header("Events")]
        [SerializeField] private UnityEvent onGaugeZoomOutAnimationEnded;

        private int level;
        private int currentLevelXP;
        /// <summary>
        /// XP that fills the gauge at this level. UpdateGauge treats zero or less like max level,
        /// which also avoids dividing by zero.
        /// </summary>
        private int nextLevelXP;

        public void Initialize(int level, int currentLevelXP, int nextLevelXP)
        {
            this.level = level;
            this.currentLevelXP = currentLevelXP;
            this.nextLevelXP = nextLevelXP;

            levelText.SetText(level.ToString());
            UpdateGauge(currentLevelXP);
        }

        /// <summary>
        /// Fills the gauge from the current XP to finalXP, then calls onEnd.
        /// </summary>
        public void GainXPAnimation(int finalXP, Action onEnd)
        {
            // The tween's getter and setter close over this local, so stored XP stays unchanged
            // until the tween completes.
            float shownXP = currentLevelXP;

            // Skipping the tween still stores the XP, redraws and calls onEnd, so callers chained
            // on onEnd see the same order either way.
            if (ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation || gainXPDuration <= 0f)
            {
                currentLevelXP = finalXP;
                UpdateGauge(finalXP);
                onEnd?.Invoke();
                return;
            }

            DOTween.To(() => shownXP, value =>
            {
                shownXP = value;
                // Rounded so the text shows whole numbers: a tween value of 12.6 with 40 needed
                // draws 13/40.
                UpdateGauge(Mathf.RoundToInt(value));
            }, finalXP, gainXPDuration).SetEase(gainXPEase).OnComplete(() =>
            {
                currentLevelXP = finalXP;
                // Draws exactly finalXP on the last frame, whatever the last rounded step showed.
                UpdateGauge(finalXP);
                onEnd?.Invoke();
            });
        }

        /// <summary>
        /// The gauge zooms in, shows the new level and zooms back out; the end event follows.
        /// </summary>
        public void LevelUpButtonPressedPlayGaugeZoomAnimation()
        {
            // Falls back to this panel's own transform when no gauge transform is assigned.
            Transform zoomTransform = gaugeTransform ? gaugeTransform : transform;
            // Captured at press time so the zoom-out returns to this scale.
            Vector3 startScale = zoomTransform.localScale;

            zoomTransform.DOScale(startScale * gaugeZoomScale, gaugeZoomDuration).OnComplete(() =>
            {
                // Only the label changes; the stored level is not raised here. Min caps the label:
                // level 3 shows 4, and level 6 still shows 6.
                levelText.SetText(Mathf.Min(level + 1, MaxCharacterLevel).ToString());

                zoomTransform.DOScale(startScale, gaugeZoomDuration).OnComplete(() =>
                {
                    onGaugeZoomOutAnimationEnded?.Invoke();
                });
            });
        }

        private void UpdateGauge(int xp)
        {
            if (level >= MaxCharacterLevel || nextLevelXP <= 0)
            {
                gaugeFillImage.fillAmount = 1f;
                xpText.SetText("");
                return;
            }

            // Clamp01 keeps the fill in range when XP passes the requirement: 50 of 40 fills fully
            // while the text still reads 50/40.
            gaugeFillImage.fillAmount = Mathf.Clamp01((float)xp / nextLevelXP);
            xpText.SetText(xp + "/" + nextLevelXP);
        }
    }
}
