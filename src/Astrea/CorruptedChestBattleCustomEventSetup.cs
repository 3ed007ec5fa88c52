using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The corrupted chest event: a chest that may be a corrupted animal. The scene is handed to a
    /// handler prefab that offers to open the chest or to leave.
    /// </summary>
    [CreateAssetMenu(fileName = "CorruptedChestBattleCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/CorruptedChestBattleCustomEventSetup", order = 0)]
    public class CorruptedChestBattleCustomEventSetup : CustomEventSetup
    {
        [Header("Corrupted Chest Battle Handler")]
        [SerializeField] private GameObject corruptedChestBattleHandler;
        [SerializeField] private ClearingReward corruptedChestBattleFakeClearingReward;

        public override void SetupScene()
        {
            // The fake reward is installed without going to the end of battle state, so the scene
            // starts with it in place.
            mapHandler.SetClearingReward(corruptedChestBattleFakeClearingReward, false);
            mapHandler.ResetCurrentRewardCounter();

            base.SetupScene();

            Instantiate(corruptedChestBattleHandler);
        }
    }
}
