using GalreNia.Events;
using UnityEngine;

namespace Astrea {
  [CreateAssetMenu(fileName = "LoseRandomOmenReward", menuName = "Data/Rewards/LoseRandomOmenReward")]
  public class LoseRandomOmenReward : Reward {
    [SerializeField] VoidEvent OnDestroyRandomOmen;

    /// <summary>
    /// Only raises the event; choosing and removing the omen is left to its listeners.
    /// </summary>
    public override void GetReward() {
      var temp = ReferenceSingleton<GameStateManager>.Instance;
      OnDestroyRandomOmen.Raise();
    }
  }
}
