/*
 * Takes a heart from the player as a reward. It enters the reward state and raises the sacrifice
 * event. Once the lose-heart timing has passed, it either raises the fade-in and events-panel
 * update or returns to the end of battle state.
 */
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea {
  [CreateAssetMenu(fileName = "SacrificeHeartReward", menuName = "Data/Rewards/SacrificeHeartReward")]
  public class SacrificeHeartReward : Reward {
    const string sacrificeHeartID = "SacrificeHeart";
    [Header("Lose Heart Animation")]
    [SerializeField] VoidEvent OnPlayerSacrificeHeart;
    [SerializeField] FloatReference delayToUpdateCorruptionMeterFloatReference;
    [SerializeField] FloatReference loseHeartLoseGameVFXDelayFloatReference;
    [SerializeField] bool raiseFadeInEventPanelAndUpdateIt;
    [SerializeField, ShowIf("raiseFadeInEventPanelAndUpdateIt")] VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel;

    public override string GetRewardName() {
      return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(sacrificeHeartID);
    }

    public override void GetReward() {
      ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
      OnPlayerSacrificeHeart.Raise();
      // The delay is the sum of the two shared float values plus 0.1 s; for example, 1.0 and 0.5
      // give 1.6 s. Only the else branch leaves the reward state here.
      InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, delayToUpdateCorruptionMeterFloatReference.Value + loseHeartLoseGameVFXDelayFloatReference.Value + 0.1f, () => {
        if (raiseFadeInEventPanelAndUpdateIt) {
          OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise();
        }
        else {
          ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
        }
      });
    }
  }
}
