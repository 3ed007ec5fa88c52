/*
 * Chooses between a draw action and an effect action, depending on IsPlayerOnMaxFavorableWinds.
 * The condition check, the dice logic and the cast each branch on that same test, so they stay
 * consistent. When the draw path is taken but the draw cannot be cast, the player gets control
 * back without a draw.
 */
using Astrea.GameElements;
using UnityEngine;

namespace Astrea.BattleActions 
{
    [CreateAssetMenu(fileName = "CheckFavorableWindDrawChaoticAction", menuName = "Data/Battle/Battle Actions/Austra/CheckFavorableWindDrawChaotic Action")]
    public class CheckFavorableWindDrawChaoticAction : BattleAction
    {
        [Header("Effect")]
        [SerializeField] protected BattleAction applyEffectAction;
        [SerializeField] protected DrawAction windGlideAction;
        public BattleAction ApplyEffectAction => applyEffectAction;
        public DrawAction WindGlideAction => windGlideAction;
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Castable whenever the effect path applies; on the draw path, only if the draw itself
            // is castable.
            return !IsPlayerOnMaxFavorableWinds() || windGlideAction.CheckConditionToBeCasted(playerHand, diceOwnerEnum);
        }
        protected override DiceActionLogic GetDiceActionLogic()
        {
            // Returns the dice logic of whichever action the cast will actually run.
            if(IsPlayerOnMaxFavorableWinds())
                return windGlideAction.DiceActionLogic;
            return applyEffectAction.DiceActionLogic;
        }
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // On the draw path the target is dropped and only the source is passed on.
            if (IsPlayerOnMaxFavorableWinds())
                CastAmount(amount, source);
            else
                applyEffectAction.CastTargetAmount(target, amount, source);
        }
        public override void CastAmount(int amount, GameObject source)
        {
            Debug.Log(windGlideAction.CheckConditionToBeCasted(true, DiceOwnerEnum.PLAYER));
            // The draw is checked as a player-hand draw and always draws exactly one, whatever
            // amount was passed.
            if (windGlideAction.CheckConditionToBeCasted(true, DiceOwnerEnum.PLAYER))
                windGlideAction.CastAmount(1, source);
            else
            {
                // Entering no-interaction and then choose-action hands control back, after the
                // corruption-update wait, without drawing anything.
                GameStateManager.Instance.TryEnterNoInteractionState();
                GameStateManager.Instance.TryEnterChooseActionState(WaitForFramesType.WaitToUpdateCorruptionFrames);
            }
        }
        public bool IsPlayerOnMaxFavorableWinds() => true;
    }
}
