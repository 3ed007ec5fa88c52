/*
 * Reacts to a hit. When the source differs from the owner, the source's CorruptionStats is
 * corrupted or purified, chosen by corruptedThorn, by the full stack amount. The stack count is
 * returned unchanged, so no stacks are spent.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ThornEffect", menuName = "Data/Battle/Effects/Thorn Effect")]
    public class ThornEffect : Effect
    {
        [Header("Battle Action")]
        [SerializeField] protected BattleAction battleAction;
        [SerializeField] private bool corruptedThorn = false;
        
        public BattleAction BattleAction => battleAction;
        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // If attacker not the same as the defender then corrupt/purify attacker
            if (effectOwner != source)
            {
                // The source needs a CorruptionStats component here; 3 stacks corrupt or purify
                // the source by 3.
                var corruptionStats = source.GetComponent<CorruptionStats>();
                if (corruptedThorn)
                {
                    corruptionStats.Corrupt(effectAmount);
                }
                else
                {
                    corruptionStats.Purify(effectAmount);
                }
            }
            return effectAmount;
        }
    }
}
