/*
 * Prepares the Meissa battle event scene: it gives the map handler a placeholder clearing reward,
 * runs the shared custom event setup, then spawns the handler object that drives the battle's
 * dialogue and enemies.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MeissaBattleCustomEventSetup", menuName = "Data/BattleSceneSetups/MeissaBattleCustomEventSetup")]
    public class MeissaBattleCustomEventSetup : CustomEventSetup
    {
        [Header("Meissa Battle Handler")]
        [SerializeField] GameObject meissaBattleHandler;

        [SerializeField] ClearingReward meissaBattleFakeClearingReward;
        public override void SetupScene()
        {
            // The placeholder reward is registered and the reward counter reset before the base
            // setup runs; the handler is spawned only after it.
            mapHandler.SetClearingReward(meissaBattleFakeClearingReward, false);
            mapHandler.ResetCurrentRewardCounter();

            base.SetupScene();

            Object.Instantiate(meissaBattleHandler);
        }
    }
}
