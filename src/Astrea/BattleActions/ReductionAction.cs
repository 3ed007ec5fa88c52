/*
 * Lowers corrupt action values on dice to finalValue and turns the value removed into
 * purification. Cast with no picked dice waits a frame, then gathers the whole hand and reduces it
 * in place. CastTarget does the same without the wait and passes a target along. Picked dice are
 * reduced and sent back to the tray. DefaultCast sums the removed value and locks the modifiers of
 * reduced slots. It purifies either per die, aimed at each die's owner, or once for the total,
 * aimed at the target, always scaled by purificationMultiplier.
 */
namespace Astrea.BattleActions
{
    using GalreNia;
    using NaughtyAttributes;
    using Astrea.GameElements;
    using UnityEngine;

    [CreateAssetMenu(fileName = "ReductionAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Reduction Action")]
    public class ReductionAction : ChooseCorruptPurifyDieAction
    {
        [Header("Action Specifics")]
        [SerializeField] protected int finalValue;
        [SerializeField] protected BattleActionInteractionEnum battleActionInteractionEnum;
        public int FinalValue => this.finalValue;
        [SerializeField] protected PurifyAction purifyAction; 
        public PurifyAction PurifyAction => this.purifyAction;
        [SerializeField] protected OmenLogic targetToPurifyLogic;
        
        [SerializeField] private bool disablePurificationMultiplier;
        /// <summary>
        /// CheckPurification always multiplies by this value. The disable flag only hides the field
        /// in the inspector, and the default of 1 leaves amounts unchanged.
        /// </summary>
        [SerializeField, HideIf("disablePurificationMultiplier")] private int purificationMultiplier = 1;
        public int PurificationMultiplier => this.purificationMultiplier;

        [SerializeField] private bool disablePurificationToPickedDice;

        /// <summary>
        /// The code reads this flag directly; its disable flag only affects inspector visibility.
        /// </summary>
        [SerializeField, HideIf("disablePurificationToPickedDice")] private bool purificationToPickedDice;

        public override void Cast(GameObject source)
        {
            // With no selection, the whole hand is gathered after a one-frame wait, which
            // CastTarget does not have.
            if (diceList.Count == 0)
            {
                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                {
                    for (int i = 0; i < ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount(); i++)
                    {
                        diceList.Add(ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInstanceFromHand(i));
                    }

                    DefaultCast(false, null, source);
                });
            }
            else
            {
                DefaultCast(true, null, source);
            }
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            if (diceList.Count == 0)
            {
                for (int i = 0; i < ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount(); i++)
                {
                    diceList.Add(ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInstanceFromHand(i));
                }

                DefaultCast(false, target, source);
            }
            else
            {
                DefaultCast(true, target, source);
            }
        }

        private void DefaultCast(bool goBackToDiceTray, GameObject target, GameObject source)
        {
            int corruptDifference = 0;

            for (int i = 0; i < this.diceList.Count; i++)
            {
                bool activate = false;
                bool secondActionActivate = false;
                // Snapshot of the running total, so this die's own share can be taken out when
                // purifying per die.
                int differenceBefore = corruptDifference;

                DiceInstance diceInstance = this.diceList[i];     
                
                // Try to change battle action.
                if (diceInstance.ActionFace.BattleAction is CorruptAction && diceInstance.ActionFace.ActionValue >= 0 && diceInstance.ActionFace.ModifiedActionValue >= this.finalValue)
                {
                    // Uses the modified value, so removed modifiers count too, e.g. modified 7 and
                    // finalValue 2 adds 5; a value below finalValue is left as is.
                    corruptDifference += diceInstance.ActionFace.ModifiedActionValue - this.finalValue;
                    diceInstance.ActionFace.SetActionModifierLock(false);
                    diceInstance.ActionFace.ActionValue = this.finalValue;
                    activate = true;
                }
               
                // Try to change second battle action.
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is CorruptAction && diceInstance.ActionFace.ActionValue >= 0 && diceInstance.ActionFace.SecondModifiedActionValue >= this.finalValue)
                {
                    // The second slot adds its own difference, for example modified 4 with
                    // finalValue 2 adds 2 more.
                    corruptDifference += diceInstance.ActionFace.SecondModifiedActionValue - this.finalValue;
                    diceInstance.ActionFace.SetSecondActionModifierLock(false);
                    diceInstance.ActionFace.SecondActionValue = this.finalValue;
                    secondActionActivate = true;
                }

                // This action's interaction modifier is removed from every listed die, reduced or
                // not.
                diceInstance.ActionFace.RemoveActionValueModifier(battleActionInteractionEnum);

                // This needs to go after change, otherwise it will run into infinite loop in ActionFace.UpdateActionValueModifier() since the action value is maxed.
                if (activate)
                {
                    diceInstance.ActionFace.SetActionModifierLock(true);
                }

                if (secondActionActivate)
                {                    
                    diceInstance.ActionFace.SetSecondActionModifierLock(true);
                }

                if (activate || secondActionActivate)
                {
                    if (IsVFXEnabled())
                    {
                        GetVFX(4).GetComponent<ParticleFollower>().Initialize(diceInstance);
                    }

                    diceInstance.UpdateDiceFace(true);

                    // Only dice that were actually reduced are redrawn and sent back to the tray.
                    SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance);
                }

                // Per-die purification passes only this die's difference.
                if (this.purificationToPickedDice)
                {
                    // The purify target is the die's ActionOwner rather than the cast target, and
                    // a die that adds 0 purifies nothing.
                    CheckPurification(corruptDifference - differenceBefore, source, diceList[i].ActionOwner);
                }
            }

            SpawnSecondVFXOnPlayerPosition(3);

            if (IsVFXEnabled())
            {
                PlaySFX();
            }

            // Otherwise a single purification covers the total. For example, dice adding 5 and 3
            // with multiplier 2 purify 16 at the target.
            if (!this.purificationToPickedDice)
            {
                CheckPurification(corruptDifference, source, target);
            }

            // Purification has already been requested with the totals before the action ends and
            // the list is cleared.
            EndAction(goBackToDiceTray);

            ResetVariables();
        }

        private void CheckPurification(int corruptDifference, GameObject source, GameObject target = null)
        {
            // Zero totals, when dice were already at or under finalValue, purify nothing.
            if (corruptDifference > 0)
            {
                // The amount is the removed value times purificationMultiplier, for example 5 × 1
                // = 5.
                this.targetToPurifyLogic.ActivateOmen(this.purifyAction, corruptDifference * this.purificationMultiplier, target, source);
            }
        }
    }
}
