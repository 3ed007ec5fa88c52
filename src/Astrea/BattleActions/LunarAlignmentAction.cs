/*
 * A reduction variant aimed at purify dice. Each hand die whose first or second action is a
 * PurifyAction has that value set to finalValue. One purify omen then fires for amount times the
 * number of purify slots in hand. With VFX on, the omen is attached to the first matching die's
 * burst effect and waits a further 0.5 seconds. With VFX off, it fires directly once the loop
 * ends.
 */
namespace Astrea.BattleActions
{
    using GalreNia;
    using UnityEngine;
    using Astrea.GameElements;

    [CreateAssetMenu(fileName = "LunarAlignmentAction", menuName = "Data/Battle/Battle Actions/Moonie/LunarAlignment Action")]
    public class LunarAlignmentAction : ReductionAction
    {
        public override void CastAmount(int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            bool activate = false;

            // Counted before any value changes. For example, two dice with one purify slot each
            // plus one die with two, and amount 3, give 4 × 3 = 12.
            int purifyAmount = GetPurifyAmount(amount);

            for (int i = 0; i < ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount(); i++)
            {
                DiceInstance diceInstance = ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInstanceFromHand(i);
                bool activateVFX = false;
                bool activateBurstVFX = false;
                System.Action action = null;

                if (diceInstance.ActionFace.BattleAction is PurifyAction)
                {
                    diceInstance.ActionFace.ActionValue = finalValue;

                    activateVFX = true;

                    // Only the first matching slot in the whole hand gets the burst flag and the
                    // omen callback, so at most one callback is built per cast.
                    if (!activate)
                    {
                        activate = true;
                        activateBurstVFX = true;

                        action = () => 
                        {
                            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.5f, () =>
                            {
                                this.targetToPurifyLogic.ActivateOmen(this.purifyAction, purifyAmount, null, source);
                            });
                        };
                    }
                }

                // If the first action already took the burst, this slot only gets its value set
                // and the plain effect.
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is PurifyAction)
                {
                    diceInstance.ActionFace.SecondActionValue = finalValue;

                    activateVFX = true;

                    if (!activate)
                    {                        
                        activate = true;
                        activateBurstVFX = true;

                        action = () =>
                        {
                            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.5f, () =>
                            {
                                this.targetToPurifyLogic.ActivateOmen(this.purifyAction, purifyAmount, null, source);
                            });
                        };
                    }
                }

                if (activateVFX)
                {
                    // Modifiers of this action's interaction type are removed before the face is
                    // redrawn.
                    diceInstance.ActionFace.RemoveActionValueModifier(battleActionInteractionEnum);
                    diceInstance.UpdateDiceFace(true);

                    if (IsVFXEnabled())
                    {
                        GetVFX().GetComponent<DiceToPlayerToBurstVFX>().Initialize(diceInstance.transform.position, activateBurstVFX, action);
                    }
                }
            }

            // The callback is handed to a VFX only when VFX are on, so without them the omen fires
            // here instead.
            if (!IsVFXEnabled())
            {
                this.targetToPurifyLogic.ActivateOmen(this.purifyAction, purifyAmount, null, source);
            }
        }

        public int GetPurifyAmount(int amount)
        {
            var pdm = ReferenceSingleton<PlayerDiceManager>.Instance;

            // Returns 0 when there is no PlayerDiceManager instance.
            if (pdm == null)
            {
                return 0;
            }

            int purificationDice = 0;

            for (int i = 0; i < pdm.GetDiceInHandAmount(); i++)
            {
                DiceInstance diceInstance = pdm.GetDiceInstanceFromHand(i);

                if (diceInstance.ActionFace.BattleAction is PurifyAction)
                {
                    purificationDice++;
                }

                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is PurifyAction)
                {
                    purificationDice++; 
                }
            }

            // For example, 3 purify slots with amount 2 give 6, and a hand with no purify dice
            // gives 0.
            return purificationDice * amount;
        }
    }
}
