/*
 * Sets the player's gold to a configured amount when the run is initialized, then saves it.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Start run with extra star shards run modifier.
    /// </summary>
    [CreateAssetMenu(fileName = "StartRunWithExtraStarShardsRunModifier", menuName = "Data/RunModifiers/StartRunWithExtraStarShardsRunModifier", order = 0)]
    public class StartRunWithExtraStarShardsRunModifier : RunModifier
    {
        [SerializeField] private int starShardsAmount = 0;
        [Header("Assets")]
        [SerializeField] private MapHandler mapHandler = null;
        [SerializeField] private PlayerData playerData = null;
        [SerializeField] private SaveSystem saveSystem = null;

        public override void Initialize()
        {
            // Acts only while the map reports area index 0 and area level index -1. It sets the
            // total rather than adding: with 30 configured and 10 held, the change is 20, and when
            // gold already equals 30 nothing happens.
            if (mapHandler.CurrentAreaLevelIndex == -1 && mapHandler.CurrentAreaIndex == 0 && playerData.CurrentGold != starShardsAmount)
            {
                playerData.ModifyGold(starShardsAmount - playerData.CurrentGold);
                saveSystem.SaveGold(true);
            }
        }
    }
}
