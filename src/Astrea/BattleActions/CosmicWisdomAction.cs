/*
 * Converts dice faces into the assigned PurifyAction at value 1. A face is converted when it holds
 * a corrupt action or a purify action, depending on the inherited interactWithCorruptAction flag.
 * Cast chooses targets like ChangeToPurify: the chosen diceList, or the whole hand when nothing
 * was chosen. DefaultCast blocks interaction and rewrites matching faces. It then refreshes and
 * animates each converted die at once, after vfxDelay, or when its return animation ends. When a
 * delay is enabled, EndAction and ResetVariables are scheduled behind the same vfxDelay.
 */
using GalreNia;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CosmicWisdomAction", menuName = "Data/Battle/Battle Actions/Moonie/CosmicWisdom Action")]
    public class CosmicWisdomAction : ChooseCorruptPurifyDieAction
    {
        #region Editorials
        [Header("Action Specifics")]
        [SerializeField]
        private PurifyAction purifyAction;
        [SerializeField]
        private bool enableVFXDelay;
        [SerializeField, ShowIf("enableVFXDelay")]
        private float vfxDelay;
        [SerializeField]
        private bool enableSecondVFXDelay;
        [SerializeField, ShowIf("enableSecondVFXDelay")]
        private float secondVfxDelay;
        [SerializeField]
        private bool chooseDice;
        #endregion

        #region Publics
        public PurifyAction PurifyAction => purifyAction;
        #endregion

        public override void Cast(GameObject source)
        {
            if (diceList.Count == 0)
            {
                // Setting list to be all dices in hand
                for (int i = 0; i < PlayerDiceManager.Instance.GetDiceInHandAmount(); i++)
                {
                    diceList.Add(PlayerDiceManager.Instance.GetDiceInstanceFromHand(i));
                }

                DefaultCast(false);
            }
            else
            {
                DefaultCast(true);
            }
        }

        private void DefaultCast(bool goBackToDiceTray)
        {
            GameStateManager.Instance.SetNoInteractionState();
            for (int i = 0; i < diceList.Count; i++)
            {
                // Tracks whether either face changed; a die with no matching face gets no VFX,
                // refresh or animation in this loop.
                bool wasACorruptPuriyAction = false;

                DiceInstance diceInstance = diceList[i];

                if (IsCorruptPurifyAction(diceInstance.ActionFace.BattleAction))
                {
                    diceInstance.ActionFace.ActionValue = 1;
                    diceInstance.ActionFace.BattleAction = purifyAction;

                    wasACorruptPuriyAction = true;
                }

                // The second face is checked only when it is enabled, and it is converted
                // independently of the first.
                if (diceInstance.ActionFace.EnableSecondAction && IsCorruptPurifyAction(diceInstance.ActionFace.SecondBattleAction))
                {
                    diceInstance.ActionFace.SecondActionValue = 1;
                    diceInstance.ActionFace.SecondBattleAction = purifyAction;

                    wasACorruptPuriyAction = true;
                }

                if (wasACorruptPuriyAction)
                {
                    // Only the delayed path without chooseDice defers a die by vfxDelay; with
                    // chooseDice, or with no delay, the die is handled at once.
                    if (enableVFXDelay && !chooseDice)
                    {
                        int index = i;
                        InvokeAlternatives.Invoke(CoroutineHandler.Instance, vfxDelay, () =>
                        {
                            // The lambda captures index, a copy made for this iteration, so a
                            // delayed call reads this die's own index.
                            SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, index, diceInstance);
                        });
                    }
                    else
                    {
                        SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, i, diceInstance);
                    }
                }
            }

            // The player-position VFX is separate from per-die handling and runs on its own
            // optional timer.
            if (enableSecondVFXDelay)
            {
                InvokeAlternatives.Invoke(CoroutineHandler.Instance, secondVfxDelay, () =>
                {
                    SpawnSecondVFXOnPlayerPosition(6f);
                });
            }
            else
            {
                SpawnSecondVFXOnPlayerPosition(6f);
            }

            if (IsVFXEnabled())
            {
                PlaySFX();
            }

            if (enableVFXDelay)
            {
                // With chooseDice, hand positions are refreshed now, before the vfxDelay wait.
                if(chooseDice)
                {
                    PlayerDiceManager.Instance.UpdateDiceInHandPosition();
                }
                InvokeAlternatives.Invoke(CoroutineHandler.Instance, vfxDelay, () =>
                {
                    // The loop reads diceList before EndOfActionAndReset in the same callback, so
                    // ResetVariables cannot run first. Unlike the per-die path, this loop
                    // refreshes every die in diceList, whether it was converted or not.
                    if (chooseDice)
                    {
                        for (int i = 0; i < diceList.Count; i++)
                        {
                            SpawnVFXAndUpdateDiceInstance(diceList[i]);
                        }
                        EndOfActionAndReset(goBackToDiceTray);
                    }
                    else
                    {
                        EndOfActionAndReset(goBackToDiceTray);
                    }
                });
            }
            else
            {
                EndOfActionAndReset(goBackToDiceTray);
            }
        }

        /// <summary>
        /// The inherited flag picks which action type counts as a match: CorruptAction when set,
        /// PurifyAction otherwise.
        /// </summary>
        private bool IsCorruptPurifyAction(BattleAction battleAction)
        {
            if(interactWithCorruptAction)
            {
                return battleAction is CorruptAction;
            } else
            {
                return battleAction is PurifyAction;
            }
        }

        /// <summary>
        /// With chooseDice, the return animation carries no callback, leaving the refresh to the
        /// delayed loop in DefaultCast when enableVFXDelay is set. Otherwise the refresh runs when
        /// the die finishes returning to the tray, or immediately when the die stays in hand.
        /// </summary>
        private void SpawnVFXAndUpdateDiceInstance(bool goBackToDiceTray, int i, DiceInstance diceInstance)
        {
            if (goBackToDiceTray)
            {
                if (chooseDice)
                {
                    SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, null, true);
                }
                else
                {
                    SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, () =>
                    {
                        SpawnVFXAndUpdateDiceInstance(diceInstance);
                    });
                }
            }
            else
            {
                SpawnVFXAndUpdateDiceInstance(diceInstance);
            }
        }

        /// <summary>
        /// Unlocks and recomputes modifiers so the new base value of 1 is shown, then redraws the
        /// face; a VFX follows the die when VFX are enabled.
        /// </summary>
        private void SpawnVFXAndUpdateDiceInstance(DiceInstance diceInstance)
        {
            if (IsVFXEnabled())
            {
                GetVFX(4f).GetComponent<ParticleFollower>().Initialize(diceInstance);
            }
            diceInstance.ActionFace.UnlockActionModifiers();
            diceInstance.UpdateActionValueModifier();
            diceInstance.ActionFace.UpdateActionValueModifier();
            diceInstance.UpdateDiceFace(true);
        }

        private void EndOfActionAndReset(bool goBackToDiceTray)
        {
            EndAction(goBackToDiceTray);
            ResetVariables();
        }
    }
}
