/*
 * Shows the player's hearts as UI images and runs the sequences for losing, gaining, recovering
 * and changing the maximum number of hearts. PlayerData holds the counts: this component changes
 * them and then redraws the images. A heart loss first checks the player's indigo-soul effect,
 * which prevents the loss. Otherwise the count drops, and reaching zero leads to the death
 * sequence, or to a refill in a tutorial battle. Any other loss plays the single-heart sequence.
 * The steps are chained with delayed callbacks timed by two float references. Events are raised at
 * set points so other listeners can reset runes and corruption or play player animations.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DemiLib;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using FMODUnity;

namespace Astrea
{
    public class PlayerHearts : MonoBehaviour
    {
        /// <summary>
        /// Base shake values; PlayerLoseHeartShake halves both for the weaker pre-loss shake.
        /// </summary>
        [Header("Shake")]
        [SerializeField] private float shakeDuration = 0;
        [SerializeField] private float shakePower = 0;

        [Header("Lose Heat or Game Animation")]
        [SerializeField] private FloatReference delayToUpdateCorruptionMeterFloatReference = null;
        [SerializeField] private FloatReference loseHeartLoseGameVFXDelayFloatReference = null;

        [Header("Hearts")]
        [SerializeField] private PlayerData playerData;

        [Header("Event")]
        [SerializeField] private VoidEvent OnPlayerCompletelyCorrupted = null;
        [SerializeField] private FloatFloatEvent OnScreenShake = null;
        [SerializeField] private VoidEvent OnResetUsedRunes = null;
        [SerializeField] private VoidEvent OnResetPlayerCurrentCorruption = null;
        [SerializeField] private VoidEvent OnPlayerCompletelyCorruptedAnimation = null;
        [SerializeField] private VoidEvent OnPlayerLoseHeartAnimation = null;
        [SerializeField] private VoidEvent OnLoseHeartPrevented = null;
        [SerializeField] private IntEvent OnUpdateCurrentHearts = null;

        [Header("Components")]
        [SerializeField] private Image[] hearts = null;
        [SerializeField] private Sprite goodHeart = null;
        [SerializeField] private Sprite badHeart = null;
        [SerializeField] private Transform runesPanel = null;

        [Header("Player")]
        [SerializeField] private GameObjectReference playerGameObjectReference = null;
        [SerializeField] private HeveliusOmensHandler heveliusOmensHandler = null;
        [SerializeField] private PurifyOmensHandler purifyOmensHandler = null;
        [SerializeField] private MapHandler mapHandler = null;

        [Header("Player Lose")]
        [SerializeField] private GameObject playerLosePanelPrefab = null;

        [Header("Score")]
        [SerializeField] private PlayerScoreXPData playerScoreXPData = null;

        [Header("Tutorial")]
        [SerializeField] private VoidEvent OnPlayerLoseAllHeartsOnTutorial = null;

        [Header("VFX")]
        [SerializeField] private GameObject loseHeartVFXPrefab = null;

        [Header("SFX")]
        [SerializeField] private EventReference beforeLosingHeartSFX = default;

        private void Start()
        {
            InitializeHearts();
        }

        /// <summary>
        /// Shows or hides the slots three frames after the call and draws sprites three frames
        /// after that. playerData is therefore read at those later frames, not at the call, and a
        /// max-hearts change made before then is still picked up.
        /// </summary>
        public void InitializeHearts()
        {
            this.InvokeAfterMultipleFrames(3, () =>
            {
                SetupCurrentPlayerHeart();

                this.InvokeAfterMultipleFrames(3, () =>
                {
                    UpdateCurrentHearts();
                });
            });
        }

        /// <summary>
        /// Marks every slot as good whatever the current count; it doesn't change playerData or
        /// raise OnUpdateCurrentHearts.
        /// </summary>
        public void ShowMaxPlayerHeart()
        {
            SetupCurrentPlayerHeart();

            for(int i = 0; i < hearts.Length; i++)
            {
                hearts[i].sprite = goodHeart;
            }
        }

        private void SetupCurrentPlayerHeart()
        {
            for(int i = 0; i < hearts.Length; i++)
            {
                // Slot i is shown only while i + 1 is at most the maximum. Example: max 3 with 5
                // slots hides indices 3 and 4.
                if(i + 1 > playerData.CurrentPlayerMaxHearts)
                {
                    hearts[i].gameObject.SetActive(false);
                }
                else
                {
                    hearts[i].gameObject.SetActive(true);
                }
            }
        }

        private void UpdateCurrentHearts()
        {
            // The omen handlers are told on every redraw, including after gains and full recovery,
            // not only after losses.
            purifyOmensHandler.OnPlayerHeartModifiedCheckAzimuthRingOmenFeedback();
            heveliusOmensHandler.ActivateCarapaceVorpalPlate();

            for(int i = 0; i < hearts.Length; i++)
            {
                // Filled hearts are the last CurrentPlayerHearts active slots. Example: max 5 and
                // current 3 give i=0: 4<3 false (bad), i=1: 3<3 false (bad), i=2..4 good, so lost
                // hearts show at the start of the row.
                if(playerData.CurrentPlayerMaxHearts - 1 - i < playerData.CurrentPlayerHearts)
                {
                    hearts[i].sprite = goodHeart;
                }
                else
                {
                    hearts[i].sprite = badHeart;
                }
            }

            OnUpdateCurrentHearts.Raise(playerData.CurrentPlayerHearts);
        }

        /// <summary>
        /// Public entry points for event listeners. A sacrifice skips both the battle-loss score
        /// counter and the lost-heart analytics call.
        /// </summary>
        public void OnPlayerLoseHeart()
        {
            PlayerLoseHeart();
        }

        public void OnPlayerSacrificeHeart()
        {
            PlayerLoseHeart(sacrifice: true);
        }

        private void PlayerLoseHeart(bool sacrifice = false)
        {
            // When the player's effects report indigo soul, no heart is removed and only the
            // prevented sequence runs.
            if(!playerGameObjectReference.value.GetComponent<PlayerEffects>().IsPlayerIndigoSoul())
            {
                playerData.CurrentPlayerHearts--;

                if(!sacrifice)
                {
                    playerScoreXPData.HeartsLostOnBattleCounter++;
                }

                // The count is decremented before this check, so only the loss that takes it
                // exactly to zero leads to a defeat branch.
                if(playerData.CurrentPlayerHearts == 0)
                {
                    // Chooses the tutorial branch by checking whether the current battle scene
                    // setup's name contains "Tutorial".
                    if(mapHandler.CurrentBattleSceneSetup.name.Contains("Tutorial"))
                    {
                        PlayerCompletelyCorruptedTutorial();
                    }
                    else
                    {
                        PlayerCompletelyCorrupted();
                    }
                }
                else
                {
                    PlayerLoseSingleHeart(sacrifice);
                }
            }
            else
            {
                LoseHeartPrevented();
            }
        }

        private void PlayerLoseHeartShake(bool weakerShake)
        {
            // Example: shakeDuration 1 and shakePower 2 become 0.5 and 1 for the weak shake. The
            // screen shake uses 1 - 0.4 = 0.6, or 0.3 when weak.
            var tempShakeDuration = shakeDuration;
            var tempShakePower = shakePower;

            if(weakerShake)
            {
                tempShakeDuration /= 2;
                tempShakePower /= 2;
            }

            // Shakes both the runes panel and this heart panel with the same values.
            CoroutineUtility.ShakeRoutine(this, runesPanel, tempShakeDuration, tempShakePower);
            CoroutineUtility.ShakeRoutine(this, transform, tempShakeDuration, tempShakePower);

            var tempScreenShakeDuration = shakeDuration - 0.4f;
            if(weakerShake)
            {
                tempScreenShakeDuration /= 2;
            }
            OnScreenShake.Raise(0.2f, tempScreenShakeDuration);
        }

        private void PlayerLoseSingleHeart(bool sacrifice)
        {
            // The VFX is requested whether or not VFX are enabled; only the sound, the weak shake
            // and the delay below depend on the setting.
            ReferenceSingleton<VFXHandler>.Instance.GetVFX(loseHeartVFXPrefab, playerGameObjectReference.value.transform.position, 10);

            if(ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(beforeLosingHeartSFX);
                PlayerLoseHeartShake(true);
            }

            // With VFX on, the main animation waits for the VFX delay; with VFX off it runs at
            // once, so the heart images flip immediately.
            if(ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                this.Invoke(loseHeartLoseGameVFXDelayFloatReference.Value, () =>
                {
                    LoseHeartAnimation();
                });
            }
            else
            {
                LoseHeartAnimation();
            }

            // A local function, so both branches above share it and it captures the sacrifice
            // flag.
            void LoseHeartAnimation()
            {
                if(!sacrifice)
                {
                    ReferenceSingleton<AnalyticsManager>.Instance.PlayerLostHeartOnBattleAnalytics();
                }

                // The data was already decremented in PlayerLoseHeart; the images change only
                // here, after the VFX delay.
                UpdateCurrentHearts();

                // Unity's object bool check skips the sound when the character has no SFX asset
                // assigned.
                if(playerData.CurrentCharacter.CharacterSFXData)
                {
                    playerData.CurrentCharacter.CharacterSFXData.PlayerLosingHeartSFX();
                }

                PlayerLoseHeartShake(false);
                OnPlayerLoseHeartAnimation.Raise();

                // The corruption reset counts from the start of this animation, so it comes VFX
                // delay + meter delay after the loss when VFX are on.
                this.Invoke(delayToUpdateCorruptionMeterFloatReference.Value, () =>
                {
                    OnResetPlayerCurrentCorruption.Raise();
                });
            }
        }

        /// <summary>
        /// Switches to the death state and resets the time scale before anything is shown. Unlike a
        /// single loss, the VFX delay is waited here whether or not VFX are enabled.
        /// </summary>
        private void PlayerCompletelyCorrupted()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.DeathState);
            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();

            ReferenceSingleton<VFXHandler>.Instance.GetVFX(loseHeartVFXPrefab, playerGameObjectReference.value.transform.position, 10).GetComponent<LoseHeartVFX>().Initialize(true);

            if(ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(beforeLosingHeartSFX);
                PlayerLoseHeartShake(true);
            }
            this.Invoke(loseHeartLoseGameVFXDelayFloatReference.Value, () =>
            {
                UpdateCurrentHearts();

                if(playerData.CurrentCharacter.CharacterSFXData)
                {
                    playerData.CurrentCharacter.CharacterSFXData.PlayerLosingGameSFX();
                }

                PlayerLoseHeartShake(false);
                OnPlayerCompletelyCorruptedAnimation.Raise();

                // Scheduled on the shared CoroutineHandler rather than on this component. It
                // counts from inside the first callback. Example: VFX delay 0.5 and shakeDuration
                // 1 put the lose panel at 0.5 + 1.5 = 2 after the call.
                ReferenceSingleton<CoroutineHandler>.Instance.Invoke(shakeDuration + loseHeartLoseGameVFXDelayFloatReference.Value, () =>
                {
                    Instantiate(playerLosePanelPrefab).GetComponent<PlayerLoseVictoryPanel>().Initialize(false);
                    OnPlayerCompletelyCorrupted.Raise();
                });
            });
        }

        /// <summary>
        /// Runs the normal single-heart sequence as a non-sacrifice while the count is zero, so
        /// every slot is first drawn as bad. The later callback then refills the hearts to the
        /// maximum.
        /// </summary>
        private void PlayerCompletelyCorruptedTutorial()
        {
            PlayerLoseSingleHeart(false);

            // With VFX on, this lands together with the corruption reset inside
            // PlayerLoseSingleHeart. Example: VFX delay 0.5 and meter delay 1 put both at 1.5.
            // With VFX off, the reset comes at 1 and the refill still at 1.5.
            this.Invoke(delayToUpdateCorruptionMeterFloatReference.Value + loseHeartLoseGameVFXDelayFloatReference.Value, () =>
            {
                playerData.CurrentPlayerHearts = playerData.CurrentPlayerMaxHearts;
                UpdateCurrentHearts();

                OnPlayerLoseAllHeartsOnTutorial.Raise();
            });
        }

        /// <summary>
        /// No heart changes. After the meter delay, runes and corruption are reset just as after a
        /// real loss, and the prevented event tells listeners to go back to normal.
        /// </summary>
        private void LoseHeartPrevented()
        {
            this.Invoke(delayToUpdateCorruptionMeterFloatReference.Value, () =>
            {
                OnResetUsedRunes.Raise();
                OnResetPlayerCurrentCorruption.Raise();
                OnLoseHeartPrevented.Raise();
            });
        }

        /// <summary>
        /// Increments without comparing to the maximum, so callers must keep the count within
        /// CurrentPlayerMaxHearts.
        /// </summary>
        public void OnPlayerGainHeart()
        {
            CoroutineUtility.ShakeRoutine(this, runesPanel);

            playerData.CurrentPlayerHearts++;
            UpdateCurrentHearts();
        }

        public void OnRecoverAllHearts()
        {
            CoroutineUtility.ShakeRoutine(this, runesPanel);

            playerData.CurrentPlayerHearts = playerData.CurrentPlayerMaxHearts;
            UpdateCurrentHearts();
        }

        /// <summary>
        /// Lowers the current count only when it exceeds the new maximum. Example: current 4 and
        /// amount 2 give 2/2, while current 3 and amount 5 give 3/5, drawn as two bad slots first.
        /// The redraw comes six frames later through InitializeHearts.
        /// </summary>
        public void OnModifyMaxHearts(int amount)
        {
            if(amount < playerData.CurrentPlayerHearts)
            {
                playerData.CurrentPlayerHearts = amount;
            }

            playerData.CurrentPlayerMaxHearts = amount;
            InitializeHearts();
        }
    }
}
