/*
 * Paralyze lowers the player's dice draw amount by its stack and keeps the two in step as the
 * stack changes.
 */
namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "ParalyzeEffect", menuName = "Data/Battle/Effects/Enemy/Paralyze Effect")]
    public class ParalyzeEffect : Effect
    {
        [Header("Player Dice Holder")]
        [SerializeField] private PlayerDiceHolder playerDiceHolder;

        [System.NonSerialized]
        private int oldEffectAmount;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            oldEffectAmount = effectAmount;
            playerDiceHolder.UpdateDrawDicesAmount(-effectAmount);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Only the change is applied: a stack set to 2 and then raised to 5 lowers the draw by
            // 2 and then by 3 more, and a lower new amount gives some back.
            int effectAmountToIncrease = effectAmount - oldEffectAmount;
            playerDiceHolder.UpdateDrawDicesAmount(-effectAmountToIncrease);
            oldEffectAmount = effectAmount;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            //DO NOTHING
            return 0;
        }
    }
}
