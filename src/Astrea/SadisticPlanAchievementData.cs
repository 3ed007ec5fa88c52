/*
 * Defers the unlock check by the battle's corruption-update frame count plus two frames. After
 * that wait, it unlocks only if the enemy is defeated and the source is that enemy's own game
 * object.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SadisticPlanAchievementData", menuName = "Data/Achievements/SadisticPlanAchievementData")]
    public class SadisticPlanAchievementData : AchievementData
    {
        public void SadisticPlanUnlock(CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats, GameObject source)
        {
            if(IsUnlocked()) return;
            // The enemy's state and the source are only compared when the delayed callback runs,
            // not at call time.
            ReferenceSingleton<CoroutineHandler>.Instance.InvokeAfterMultipleFrames(ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 2, () =>
            {
                if(corruptedAnimalCorruptionStats.IsDefeated() && source == corruptedAnimalCorruptionStats.gameObject)
                {
                    Unlock(true);
                }
            });
        }
    }
}
