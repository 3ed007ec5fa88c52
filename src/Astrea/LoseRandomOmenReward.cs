using GalreNia.Events;
using UnityEngine;

namespace Astrea {
  [CreateAssetMenu(fileName = "LoseRandomOmenReward", menuName = "Data/Rewards/LoseRandomOmenReward")]
  public class LoseRandomOmenReward : Reward {
    [SerializeField] VoidEvent OnDestroyRandomOmen;
    [SerializeField] PlayerCurrentOmens playerCurrentOmens;

    /// <summary>
    /// Raises the event, whose listeners choose and remove the omen; the reward state holds until
    /// it has left the run (after its destroy animation), then the end of battle state goes on.
    /// </summary>
    public override void GetReward() {
      var temp = ReferenceSingleton<GameStateManager>.Instance;
      temp.SetPlayerRewardStateState();
      int omensAmount = playerCurrentOmens.RuntimeOmens.Count;
      OnDestroyRandomOmen.Raise();
      CoroutineUtility.WaitUntil(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () => playerCurrentOmens.RuntimeOmens.Count < omensAmount, 0f, temp.SetEndOfBattleStateWithQueueLockFalse);
    }
  }
}
