/*
 * Gives the player one heart as a reward. It enters the reward state and raises a gain-heart event
 * for listeners to apply. It spawns recovery particles for three seconds and plays a sound. After
 * 1.5 seconds it returns to the end of battle state with the queue lock cleared.
 */
using FMODUnity;
using UnityEngine;

namespace Astrea {
  [CreateAssetMenu(fileName = "GainHeartReward", menuName = "Data/Rewards/GainHeartReward")]
  public class GainHeartReward : Reward {
    const string recoverSingleHeartID = "RecoverSingleHeart";
    [Header("Gain Heart Reward")]
    [SerializeField] GalreNia.Events.VoidEvent OnPlayerGainHeart;
    [Header("Recover Heart Particles Prefab")]
    [SerializeField] GameObject recoverHeartParticlesPrefab;
    [Header("SFX")]
    [SerializeField] EventReference gainHeartRewardSFX;

    /// <summary>
    /// Public so RecoverAllHeartsReward can play this same sound through its reference to this
    /// asset.
    /// </summary>
    public void PlayGainHeartRewardSFX() {
      ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainHeartRewardSFX);
    }

    public override string GetRewardName() {
      return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(recoverSingleHeartID);
    }

    public override void GetReward() {
      ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
      OnPlayerGainHeart.Raise();
      ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(recoverHeartParticlesPrefab, 3f);
      PlayGainHeartRewardSFX();
      InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 1.5f, () => {
        ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
      });
    }
  }
}
