/*
 * Turns corrupt actions on dice into their purify counterparts. With no dice picked, Cast gathers
 * every hand die that passes CheckInteraction. When convertEverything is set, it also gathers the
 * basic and boosted dice of active corrupted animals and companions, and converts them all in
 * place. With picked dice, it converts those and sends them back to the tray. DefaultCast looks up
 * each new action by name in battleActionsList and counts each converted slot. It can delay the
 * visual updates, and at the end it activates the twilight sigil and the convert omens before
 * clearing diceList. Subclasses can replace the per-face step.
 */
namespace Astrea.BattleActions
{
    using GalreNia;
    using NaughtyAttributes;
    using Astrea.GameElements;
    using Astrea.EnvironmentElements;
    using UnityEngine;

    [CreateAssetMenu(fileName = "ConvertAction", menuName = "Data/Battle/Battle Actions/Moonie/Convert Action")]
    public class ConvertAction : ChooseCorruptPurifyDieAction
    {
        [Header("Action Specifics")]
        [SerializeField] private BattleActionsList battleActionsList;
        [SerializeField] private MoonieOmensHandler moonieOmensHandler;
        [SerializeField] private TwilightSigilEffect twilightSigilEffect;

        [SerializeField] private bool convertEverything;
        [SerializeField] private bool manipulate;

        [SerializeField] private bool enableConvertDelay;
        [SerializeField, ShowIf("enableConvertDelay")] private float convertDelay;

        public override void Cast(GameObject source)
        {
            var pdm = ReferenceSingleton<PlayerDiceManager>.Instance;

            // An empty diceList means no selection was made, so targets are gathered here and the
            // dice stay where they are (DefaultCast(false)).
            if (diceList.Count == 0)
            {
                for (int i = 0; i < pdm.GetDiceInHandAmount(); i++)
                {
                    DiceInstance diceInstance = pdm.GetDiceInstanceFromHand(i);

                    if (CheckInteraction(diceInstance))
                    {
                        diceList.Add(diceInstance);
                    }
                }

                // convertEverything widens the no-selection cast from the hand to the dice owned
                // by corrupted animals and companions on the field.
                if (convertEverything)
                {
                    for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
                    {
                        CorruptedAnimalActivation cAnimalAbility = currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalActivation>();

                        // An animal whose basic die has not spawned is skipped, together with its
                        // boost die.
                        if (cAnimalAbility.BasicDiceSpawned)
                        {
                            DiceInstance diceInstance = cAnimalAbility.BasicDiceInstance;

                            if (CheckInteraction(diceInstance))
                            {
                                diceList.Add(diceInstance);
                            }

                            if (cAnimalAbility.IsBoosted)
                            {
                                DiceInstance boostDiceInstance = cAnimalAbility.BoostDiceInstance;

                                if (CheckInteraction(boostDiceInstance))
                                {
                                    diceList.Add(boostDiceInstance);
                                }
                            }
                        }
                    }

                    for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                    {
                        // For each companion, the basic die is considered and, if the companion is
                        // boosted, the boost die too; each must pass CheckInteraction.
                        CompanionAbility cAnimalAbility = currentCompanions.ActiveCompanions[i].GetComponent<CompanionAbility>();
                        DiceInstance diceInstance = cAnimalAbility.BasicDiceInstance;

                        if (CheckInteraction(diceInstance))
                        {
                            diceList.Add(diceInstance);
                        }

                        if (cAnimalAbility.IsBoosted)
                        {
                            DiceInstance boostDiceInstance = cAnimalAbility.BoostDiceInstance;

                            if (CheckInteraction(boostDiceInstance))
                            {
                                diceList.Add(boostDiceInstance);
                            }
                        }
                    }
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
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            // Counts converted action slots, not dice. A die with both actions corrupt adds 2, and
            // this total is what the twilight sigil receives.
            int diceConvertedAmount = 0;

            for (int i = 0; i < this.diceList.Count; i++)
            {
                DiceInstance diceInstance = this.diceList[i];
                bool canConvertDie = false;
                bool firstAction = false;
                bool secondAction = false;

                // 'is' matches subclasses of CorruptAction too.
                if (diceInstance.ActionFace.BattleAction is CorruptAction)
                {
                    canConvertDie = true;
                    diceConvertedAmount++;
                    firstAction = true;
                }
                
                // Checked independently of the first action, so either slot or both slots can
                // convert.
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is CorruptAction)
                {
                    diceConvertedAmount++;
                    canConvertDie = true;
                    secondAction = true;
                }

                if (canConvertDie)
                {
                    ConvertFirstSecondAction(diceInstance, firstAction, secondAction);

                    // PlayerDiceManager's converted count goes up by one per die, unlike
                    // diceConvertedAmount, which counts slots.
                    ReferenceSingleton<PlayerDiceManager>.Instance.AddConvertedDiceAmount(1);

                    diceInstance.UpdateActionValueModifier();

                    // Copies i so the delayed lambda sees this iteration's index and not the loop
                    // variable's final value.
                    var index = i;

                    // With the delay on, each die's face refresh and the end-of-action step use
                    // the same convertDelay. The action swap above has already happened by then;
                    // only the visuals and the omen step wait.
                    if (enableConvertDelay)
                    {
                        GalreNia.InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, convertDelay, () =>
                        {
                            SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, index, diceInstance);
                        });
                    }
                    else
                    {
                        SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, index, diceInstance);
                    }
                }
            }

