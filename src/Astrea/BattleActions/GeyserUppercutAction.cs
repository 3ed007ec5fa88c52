using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "GeyserUppercutAction", menuName = "Data/Battle/Battle Actions/Cellarius/GeyserUppercut Action")]
    /// <summary>
    /// Used by Cellarius
    /// Purifies and draws an amount of dices if the wave effect is at the minimun wave amount
    /// </summary>
    public class GeyserUppercutAction : PurifyMinimunWaveAction
    {
        [Header("Draw Action")]
        [SerializeField] private DrawAction drawAction;
        [SerializeField] private int drawDiceAmount;

        public DrawAction DrawAction { get => this.drawAction; }
        public int DrawDiceAmount { get => this.drawDiceAmount; }

        /// <summary>
        /// On reaching the wave threshold, this draws drawDiceAmount dice.
        /// </summary>
        public override void MinimunWaveAction(GameObject source)
        {
            this.drawAction.CastAmount(
                this.drawDiceAmount,
                source
            );
        }
    }
}
