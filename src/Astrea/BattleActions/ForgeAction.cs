/*
 * Turns each chosen die's rolled face into a configured action whose value is the cast amount. It
 * makes the change lasting by also rewriting the matching face on a new copy of the die, which is
 * passed to the full dice pool together with the instance. Dice whose current action is flagged
 * non-forgeable cannot be chosen. An optional extra action fires once through omen logic before
 * any face changes. Interaction stays blocked until the last die's return animation ends.
 */
using GalreNia.Types;
using NaughtyAttributes;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "ForgeAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Forge Action")]
    public class ForgeAction : ChooseDiceAction {
        [Header("Action Specifics")]
        [SerializeField] private BattleAction actionToTransmute;
        [SerializeField] private bool removeEmpower;
        [FormerlySerializedAs("removeEmpower")]
        [SerializeField] private bool removeActionValueModifier;
        [SerializeField] private PlayerDiceInventoryData allDicePool;

        /// <summary>
        /// When set, the extra action, its value and its omen logic are used once per cast.
        /// </summary>
        [SerializeField] private bool enableExtraBattleAction;
        [ShowIf("enableExtraBattleAction")]
        [SerializeField] private BattleAction extraBattleAction;
        [ShowIf("enableExtraBattleAction"), SerializeField] private int extraActionValue;
        [ShowIf("enableExtraBattleAction"), SerializeField] private OmenLogic extraOmenLogic;

        [ShowIf("enableExtraBattleAction"), SerializeField] private bool usedFixedActionValueUseAmountOnSecondAction;
        [ShowIf("usedFixedActionValueUseAmountOnSecondAction"), SerializeField] private int fixedActionValueUseAmountOnSecondAction;

        public BattleAction ActionToTransmute { get => actionToTransmute; }

        public bool EnableExtraBattleAction { get => enableExtraBattleAction; }

        public BattleAction ExtraBattleAction { get => extraBattleAction; }
        public int ExtraActionValue { get => extraActionValue; }

        /// <summary>
        /// Counts only forgeable dice in hand: more than one is needed when cast from the hand,
        /// otherwise at least one.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum) {
            if (playerHand) {
                return ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmountForgeable() > 1;
            }

            return ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmountForgeable() > 0;
        }

        /// <summary>
        /// A die is eligible unless the action on its current face is marked non-forgeable.
        /// </summary>
        public override bool CheckCondition(DiceInstance diceInstance) {
            return !diceInstance.ActionFace.BattleAction.NonForgeable;
        }

        public override void CastAmount(int amount, GameObject source) {
            // Local helper that turns a face into a single action. The current and new action
            // fields both get actionToTransmute, both value fields get the amount, the second
            // action is disabled and cleared, and KeepChanges is set.
            void ChangeDieFace(ActionFace actionFace) {
                actionFace.BattleAction = actionToTransmute;
                actionFace.NewBattleAction = actionToTransmute;
                actionFace.ActionValue = amount;
                actionFace.NewActionValue = amount;
                actionFace.EnableSecondAction = false;
                actionFace.SecondBattleAction = null;
                actionFace.SecondActionValue = 0;
                actionFace.KeepChanges = true;
            }

            // Input stays blocked for the whole forge and is restored only in the last die's
            // animation callback.
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();

            if(enableExtraBattleAction) {
                // This runs once per cast, not once per die, and before any face is changed.
                extraOmenLogic.ActivateOmen(extraBattleAction, extraActionValue, null,source, CorruptionPurifyModifierEnum.NONE, false);
            }

            for (int i = 0; i < diceList.Count; i++) {
                DiceInstance diceInstance = diceList[i];

                // A new die is built from the original, and the face at the rolled index is
                // rewritten on it in the same way as the live face, so both agree.
                Dice dice = diceInstance.OriginalDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

                ChangeDieFace(diceInstance.ActionFace);
                ChangeDieFace(dice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex]);

                allDicePool.DiceForged(diceInstance, dice);

                // Modifiers are either reset outright, or unlocked and recomputed when the new
                // action declares any interaction types. If it declares none, they are left
                // untouched.
                if (removeActionValueModifier) {
                    diceInstance.ActionFace.ResetActionValueModifiers();
                } else {
                    var interactionTypeList = diceInstance.ActionFace.BattleAction.BaseBattleActionData.BattleActionInteractionEnums;

                    if (interactionTypeList.Count > 0) {
                        diceInstance.ActionFace.UnlockActionModifiers();
                        diceInstance.UpdateActionValueModifier();
                    }
                }

                // The visible face is refreshed after the value and modifiers are final.
                diceInstance.UpdateDiceFace(true);

                if (IsVFXEnabled()) {
                    PlaySFX();
                    GetVFX(4).GetComponent<ParticleFollower>().Initialize(diceInstance);
                }

                // Only the last die's animation carries the callback, so the choose-action state
                // is entered once, after the final die is back in place.
                if (i == diceList.Count - 1) {
                    diceInstance.GoBackToOriginalPositionAnimation(false, () => {
                        ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState();
                    });
                } else {
                    diceInstance.GoBackToOriginalPositionAnimation(false, null);
                }
            }

            // Hand layout is refreshed right away, while the return animations are still playing.
            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition(null);
        }
    }
}