            // Sound and the player-position effect play once per cast and right away, even when
            // the per-die updates are delayed.
            PlaySFX();

            SpawnSecondVFXOnPlayerPosition(6);

            if (enableConvertDelay)
            {
                GalreNia.InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, convertDelay, () => 
                {
                    EndOfActionActivateEffectsOmensAndReset(goBackToDiceTray, diceConvertedAmount);
                });
            }
            else
            {
                EndOfActionActivateEffectsOmensAndReset(goBackToDiceTray, diceConvertedAmount);
            }            
        }

        private void SpawnVFXAndUpdateDiceInstance(bool goBackToDiceTray, int i, DiceInstance diceInstance)
        {
            if (goBackToDiceTray)
            {
                // When dice go back to the tray, the face refresh waits until that die's return
                // animation finishes. Only index 0 also tries to enter choose-action.
                SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, () =>
                {
                    SpawnVFXAndUpdateDiceInstance(diceInstance);
                });
            }
            else
            {
                SpawnVFXAndUpdateDiceInstance(diceInstance);
            }
        }

        private void SpawnVFXAndUpdateDiceInstance(DiceInstance diceInstance)
        {
            if (IsVFXEnabled())
            {
                var vfx = GetVFX(4);
                // The effect's first child is visible only on manipulate casts.
                var child = vfx.transform.GetFirstChild().gameObject;
                child.SetActive(manipulate);
                vfx.GetComponent<ParticleFollower>().Initialize(diceInstance);
            }

            // The face's modifiers are recomputed before the die redraws it.
            diceInstance.ActionFace.UpdateActionValueModifier();
            diceInstance.UpdateDiceFace(true);
        }

        protected virtual void ConvertFirstSecondAction(DiceInstance diceInstance, bool firstAction, bool secondAction)
        {
            if (firstAction)
            {
                // For each converting slot, the modifier lock is released and the value step runs
                // before the battle action is replaced by its looked-up counterpart.
                diceInstance.ActionFace.SetActionModifierLock(false);
                diceInstance.ActionFace.TurnActionValueIntoModifiedActionValueAndReset();
                diceInstance.ActionFace.BattleAction = GetConvertedBattleAction(diceInstance.ActionFace.BattleAction);
            }

            if (secondAction)
            {
                diceInstance.ActionFace.SetSecondActionModifierLock(false);
                diceInstance.ActionFace.TurnSecondActionValueIntoModifiedActionValueAndReset();
                diceInstance.ActionFace.SecondBattleAction = GetConvertedBattleAction(diceInstance.ActionFace.SecondBattleAction);
            }
        }

        public BattleAction GetConvertedBattleAction(BattleAction battleAction)
        {
            string battleActionName;

            // Names are mapped by string replacement, for example CorruptionSourceCorruptX becomes
            // CorruptX, then PurifyX, then CorruptionSourcePurifyX. The prefix is stripped first
            // because replacing Corrupt inside CorruptionSource would produce PurifyionSource.
            if (battleAction.name.Contains("CorruptionSource"))
            {
                battleActionName = battleAction.name.Replace("CorruptionSource", "");
                battleActionName = battleActionName.Replace("Corrupt", "Purify");
                battleActionName = "CorruptionSource" + battleActionName;

                Debug.Log(battleActionName);
            }
            else if (battleAction.name.Contains("Corrupted"))
            {
                // Corrupted is tested before plain Corrupt, so CorruptedX becomes PurifiedX, not
                // PurifyedX.
                battleActionName = battleAction.name.Replace("Corrupted", "Purified");
            }
            else
            {
                battleActionName = battleAction.name.Replace("Corrupt", "Purify");
            }

            // The result depends on battleActionsList holding an asset with the derived name. What
            // happens when no name matches is up to GetBattleAction.
            return battleActionsList.GetBattleAction(battleActionName);
        }

        /// <summary>
        /// Inverse of GetConvertedBattleAction. For example, PurifiedX gives CorruptedX, and
        /// CorruptionSourcePurifyX gives CorruptionSourceCorruptX.
        /// </summary>
        public BattleAction GetConvertedBattleActionReverse(BattleAction battleAction)
        {
            string battleActionName;

            if (battleAction.name.Contains("CorruptionSource"))
            {
                battleActionName = battleAction.name.Replace("CorruptionSource", "");
                battleActionName = battleActionName.Replace("Purify", "Corrupt");
                battleActionName = "CorruptionSource" + battleActionName;

                Debug.Log(battleActionName);
            }
            else if (battleAction.name.Contains("Purified"))
            {
                battleActionName = battleAction.name.Replace("Purified", "Corrupted");
            }
            else
            {
                battleActionName = battleAction.name.Replace("Purify", "Corrupt");
            }

            return battleActionsList.GetBattleAction(battleActionName);
        }

        private void EndOfActionActivateEffectsOmensAndReset(bool goBackToDiceTray, int diceConvertedAmount)
        {
            // EndAction runs first, then the sigil gets the slot count and the omens get the
            // converted list. ResetVariables comes last because diceList is passed by reference,
            // and clearing it earlier would hand the omens an empty list.
            EndAction(goBackToDiceTray);
            this.twilightSigilEffect.Activate(diceConvertedAmount);
            this.moonieOmensHandler.ActivateConvertOmens(this.diceList);
            this.ResetVariables();
        }

        public void ConvertKickOmen()
        {
            // Entry point for omens: converts whatever diceList already holds, with no gathering
            // and no return to the tray.
            DefaultCast(false);
        }
    }
}
