namespace Astrea
{
    /// <summary>
    /// A change to the value of every action that carries a given interaction, for example +2 on
    /// all CORRUPT actions while Empower is active. Owners keep at most one per interaction and
    /// rewrite its amount in place, so it is a class and not a struct.
    /// </summary>
    public class ActionValueModifier
    {
        public int ActionValueModifierAmount;
        public BattleActionInteractionEnum BattleActionInteractionEnum;

        public ActionValueModifier(int actionValueModifierAmount, BattleActionInteractionEnum battleActionInteractionEnum)
        {
            ActionValueModifierAmount = actionValueModifierAmount;
            BattleActionInteractionEnum = battleActionInteractionEnum;
        }
    }
}
