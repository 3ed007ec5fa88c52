/*
 * Purifies the target and, a few frames later, returns the casting dice to the player's draw or
 * discard pool. If the target's corruption ends at zero or below and the dice is a Purging Anchor,
 * the dice is first forged into a copy whose faces using this action have their value raised by
 * purifyAmountToIncrease. SetToDrawPool must be called before casting to pick the pool. isCasted
 * stays true from the cast until the deferred callback runs.
 */
namespace Astrea.BattleActions
{
    using GalreNia;
    using UnityEngine;

    [CreateAssetMenu(fileName = "PurgingAnchorAction", menuName = "Data/Battle/Battle Actions/Cellarius/PurgingAnchor Action")]
    /// <summary>
    /// Used by Cellarius
    /// Purify to the target unit with the active effect
    /// and then increases its purify amount of the dice if it activates
    /// </summary>
    public class PurgingAnchorAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField] private PurifyAction purifyAction = default;
        [SerializeField] private int purifyAmountToIncrease = default;
        [SerializeField] private PlayerDiceInventoryData allDicePool = default;
        [SerializeField] private PlayerDiceInventoryData playerDrawPool = default;
        [SerializeField] private PlayerDiceInventoryData playerDiceDiscardPool = default;

        /// <summary>
        /// Set from outside through SetToDrawPool; false sends the dice to the discard pool.
        /// </summary>
        private bool toDrawPool;
        /// <summary>
        /// True only during the frames between the purify and the deferred callback.
        /// </summary>
        private bool isCasted;

        public PurifyAction PurifyAction { get => this.purifyAction; }
        public int PurifyAmountToIncrease { get => this.purifyAmountToIncrease; }
        public void SetToDrawPool(bool value) { this.toDrawPool = value; }
        public bool IsCasted { get => this.isCasted; }

        public override void CastTargetAmount(
            GameObject target,
            int purifyAmount,
            GameObject source
        )
        {
            this.purifyAction.CastTargetAmount(target, purifyAmount, source);
            // Read before the deferral, so the callback's closure keeps the dice that cast this
            // action rather than whatever instance is current later.
            DiceInstance diceInstance = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance;

            this.isCasted = true;

            // The wait is one frame longer than FramesToWaitToUpdateCorruption, so the corruption
            // check below comes after that update window.
            InvokeAlternatives.InvokeAfterMultipleFrames(
                ReferenceSingleton<CoroutineHandler>.Instance,
                ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1,
                () =>
                {
                    this.isCasted = false;

                    // Dice owned by anyone other than the player are neither forged nor returned
                    // to a pool.
                    if (!ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(diceInstance.ActionOwner))
                    {
                        return;
                    }

                    bool hasDice = false;

                    // Matched by substring, so any original dice name containing that phrase
                    // qualifies.
                    if (diceInstance.OriginalDice.DiceName.Contains("Purging Anchor"))
                    {
                        hasDice = true;
                    }

                    //If the target is fully purified, forge the dice with an increased purify amount
                    if (target.GetComponent<CorruptionStats>().CurrentCorruption <= 0 & hasDice)
                    {
                        // The copy is built from the original dice, and faces are paired by index
                        // between the in-battle dice and the copy, so their face order must match.
                        Dice dice = diceInstance.OriginalDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

                        for (int i = 0; i < diceInstance.Dice.GetDiceFaces(false).Length; i++)
                        {
                            DiceFace diceFace = diceInstance.Dice.GetDiceFaces(false)[i];
                            DiceFace previousDiceFace = dice.GetDiceFaces(false)[i];

                            if (diceFace.BattleAction == this)
                            {
                                this.UpdateDiceAction(diceFace);
                                this.UpdateDiceAction(previousDiceFace);

                                // Only the in-battle face recomputes its action value modifier;
                                // the copy's face just gets the raised value.
                                diceFace.UpdateActionValueModifier();
                            }
                        }

                        this.allDicePool.DiceForged(diceInstance, dice);
                    }

                    //Return the dice to the draw or discard pool
                    if (this.toDrawPool)
                    {
                        // Both branches add one of the original dice, whether or not a forge
                        // happened above.
                        this.playerDrawPool.IncreaseDiceAmount(diceInstance.OriginalDice, 1, false, false);
                    }
                    else
                    {
                        this.playerDiceDiscardPool.IncreaseDiceAmount(diceInstance.OriginalDice, 1, false, false);
                    }
                }
            );
        }

        private void UpdateDiceAction(DiceFace diceFace)
        {
            // A face worth 4 with purifyAmountToIncrease 2 becomes 6. NewActionValue and
            // NewBattleAction then mirror the current values, and KeepChanges marks the change to
            // be kept.
            diceFace.ActionValue += this.purifyAmountToIncrease;
            diceFace.NewActionValue = diceFace.ActionValue;

            diceFace.NewBattleAction = diceFace.BattleAction;
            diceFace.KeepChanges = true;
        }
    }
}
