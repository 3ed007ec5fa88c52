/*
 * Installs a function on the Cellarius handler that adjusts how much corruption the player
 * receives, based on its source. Enemy sources add one, and other sources subtract one unless the
 * modifier is ANOMALY. Example: 4 from an enemy becomes 5, 4 from a non-enemy becomes 3, 4 tagged
 * ANOMALY stays 4, and 0 from a non-enemy becomes -1 because nothing clamps it. Feedback plays on
 * every call, whether or not the amount changed.
 */
using UnityEngine;
using Localization = UnityEngine.Localization;
namespace Astrea
{
    [CreateAssetMenu(fileName = "DenticleSuitOmenData",
    menuName = "Data/Battle/Omens System/Omen Data/Cellarius/DenticleSuit Omen Data")]
    public class DenticleSuitOmenData : OmenData
    {
        [Header("Denticle Suit")]
        [SerializeField]
        private CellariusOmensHandler cellariusOmensHandler;

        public override void Initialize(OmenInstance omenInstance)
        {
            System.Func<int, GameObject, CorruptionPurifyModifierEnum, int> method = (corruptAmount, source, corruptionPurifyModifierEnum) =>
            {
                if (!ReferenceSingleton<BattleHandler>.Instance.IsSourceEnemy(source))
                {
                    if (corruptionPurifyModifierEnum != CorruptionPurifyModifierEnum.ANOMALY)
                    {
                        corruptAmount -= 1;
                    }
                }
                else if (ReferenceSingleton<BattleHandler>.Instance.IsSourceEnemy(source))
                {
                    corruptAmount += 1;
                }
                omenInstance.EnqueueOmenFeedbackAndPlay();
                return corruptAmount;
            };
            cellariusOmensHandler.OnPlayerCorruptedDenticleSuitAction = method;
        }

        public override void OmenRemoved()
        {
            cellariusOmensHandler.OnPlayerCorruptedDenticleSuitAction = null;
        }
    }
}
