/*
 * A battle effect asset that, when initialized, puts a configured rune into the first empty slot
 * of the runes panel and keeps a copy of the rune it replaced. OptionalActivateEffect restores
 * that copy. ActivateEffect gives the player one corrupted bubble only when the player's current
 * corruption is exactly 6. The description joins the battle-start rune text, the localized base
 * text and the six-corruption text.
 */
using System;
using System.Text;
using Astrea.BattleActions;
using Febucci.UI.Core;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Serialization;
using NaughtyAttributes;
using Rune = Astrea.BattleActions.Rune;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DeepnessPresenceEffect", menuName = "Data/Battle/Effects/Enemy/DeepnessPresence Effect")]
    public class DeepnessPresenceEffect : Effect
    {
        /// <summary>
        /// Localization keys looked up through localizationManager when building the description.
        /// </summary>
        private const string deepnessPresence_DCorruptionMeterID = "DeepnessPresence_DCorruptionMeter";
        private const string receiveVirtueEnemyEffectID = "ReceiveVirtueEnemyEffect";
        private const string leftmostID = "Leftmost";
        private const string rightmostID = "Rightmost";

        [Header("Action Specifics")]
        [SerializeField] private VortexBubbleEffect corruptedBubbleEffect;
        
        [Header("Rune Modifier")]
        [SerializeField] private GalreNia.Variables.GameObjectReference runesPanelGameObjectReference;
        [SerializeField] private BattleAction runeBattleAction;
        [SerializeField] private int runeActionValue;
        
        [Header("Description")]
        [SerializeField] private BattleAction onSixCorruptionAction;
        /// <summary>
        /// Only chooses whether the description uses the rightmost or the leftmost side word.
        /// </summary>
        [SerializeField] private bool rightMost;

        /// <summary>
        /// Set only when Initialize finds an empty slot: a snapshot of the replaced rune and the
        /// live slot that OptionalActivateEffect restores.
        /// </summary>
        [NonSerialized]
        private Rune oldRune;
        [NonSerialized]
        private Rune runeToChange;
        
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            RunesPanelInitializer runesPanelInitializer = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>();
            int index = GetRuneRightmostEmptyIndex(runesPanelInitializer.Runes);
            // When every slot has an action, nothing is replaced and this call leaves the saved
            // runes untouched.
            if (index == -1)
            {
                return;
            }

            this.runeToChange = runesPanelInitializer.Runes[index];
            // The snapshot is taken before AddNewRune overwrites the slot at index.
            oldRune = new Rune(runeToChange.FaceName, runeToChange.ActionValue, runeToChange.BattleAction, runeToChange.index, null);
            runesPanelInitializer.AddNewRune(runeBattleAction, runeActionValue, index);
        }
        
        private int GetRuneRightmostEmptyIndex(Rune[] runes)
        {
            // Scans from index 0 and returns the first slot whose BattleAction is null.
            for (int i = 0; i < runes.Length; i++)
            {
                if (runes[i].BattleAction == null)
                {
                    return i;
                }
            }
            return -1;
        }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string fixedBaseFormatted = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(), amount, effectOwner);
            string atTheStartOfTheBattle = localizationManager.GetLocalizedAtTheStartOfTheBattle();
            string receiveVirtueEnemyEffect = Smart.Format(localizationManager.GetLocalizedString(receiveVirtueEnemyEffectID), runeBattleAction.GetActionName(), runeActionValue, 
                localizationManager.GetLocalizedString(rightMost ? rightmostID : leftmostID));

            string whenYouReceiveSix = Smart.Format(localizationManager.GetLocalizedString(deepnessPresence_DCorruptionMeterID),
                onSixCorruptionAction.GetActionDescription(1).LowercaseFirst());

            return atTheStartOfTheBattle + receiveVirtueEnemyEffect + "\n" + GetLocalizedDescription() + "\n" + whenYouReceiveSix;
        }

        public override int ActivateEffect(int effectAmount, UnityEngine.GameObject effectOwner)
        {
            float fixedCorruption = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerCorruptionStats>().CurrentCorruption;
            float needEstoMoreCorruption = 6;
            // Compares the player's float corruption to exactly 6, so 5 or 7 does nothing.
            if (fixedCorruption == needEstoMoreCorruption)
            {
                // Adds one stack of the bubble effect to the player and flags this effect on its
                // owner.
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().AddEffect(corruptedBubbleEffect, 1, true, true);
                effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
            }

            return effectAmount;
        }
        
        public override int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
        {
            if (this.runeToChange != null)
            {
                RunesPanelInitializer runesPanelInitializer = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>();
                // Copies the live slot's index into the snapshot before handing it to
                // GoBackToOldRune.
                this.oldRune.index = this.runeToChange.index;
                runesPanelInitializer.GoBackToOldRune(this.oldRune);
            }
            return effectAmount;
        }
    }
}
