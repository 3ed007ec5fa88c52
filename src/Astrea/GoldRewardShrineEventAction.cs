/*
 * Acts the same as the base reward action, except the RemoveLast extension drops the final
 * character of the result text.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = nameof(GoldRewardShrineEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/GoldRewardShrineEventAction")]
    public class GoldRewardShrineEventAction : RewardEventAction
    {
        public override string GetEventButtonResultText(string resultTextID)
        {
            return base.GetEventButtonResultText(resultTextID).RemoveLast();
        }
    }
}
