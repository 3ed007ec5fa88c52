/*
 * Applies doom and purifies based on the Corrupt faces among the dice in hand. One doom is applied
 * through targetToApplyEffectLogic on every cast. When the hand has any Corrupt face, a further
 * doom of count × amount and a purify of count × multiplier follow. Both counts walk the hand by
 * index and include main and second actions.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ShadowMasteryAction", menuName = "Data/Battle/Battle Actions/Moonie/ShadowMastery Action")]
    public class ShadowMasteryAction : DiceOnHandBasedPurifyAction
    {
        [Header("Shadow Ritual Specifics")]
        [SerializeField] private DefaultEffectAction playerSelfDoomAction;
        [SerializeField] private OmenLogic targetToApplyEffectLogic;
        [SerializeField] private int multiplier;

        public DefaultEffectAction PlayerSelfDoomAction => playerSelfDoomAction;
        public int Multiplier => multiplier;

        public override void CastAmount(int amount, GameObject source)
        {
            // This first doom of 1 is applied even when no Corrupt face is in hand.
            targetToApplyEffectLogic.ActivateOmen(playerSelfDoomAction, 1, null, source);

            // The argument is ignored by this override, which scales by multiplier instead.
            int purifyAmount = GetPurifyAmount(0);

            if (purifyAmount > 0)
            {
                // Example: 2 Corrupt faces, amount 3 and multiplier 4 give an extra doom of 6 and
                // a purify of 8, on top of the first doom of 1.
                targetToApplyEffectLogic.ActivateOmen(playerSelfDoomAction, GetDoomAmount(amount), null, source);
                targetToPurifyLogic.ActivateOmen(purifyAction, purifyAmount, null, source);
            }

            ResetVariables();
        }

        public override int GetPurifyAmount(int amount)
        {
            //check dice in hand and if any of them has the corrupt action as battle action, add to corrupted amount
            PlayerDiceManager playerHandler = PlayerDiceManager.Instance;
            int corruptedAmount = 0;
            
            for (int i = 0; i < playerHandler.GetDiceInHandAmount(); i++)
            {
                DiceInstance diceInstance = playerHandler.GetDiceInstanceFromHand(i);
                // A die with Corrupt on both its main and second action counts twice.
                if (diceInstance.ActionFace.BattleAction is CorruptAction)
                {
                    corruptedAmount++;
                }
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is CorruptAction)
                {
                    corruptedAmount++;
                }
            }

            return corruptedAmount * multiplier;
        }

        public int GetDoomAmount(int amount)
        {
            //check dice in hand and if any of them has the corrupt action as battle action, add to corrupted amount
            PlayerDiceManager playerHandler = PlayerDiceManager.Instance;
            int corruptedAmount = 0;
            
            for (int i = 0; i < playerHandler.GetDiceInHandAmount(); i++)
            {
                DiceInstance diceInstance = playerHandler.GetDiceInstanceFromHand(i);
                if (diceInstance.ActionFace.BattleAction is CorruptAction)
                {
                    corruptedAmount++;
                }
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is CorruptAction)
                {
                    corruptedAmount++;
                }
            }

            // Same count as GetPurifyAmount, scaled by the cast amount instead of multiplier; no
            // Corrupt faces give 0.
            return corruptedAmount * amount;
        }
    }
}
