/*
 * Five kinds of roll action, including external and non-reroll variants.
 */
namespace Astrea.BattleActions
{
   public enum RollDiceActionType
   {
       REROLL, REPAIR, REACTIVATE, EXTERNALREROLL, NONREROLL
   }
}
