using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Applies the gameplay settings during play: the battle speed (as a time scale) and the
    /// disable-reward-animations switch. Values come from the save on Start and from the settings
    /// events afterwards.
    /// </summary>
    public class GameplayHandler : ReferenceSingleton<GameplayHandler>
    {
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;

        [Header("Battle Speed")]
        [Tooltip("Time scale for each battle speed option, by dropdown index.")]
        [SerializeField] private float[] battleSpeedTimeScales = { 1f, 1.5f, 2f };

        private int battleSpeedIndex = 0;
        private bool disableRewardsAnimation = false;

        public bool DisableRewardsAnimation => disableRewardsAnimation;

        protected void Start()
        {
            // Without a saved value the defaults above stand.
            if (saveSystem.HasBattleSpeedSettingSaveKey())
            {
                battleSpeedIndex = saveSystem.LoadBattleSpeedSetting();
            }

            if (saveSystem.HasDisableRewardAnimationsSettingSaveKey())
            {
                disableRewardsAnimation = saveSystem.LoadDisableRewardAnimationsSetting();
            }
        }

        /// <summary>
        /// Back to normal speed.
        /// </summary>
        public void ResetTimeScale()
        {
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Runs time at the chosen battle speed. An index outside the option list uses the nearest
        /// option.
        /// </summary>
        public void SetTimeScaleSpeedBasedOnBattleSpeed()
        {
            int index = Mathf.Clamp(battleSpeedIndex, 0, battleSpeedTimeScales.Length - 1);
            Time.timeScale = battleSpeedTimeScales[index];
        }

        /// <summary>
        /// Settings callback with the new dropdown index. The new speed applies from the next
        /// SetTimeScaleSpeedBasedOnBattleSpeed call.
        /// </summary>
        public void OnBattleSpeedChanged(int value)
        {
            battleSpeedIndex = value;
        }

        /// <summary>
        /// Settings callback; true disables the reward animations.
        /// </summary>
        public void OnDisableRewardAnimationsToggle(bool value)
        {
            disableRewardsAnimation = value;
        }
    }
}
