/*
 * Animates the corruption gauge and switches rune buttons and slot sprites on or off from the
 * player's corruption value, writing the resulting state into the shared PlayerCurrentRunes lists.
 * Each change goes through OnPlayerPurifiedCorrupted to PlayerPurifiedCorrupted, which plays shake
 * and blink feedback, tweens the gauge images to the fill for that value and then calls
 * UpdateRunes. Rune index 0 is handled alone by UpdateNoConditionRune and has no slot; each index
 * i from 1 up maps to runeSlots[i - 1]. Initialize must run before
 * ToggleActionValueModifierCellarius.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using console = System.Console;
using GalreNia.Variables;
using System;
using Astrea.BattleActions;
using DG.Tweening;
using TMPro;
using FMODUnity;

namespace Astrea.BattleActions
{
    public class RunesPanel : MonoBehaviour
    {
        /// <summary>
        /// Entry i is the instance for runes[i]; null entries are skipped by every loop here.
        /// </summary>
        [NonSerialized] public List<RuneInstance> runeInstances = new List<RuneInstance>();
        
        [Header("Virtues Using")]
        [SerializeField] private bool virtuesMoreThanOneUsePerTurn;
        [Header("Fill Animation")]
        [SerializeField] private float fillDuration;
        [SerializeField] private AnimationCurve fillCurve;
        /// <summary>
        /// All four tables are indexed by the corruption value cast to int, so each needs an entry
        /// for every value the gauge can reach; for example, corruption 4 reads fillPositions[4].
        /// </summary>
        [SerializeField] private float[] fillPositions;
        [SerializeField] private float[] fillPositionsShadow;
        [SerializeField] private float[] fillPositionsEffect;
        [SerializeField] private float[] fillPositionsPurifyEffect;
        [Header("Purify Corrupt Shake")]
        [SerializeField] private float corruptingShakeDuration;
        [SerializeField] private float corruptingShakePower;
        [SerializeField] private float puryfingShakeDuration;
        [SerializeField] private float purifyingShakePower;
        [Header("Blink")]
        [SerializeField] private float blinkCycleDuration;
        [SerializeField] private int cycles;
        [SerializeField] private Color corruptBlinkColor;
        [SerializeField] private float purifyBlinkCycleDuration;
        [SerializeField] private int purifyBlinkCycles;
        [SerializeField] private AnimationCurve purifyBlinkCurve;
        [SerializeField] private Color purifyBlinkColor;
        [Header("Components")]
        [SerializeField] private Transform corruptionGaugeTransform;
        [SerializeField] private Image[] corruptionGaugeImages;
        [SerializeField] private Image corruptionGaugeShadow;
        [SerializeField] private Image corruptionGaugeEffect;
        [SerializeField] private Image corruptionGaugeAdditive;
        [SerializeField] private Image purifyGaugeEffect;
        [SerializeField] private Image purifyGaugeAdditive;
        [SerializeField] private Image purifyCorruptGaugeFrameAdditive;
        [SerializeField] private GameObjectReference playerGameObjectReference;
        [SerializeField] private RuneSlot[] runeSlots;
        [SerializeField] private RunesPanelInitializer runesPanelInitializer;
        [Header("Assets")]
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [Header("SFX")]
        [SerializeField] private EventReference virtueActivatingDeactivatingSFX;
        [Header("Tutorial")]
        [SerializeField] private bool disableUpdateRunes;
        [SerializeField] private bool disableUpdateNoConditionRune;

        /// <summary>
        /// The last value applied to the gauge. playerOldCorruption keeps the value before it,
        /// which the feedback choice and UpdateRunes compare against.
        /// </summary>
        private float playerCurrentCorruption;
        private float playerOldCorruption;
        private RunesPanelCellarius runesPanelCellarius;

        public void SetDisableUpdateRunes(bool value) { disableUpdateRunes = value; }
        public void SetDisableUpdateNoConditionRune(bool value) { disableUpdateNoConditionRune = value; }
        /// <summary>
        /// Runes shown by this panel come from the initializer, not straight from
        /// PlayerCurrentRunes.Runes.
        /// </summary>
        private Rune[] runes => runesPanelInitializer.Runes;

        public void Initialize()
        {
            InitializeMaterials();
            runesPanelCellarius = new RunesPanelCellarius();
        }

        private void InitializeMaterials()
        {
            // Sets the three additive overlay materials to zero alpha so they stay hidden until a
            // blink coroutine drives them.
            purifyGaugeAdditive.material.SetAlpha(0);
            purifyCorruptGaugeFrameAdditive.material.SetAlpha(0);
            corruptionGaugeAdditive.material.SetAlpha(0);
        }

        public void OnPlayerPurifiedCorrupted(float playerCurrentCorruption)
        {
            // While the game state manager is in its death state, neither the gauge nor the runes
            // are updated.
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.DeathState)
                return;

            PlayerPurifiedCorrupted(playerCurrentCorruption);
        }

        public void OnResetUsedRunes()
        {
            // With Fallen Star this does nothing. Otherwise it frees every rune, marks index 0
            // refreshed, and marks each instanced rune from 1 up active and refreshed with its
            // button on. Index 0 is not added to active here; UpdateNoConditionRune adds it during
            // the delayed refresh, because the used list is now empty.
            if (playerCurrentRunes.PlayerHaveFallenStar)
                return;

            playerCurrentRunes.usedRuneIndexes.Clear();
            playerCurrentRunes.refreshedRuneIndexes.AddIfNotAlreadyOnList(0);

            for (int i = 1; i < runes.Length; i++)
            {
                if (runeInstances[i] == null)
                    continue;

                runeInstances[i].OnToggleActionButton(true);
                playerCurrentRunes.activeRuneIndexes.AddIfNotAlreadyOnList(i);
                playerCurrentRunes.refreshedRuneIndexes.AddIfNotAlreadyOnList(i);
            }

            // After 0.1 seconds this plays the SFX and reruns the update with the stored
            // corruption. Old and new are then equal, so shake and blink only play if the value is
            // 7.
            InvokeAlternatives.Invoke(this, 0.1f, () =>
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(virtueActivatingDeactivatingSFX);
                OnPlayerPurifiedCorrupted(playerCurrentCorruption);
            });
        }

        private void PlayerPurifiedCorrupted(float playerCurrentCorruption)
        {
            playerOldCorruption = this.playerCurrentCorruption;
            this.playerCurrentCorruption = playerCurrentCorruption;

            // Feedback plays on any change, and also at 7 when nothing changed; 7 to 7 takes the
            // corrupt colors, because old is not greater than current.
            if (playerCurrentCorruption == 7)
            {
                CorruptionGaugeFeedback(playerCurrentCorruption);
            }
            else if (playerOldCorruption != playerCurrentCorruption)
            {
                CorruptionGaugeFeedback(playerCurrentCorruption);
            }

            // Shared so that IsAnyActionUnused uses the same reach as the gauge.
            playerCurrentRunes.currentPlayerCorruption = playerCurrentCorruption;
            // Start fills are read from the images as they are now, so a new tween begins wherever
            // the last one left them. Only the first gauge image is read, and all of them get the
            // same lerp.
            float startingFill = corruptionGaugeImages[0].fillAmount;
            float targetFill = fillPositions[(int)playerCurrentCorruption];

            float corruptionGaugeShadowStartingFill = corruptionGaugeShadow.fillAmount;
            float targetFillShadow = fillPositionsShadow[(int)playerCurrentCorruption];

            float effectStartingFill = corruptionGaugeEffect.fillAmount;
            float targetFillEffect = fillPositionsEffect[(int)playerCurrentCorruption];

            float additiveStartingFill = corruptionGaugeAdditive.fillAmount;

            float purifyGaugeEffectStartingFill = purifyGaugeEffect.fillAmount;
            float targetFillPurifyEffect = fillPositionsPurifyEffect[(int)playerCurrentCorruption];

            StartCoroutine(CoroutineUtility.CurveRoutine(fillDuration, fillCurve, (t, v) =>
            {
                for (int i = 0; i < corruptionGaugeImages.Length; i++)
                {
                    corruptionGaugeImages[i].fillAmount = Mathf.Lerp(startingFill, targetFill, v);
                }

                corruptionGaugeShadow.fillAmount = Mathf.Lerp(corruptionGaugeShadowStartingFill, targetFillShadow, v);
                corruptionGaugeEffect.fillAmount = Mathf.Lerp(effectStartingFill, targetFillEffect, v);
                // The additive overlay uses the shadow's target; it has no table of its own.
                corruptionGaugeAdditive.fillAmount = Mathf.Lerp(additiveStartingFill, targetFillShadow, v);

                purifyGaugeEffect.fillAmount = Mathf.Lerp(purifyGaugeEffectStartingFill, targetFillPurifyEffect, v);
            }));

            // The gauge tween above still runs when rune updates are switched off.
            if (disableUpdateRunes)
                return;

            UpdateRunes(playerCurrentCorruption);
        }

        private void CorruptionGaugeFeedback(float playerCurrentCorruption)
        {
            float shakeDuration = corruptingShakeDuration;
            float shakePower = corruptingShakePower;
            Color blinkColor = corruptBlinkColor;

            // A drop in corruption takes the purify path; a rise or no change takes the corrupt
            // path.
            if (playerOldCorruption > playerCurrentCorruption)
            {
                shakeDuration = puryfingShakeDuration;
                shakePower = purifyingShakePower;
                blinkColor = purifyBlinkColor;
                StartCoroutine(purifyGaugeAdditive.material.BlinkMaterial(0, 1f, purifyBlinkCycleDuration, purifyBlinkCycles, purifyBlinkCurve));
                purifyCorruptGaugeFrameAdditive.material.SetColor("_Color", purifyBlinkColor);
                StartCoroutine(purifyCorruptGaugeFrameAdditive.material.BlinkMaterial(0, 1f, purifyBlinkCycleDuration, purifyBlinkCycles, purifyBlinkCurve));
            }
            else
            {
                StartCoroutine(corruptionGaugeAdditive.material.BlinkMaterial(0, 1, blinkCycleDuration, cycles));
                purifyCorruptGaugeFrameAdditive.material.SetColor("_Color", corruptBlinkColor);
                StartCoroutine(purifyCorruptGaugeFrameAdditive.material.BlinkMaterial(0, 1, blinkCycleDuration, cycles));
            }

            // The gauge and the whole panel shake with the same settings.
            CoroutineUtility.ShakeRoutine(this, corruptionGaugeTransform, shakeDuration, shakePower);
            CoroutineUtility.ShakeRoutine(this, transform, shakeDuration, shakePower);
        }

        private void UpdateRunes(float playerCurrentCorruption)
        {
            if (!disableUpdateNoConditionRune)
                UpdateNoConditionRune();

            // Read once before the loop; the player object must carry PlayerEffects.
            bool playerSilenced = playerGameObjectReference.value.GetComponent<PlayerEffects>().IsPlayerSilenced();
            bool codexOfBurdenOmen = playerCurrentRunes.CheckCodexOfBurdenOmen();
            bool corruptedSilencerOmen = currentCorruptedAnimals.IsCorruptedAnimalWithSilencingAura();

            for (int i = 1; i < runes.Length; i++)
            {
                if (runeInstances[i] == null)
                    continue;

                // Silence, an already used Codex of Burden omen, a corrupted animal with a
                // silencing aura or Fallen Star each stop used runes from being freed, even with
                // multiple use on.
                if (virtuesMoreThanOneUsePerTurn && !playerSilenced && !corruptedSilencerOmen && !codexOfBurdenOmen && !playerCurrentRunes.PlayerHaveFallenStar)
                {
                    // Frees any rune whose index is above either the new or the old value; old 2
                    // with new 4 frees indexes 3 and up, and so does old 4 with new 2. The removal
                    // uses the rune's own index, while the checks below use i.
                    if (i > playerCurrentCorruption || i > playerOldCorruption)
                    {
                        playerCurrentRunes.usedRuneIndexes.Remove(runeInstances[i].Rune.index);
                    }
                }

                // Checked in order. A used rune is turned off. An active rune stays on. An unused
                // rune with an action within the corruption value is turned on and recorded as
                // active. Anything else is turned off. Active runes are never dropped here, even
                // above the corruption value.
                if (playerCurrentRunes.usedRuneIndexes.Contains(i))
                {
                    runeSlots[i - 1].ToggleRuneSlotSprite(false);
                    runeInstances[i].OnToggleActionButton(false);
                }
                else if (playerCurrentRunes.activeRuneIndexes.Contains(i))
                {
                    runeInstances[i].OnToggleActionButton(true);
                    runeSlots[i - 1].ToggleRuneSlotSprite(true);
                }
                else if (i <= playerCurrentCorruption && runes[i].BattleAction && !playerCurrentRunes.usedRuneIndexes.Contains(runeInstances[i].Rune.index))
                {
                    runeInstances[i].OnToggleActionButton(true);
                    runeSlots[i - 1].ToggleRuneSlotSprite(true);
                    playerCurrentRunes.activeRuneIndexes.AddIfNotAlreadyOnList(i);
                }
                else if (!playerCurrentRunes.activeRuneIndexes.Contains(i))
                {
                    runeSlots[i - 1].ToggleRuneSlotSprite(false);
                    runeInstances[i].OnToggleActionButton(false);
                }
            }
        }

        /// <summary>
        /// Rune 0 ignores corruption: it is on and active unless used, and if used it is turned off
        /// and removed from active. When rune 0 has no action, nothing changes.
        /// </summary>
        public void UpdateNoConditionRune()
        {
            if (runes[0].BattleAction != null)
            {
                if (!playerCurrentRunes.usedRuneIndexes.Contains(0))
                {
                    runeInstances[0].OnToggleActionButton(true);
                    playerCurrentRunes.activeRuneIndexes.AddIfNotAlreadyOnList(0);
                }
                else
                {
                    runeInstances[0].OnToggleActionButton(false);
                    playerCurrentRunes.activeRuneIndexes.Remove(0);
                }
            }
        }

        /// <summary>
        /// Reruns the full update without a new value, so list changes made elsewhere reach the
        /// buttons and slots.
        /// </summary>
        public void OnUpdatePlayerCorruption()
        {
            OnPlayerPurifiedCorrupted(playerCurrentCorruption);
        }

        public void OnToggleMultipleUseRune(bool value)
        {
            virtuesMoreThanOneUsePerTurn = value;
        }

        public void ToggleRuneSlotSprite(bool toggle, int runeInstanceIndex)
        {
            // Index 0 has no slot, which explains this return and the -1 offset.
            if (runeInstanceIndex == 0)
                return;

            runeSlots[runeInstanceIndex - 1].ToggleRuneSlotSprite(toggle);
        }

        /// <summary>
        /// Returns without change for index 0 or any index past the last slot; index 3 disables
        /// runeSlots[2].
        /// </summary>
        public void DisableRuneSlotSprite(int runeInstanceIndex)
        {
            if (runeInstanceIndex == 0)
                return;

            int fixedRuneInstanceIndex = runeInstanceIndex - 1;

            if (fixedRuneInstanceIndex >= runeSlots.Length)
                return;

            runeSlots[fixedRuneInstanceIndex].DisableRuneSlotSprite();
        }

        public void ToggleActionValueModifierCellarius(ActionValueModifier actionValueModifier)
        {
            // Passes the current corruption by value, so the helper's delayed refresh uses the
            // value from this moment.
            runesPanelCellarius.ToggleActionValueModifier(actionValueModifier, runeInstances, this, runes, playerCurrentRunes, playerCurrentCorruption);
        }
    }
}
