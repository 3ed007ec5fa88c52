/*
 * Casts a wrapped battle action with its amount scaled by either the normal or the evil soul heat
 * counter, after playing SFX and spawning VFX at the target. It cannot be cast while the chosen
 * counter is zero, and it can reset that counter afterwards. With scorchingSands set and a rune as
 * the current action, the wrapped action is cast as a chanting purify.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SoulHeatBasedAction", menuName = "Data/Battle/Battle Actions/Sothis/SoulHeatBased Action")]
    public class SoulHeatBasedAction : BattleAction
    {
        [Header("Soul Heat")]
        [SerializeField]
        private bool resetSoulHeatAfterUse;
        /// <summary>
        /// Hidden when the evil counter is used; each cast reads only one of the two counters.
        /// </summary>
        [SerializeField, HideIf("isEvilSoulHeatBased")]
        private SoulHeat soulHeat;

        [Header("Battle Action")]
        [SerializeField]
        private BattleAction battleAction;
        [SerializeField]
        private bool scorchingSands;

        [Header("Evil Soul Heat")]
        [SerializeField]
        private bool isEvilSoulHeatBased;
        [SerializeField, ShowIf("isEvilSoulHeatBased")]
        private EvilSoulHeat evilSoulHeat;

        public BattleAction BattleAction
        {
            get => battleAction;
        }

        public bool ScorchingSands
        {
            get => scorchingSands;
        }

        public bool IsEvilSoulHeatBased
        {
            get => isEvilSoulHeatBased;
        }

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // The castability check reads the soul heat counter this action is based on.
            return GetAmount(1) > 0;
        }

        /// <summary>
        /// Multiplies the chosen counter by the amount; for example, counter 4 and amount 3 give
        /// 12. CastTarget passes 1, so it casts for the counter itself.
        /// </summary>
        public int GetAmount(int amount)
        {
            return (isEvilSoulHeatBased ? evilSoulHeat.EvilSoulHeatCounter : soulHeat.SoulHeatCounter) * amount;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            PlaySFX();
            SpawnVFX(GetVFXOwnerPosition(target));
            
            if (scorchingSands)
            {
                // This branch requires battleAction to be a PurifyAction, since it calls that
                // class's chanting method.
                if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance is RuneInstance)
                {
                    (battleAction as PurifyAction).CastTargetAmountChanting(target, GetAmount(amount), source);
                }
                else
                {
                    battleAction.CastTargetAmount(target, GetAmount(amount), source);
                }
            }
            else
            {
                battleAction.CastTargetAmount(target, GetAmount(amount), source);
            }
            
            // The reset comes after the wrapped cast, so the cast sees the counter before reset.
            if (!resetSoulHeatAfterUse)
            {
                return;
            }

            if (isEvilSoulHeatBased)
            {
                evilSoulHeat.ResetSoulHeat();
                return;
            }
            
            soulHeat.ResetSoulHeat();
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            CastTargetAmount(target, 1, source);
        }
    }
}
