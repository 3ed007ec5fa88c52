/*
 * Restores all hearts as a reward through a coroutine on the shared handler. After half a second,
 * it enters the reward state, raises the recover-all event, spawns particles and plays the sound.
 * After another 1.5 seconds, it returns to the end of battle state.
 */
using System.Collections;
using UnityEngine;

namespace Astrea {
  [CreateAssetMenu(fileName = "RecoverAllHeartsReward", menuName = "Data/Rewards/RecoverAllHeartsReward")]
  public class RecoverAllHeartsReward : Reward {
    [Header("Gain Heart Reward")]
    [SerializeField] GalreNia.Events.VoidEvent OnRecoverAllHearts;
    [Header("Recover Heart Particles Prefab")]
    [SerializeField] GameObject recoverHeartParticlesPrefab;
    [Header("SFX")]
    [SerializeField] GainHeartReward gainHeartReward;

    public override void GetReward() {
      ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(RecoverAllHeartsCoroutine());
    }

    IEnumerator RecoverAllHeartsCoroutine() {
      yield return new WaitForSeconds(0.5f);
      ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
      OnRecoverAllHearts.Raise();
      ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(recoverHeartParticlesPrefab, 3f);
      // The sound comes from the referenced GainHeartReward asset, so both rewards share one clip.
      gainHeartReward.PlayGainHeartRewardSFX();
      yield return new WaitForSeconds(1.5f);
      ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
    }
  }
}
