/*
 * Unlocks an achievement when the player purifies at least the threshold amount using a die of one
 * configured tier.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CriticalTwistAchievementData", menuName = "Data/Achievements/CriticalTwistAchievementData")]
    public class CriticalTwistAchievementData : AchievementData
    {
        [SerializeField] DiceTier safeDiceTier;

        public void CriticalTwistUnlock(int purifyAmount, GameObject source)
        {
            if(IsUnlocked()) return;
            // All four checks must pass: the source is the player, purifyAmount reaches
            // AchievementVariableAmount, the late current action is a die, and that die's tier
            // equals safeDiceTier. The type check guards the cast that follows it.
            if(ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) 
            && purifyAmount >= AchievementVariableAmount 
            && ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is DiceInstance
            && (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance as DiceInstance).Dice.DiceTier == safeDiceTier)
            {
                Unlock(true);
            }
        }
    }
}
