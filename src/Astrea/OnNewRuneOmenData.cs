/*
 * Omen that edits the player's rune panel while it is held, in one of three modes. The modes are:
 * adding a rune in an empty slot (optionally clearing a matching rune first), replacing one
 * matching rune, or replacing every non-empty rune. Initialize snapshots each slot it changes into
 * oldRune, oldRuneLoseRune or oldRunes, and OmenRemoved gives those snapshots back to the panel.
 * The index helpers scan from one end depending on mostRight. The description comes from localized
 * templates whose placeholders are removed and renumbered when a value is absent.
 */
using Astrea.BattleActions;
using GalreNia.Variables;
using NaughtyAttributes;
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "OnNewRuneOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnNewRune Omen Data")]
    public class OnNewRuneOmenData : OmenData
    {
        /// <summary>
        /// Keys of localized templates; the placeholder numbering handled in
        /// OmenConvertedDescription follows the arguments passed for each key.
        /// </summary>
        private const string replaceSpecificVirtueID = "ReplaceSpecificVirtue";
        private const string replaceAllVirtuesID = "ReplaceAllVirtues";
        private const string receiveVirtueID = "ReceiveVirtue";
        private const string loseSpecificVirtueID = "LoseSpecificVirtue";
        private const string leftmostID = "Leftmost";
        private const string rightmostID = "Rightmost";


        [Header("On New Rune Omen")]
        [SerializeField] private GameObjectReference runesPanelGameObjectReference;

        [SerializeField] private NewRuneType newRuneType;

        /// <summary>
        /// False makes the index helpers scan from the last slot down to the first, true from the
        /// first slot up; the description names these Leftmost and Rightmost.
        /// </summary>
        [SerializeField, HideIf("replaceAllRunes")] private bool mostRight;

        /// <summary>
        /// Used only in AddRune mode: clears one matching rune before the new rune is added.
        /// </summary>
        [SerializeField, ShowIf(nameof(AddRune))] private bool loseRune;

        /// <summary>
        /// Rune to match in ReplaceSpecificRune mode, or to clear in AddRune mode with loseRune;
        /// compared by reference with each slot's BattleAction.
        /// </summary>
        [SerializeField, ShowIf(nameof(replaceSpecificRuneOrAddRuneAndLoseRune))] private BattleAction specificRuneBattleAction;

        /// <summary>
        /// When enabled, a slot must also hold exactly specificRuneActionValue to match.
        /// </summary>
        [SerializeField, ShowIf(nameof(replaceSpecificRuneOrAddRuneAndLoseRune))] private bool enableSpecificRuneActionValue;

        [SerializeField, ShowIf(nameof(enableSpecificRuneActionValue))] private int specificRuneActionValue;


        /// <summary>
        /// Snapshots of slots changed by Initialize; NonSerialized so Unity does not store them
        /// with the asset.
        /// </summary>
        [NonSerialized]private Rune oldRune;

        /// <summary>
        /// One snapshot per panel slot, filled only in ReplaceAllRunes mode.
        /// </summary>
        [NonSerialized]private Rune[] oldRunes;

        /// <summary>
        /// Snapshot of the rune cleared by loseRune, restored separately at the end of OmenRemoved.
        /// </summary>
        [NonSerialized]private Rune oldRuneLoseRune;

        public bool AddRune => newRuneType == NewRuneType.AddRune;
        public bool LoseRune => loseRune;

        /// <summary>
        /// Drives ShowIf for the fields that describe which rune to match.
        /// </summary>
        private bool replaceSpecificRuneOrAddRuneAndLoseRune => newRuneType == NewRuneType.ReplaceSpecificRune
            || (AddRune && loseRune);
        public bool ReplaceAllRunes => newRuneType == NewRuneType.ReplaceAllRunes;

        public override void Initialize(OmenInstance omenInstance)
        {
            RunesPanelInitializer runesPanelInitializer =
                runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>();

            if (newRuneType == NewRuneType.AddRune)
            {
                int emptyIndex;

                if (loseRune)
                {
                    // If no rune matches, the index is -1 and nothing is cleared.
                    int specificIndex = GetSpecificRuneIndex();
                    // Reset on every Initialize, so with no match OmenRemoved finds nothing to
                    // restore.
                    oldRuneLoseRune = null;

                    if (specificIndex >= 0)
                    {
                        Rune specificRune = runesPanelInitializer.Runes[specificIndex];

                        oldRuneLoseRune = new Rune(specificRune.FaceName, specificRune.ActionValue, specificRune.BattleAction,
                            specificRune.index);

                        // Clears the slot by writing a null action with value 0. This runs before
                        // GetEmptyIndex, so the freed slot can be picked for the new rune if it is
                        // the first empty slot in scan order.
                        runesPanelInitializer.ReplaceRuneWithNewRune(null,0, specificIndex);
                    }

                }
                // With no empty slot the index is -1, oldRune stays null and nothing is added.
                emptyIndex = GetEmptyIndex();
                oldRune = null;

                if (emptyIndex >= 0)
                {
                    // Snapshots the still-empty slot first, so removal can empty it again.
                    SetOldRune(runesPanelInitializer.Runes[emptyIndex]);

                    runesPanelInitializer.AddNewRune(BattleAction, ActionValue, emptyIndex);
                }



            }
            else if(newRuneType == NewRuneType.ReplaceSpecificRune)
            {
                // Only the first match in scan order is replaced; other matching runes stay.
                int specificIndex = GetSpecificRuneIndex();
                oldRune = null;

                if (specificIndex >= 0)
                {
                    // The new action goes in as ReplacedBattleAction, so OmenRemoved can find
                    // where the new rune now sits.
                    SetOldRune(runesPanelInitializer.Runes[specificIndex], BattleAction);

                    runesPanelInitializer.ReplaceRuneWithNewRune(BattleAction,ActionValue, specificIndex);
                }
            }
            else if (newRuneType == NewRuneType.ReplaceAllRunes)
            {
                // Every slot is snapshotted, empty ones included, but only non-empty slots are
                // replaced. For example, slots [A, empty, B] become [new, empty, new], and all
                // three snapshots are restored on removal.
                oldRunes = new Rune[runesPanelInitializer.Runes.Length];

                for (int i = 0; i < oldRunes.Length; i++)
                {
                    Rune rune = runesPanelInitializer.Runes[i];
                    oldRunes[i] = new Rune(rune.FaceName, rune.ActionValue, rune.BattleAction, rune.index);

                    if (rune.BattleAction != null)
                    {
                        runesPanelInitializer.ReplaceRuneWithNewRune(BattleAction, ActionValue, i);
                    }

                }
            }

            // Feedback is played five frames later through the coroutine handler, not during this
            // setup.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance,
                5, () => omenInstance.EnqueueOmenFeedbackAndPlay());
        }

        private void SetOldRune(Rune rune,BattleAction ReplacedBattleAction = null)
        {
            oldRune = new Rune(rune.FaceName, rune.ActionValue, rune.BattleAction, rune.index,ReplacedBattleAction);
        }

        public override void OmenRemoved()
        {
            RunesPanelInitializer runesPanelInitializer =
                runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>();

            // Each snapshot carries the index it was taken from, and all of them are handed back
            // in slot order.
            if (ReplaceAllRunes)
            {
                for (int i = 0; i < oldRunes.Length; i++)
                {
                    runesPanelInitializer.GoBackToOldRune(oldRunes[i]);
                }
            }
            else if (oldRune != null)
            {

                // Only a replaced rune has ReplacedBattleAction. Its slot is found again by
                // looking for the new action. The loop does not stop early, so with several
                // matches the last one wins; with none the original index is kept.
                if (oldRune.ReplacedBattleAction)
                {
                    Rune[] runes = runesPanelInitializer.Runes;

                    for (int i = 0; i <  runes.Length; i++)
                    {
                        if (runes[i].BattleAction == oldRune.ReplacedBattleAction)
                        {
                            oldRune.index = i;
                        }
                    }
                }

                runesPanelInitializer.GoBackToOldRune(oldRune);

            }


            // The rune cleared by loseRune is restored after the added rune's slot has been
            // handled.
            if(AddRune && loseRune && oldRuneLoseRune != null)
            {
                runesPanelInitializer.GoBackToOldRune(oldRuneLoseRune);
            }
        }

        /// <summary>
        /// Returns the first slot with no BattleAction in scan order, or -1 when every slot is
        /// filled. With slots [A, empty, empty], mostRight false returns 2 and true returns 1.
        /// </summary>
        public int GetEmptyIndex()
        {
            Rune[] runes = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>().Runes;

            if (!mostRight)
            {
                for (int i = runes.Length - 1; i >= 0; i--)
                {
                    if (runes[i].BattleAction == null)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < runes.Length; i++)
                {
                    if (runes[i].BattleAction == null)
                    {
                        return i;
                    }
                }
            }


            return -1;
        }

        /// <summary>
        /// Uses the same scan order as GetEmptyIndex. A slot whose action matches but whose value
        /// differs is skipped and the scan continues; -1 means no match.
        /// </summary>
        public int GetSpecificRuneIndex()
        {
            Rune[] runes = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>().Runes;
            if (!mostRight)
            {
                for (int i = runes.Length - 1; i >= 0; i--)
                {
                    if (runes[i].BattleAction == specificRuneBattleAction)
                    {
                        if (enableSpecificRuneActionValue)
                        {
                            if (runes[i].ActionValue == specificRuneActionValue)
                            {
                                return i;
                            }
                        }
                        else
                        {
                            return i;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < runes.Length; i++)
                {
                    if (runes[i].BattleAction == specificRuneBattleAction)
                    {
                        if (enableSpecificRuneActionValue)
                        {
                            if (runes[i].ActionValue == specificRuneActionValue)
                            {
                                return i;
                            }
                        }
                        else
                        {
                            return i;
                        }
                    }
                }
            }

            
            return -1;
        }

        public override string OmenConvertedDescription()
        {

           if(newRuneType == NewRuneType.AddRune)
            {
                string description = GetLocalizedString(receiveVirtueID);

                string mostLeftOrRight = GetLocalizedString(mostRight ? rightmostID : leftmostID);

                string result = "";

                // NO_VALUE means the new rune shows no number. {1} and the space after it are
                // removed, and {2} is renumbered to {1} to line up with the two arguments. For
                // example, "Receive {0} {1} at {2}" becomes "Receive {0} at {1}".
                if (ActionValue == EffectsValues.NO_VALUE)
                {

                    description = description.Replace("{1} ", "").Replace("{1}", "");

                    description = description.Replace("{2}", "{1}");

                    result = Smart.Format(description, BattleAction.GetActionName(), mostLeftOrRight);
                }
                else
                {
                    result = Smart.Format(description, BattleAction.GetActionName(), ActionValue, mostLeftOrRight);
                }

                // The lose line is appended on its own line after the receive text.
                if (loseRune)
                {
                    string loseSpecificVirtueString = GetLocalizedString(loseSpecificVirtueID);

                    string replaceSpecificVirtue = "";

                    // Without a required value, {0} is dropped and {1} becomes {0}, so the action
                    // name is the only argument.
                    if (!enableSpecificRuneActionValue)
                    {
                        loseSpecificVirtueString = loseSpecificVirtueString.Replace("{0} ", "").Replace("{0}", "");

                        loseSpecificVirtueString = loseSpecificVirtueString.Replace("{1}", "{0}");

                        replaceSpecificVirtue = Smart.Format(loseSpecificVirtueString, specificRuneBattleAction.GetActionName());
                    }
                    else
                    {
                        replaceSpecificVirtue = Smart.Format(loseSpecificVirtueString, specificRuneBattleAction.GetActionName(), specificRuneActionValue);
                    }

                    result = result + "\n" + replaceSpecificVirtue;
                }

                return result;
            }
            else if (newRuneType == NewRuneType.ReplaceSpecificRune)
            {
                string replaceSpecificVirtueString = GetLocalizedString(replaceSpecificVirtueID);

                // The full template takes matched action {0}, its value {1}, new action {2} and
                // new value {3}, as the four-argument call shows. Unused slots are removed and
                // later ones are renumbered down.
                if (ActionValue ==  EffectsValues.NO_VALUE)
                {
                    replaceSpecificVirtueString = replaceSpecificVirtueString.Replace("{3} ", "").Replace("{3}", "");

                    if (!enableSpecificRuneActionValue)
                    {
                        replaceSpecificVirtueString = replaceSpecificVirtueString.Replace("{1} ", "").Replace("{1}", "");


                        replaceSpecificVirtueString = replaceSpecificVirtueString.Replace("{2}", "{1}");

                        return Smart.Format(replaceSpecificVirtueString,
                            specificRuneBattleAction.GetActionName(), BattleAction.GetActionName());

                    }
                    else
                    {
                        return Smart.Format(replaceSpecificVirtueString,
                            specificRuneBattleAction.GetActionName(), specificRuneActionValue, BattleAction.GetActionName());
                    }
                }
                else
                {
                    if (!enableSpecificRuneActionValue)
                    {
                        replaceSpecificVirtueString = replaceSpecificVirtueString.Replace("{1} ", "").Replace("{1}", "");


                        // {2} is renumbered before {3}. In the other order, the value's
                        // placeholder would become {2} and then {1}, colliding with the new
                        // action's name.
                        replaceSpecificVirtueString = replaceSpecificVirtueString.Replace("{2}", "{1}");

                        replaceSpecificVirtueString = replaceSpecificVirtueString.Replace("{3}", "{2}");

                        return Smart.Format(replaceSpecificVirtueString,
                            specificRuneBattleAction.GetActionName(), BattleAction.GetActionName(), ActionValue);

                    }
                    else
                    {
                        return Smart.Format(replaceSpecificVirtueString,
                            specificRuneBattleAction.GetActionName(), specificRuneActionValue, BattleAction.GetActionName(), ActionValue);
                    }
                }

                
            }
            else if (newRuneType == NewRuneType.ReplaceAllRunes)
            {
                string replaceAllVirtues = GetLocalizedString(replaceAllVirtuesID);

                if (ActionValue == EffectsValues.NO_VALUE)
                {
                    // For Portuguese the space before {1} is removed instead of the one after it.
                    if (LanguagesIndexes.IsCurrentLanguagePortuguese())
                    {
                        replaceAllVirtues = replaceAllVirtues.Replace(" {1}", "");
                    }
                    else
                    {
                        replaceAllVirtues = replaceAllVirtues.Replace("{1} ", "").Replace("{1}", "");
                    }

                    return Smart.Format(replaceAllVirtues, BattleAction.GetActionName());
                }
                else
                {
                    return Smart.Format(replaceAllVirtues, BattleAction.GetActionName(), ActionValue);
                }
            }

            // Any NewRuneType value other than the three handled above gets an empty description.
            return "";
        }

        private string GetLocalizedString(string id)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);
        }

    }
}
