/*
 * Applies an action value modifier to every rune shown in the panel and refreshes their faces,
 * then, three frames later, recomputes which faces are shown as usable. It reads the used and
 * active lists of PlayerCurrentRunes but, unlike RunesPanel.UpdateRunes, never writes them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    public class RunesPanelCellarius
    {
        public void ToggleActionValueModifier(ActionValueModifier actionValueModifier, List<RuneInstance> runeInstances, MonoBehaviour mono, Rune[] runes, PlayerCurrentRunes playerCurrentRunes, float playerCurrentCorruption)
        {
            for (int i = 0; i < runeInstances.Count; i++)
            {
                if (runeInstances[i] == null)
                    continue;
    
                Rune rune = runeInstances[i].Rune;
                // Each rune gets its own new one-element list holding the same modifier.
                List<ActionValueModifier> actionValueModifiers = new List<ActionValueModifier>();
                actionValueModifiers.Add(actionValueModifier);
                rune.ToggleActionValueModifier(actionValueModifiers);
                runeInstances[i].UpdateActionFace();
            }

            // The usable-face refresh waits three frames after the modifiers are applied, using
            // the corruption value captured when this was called.
            InvokeAlternatives.InvokeAfterMultipleFrames(mono, 3, () => UpdateRunesEmpower(runes, playerCurrentRunes, runeInstances, playerCurrentCorruption));
        }

        private void UpdateRunesEmpower(Rune[] runes, PlayerCurrentRunes playerCurrentRunes, List<RuneInstance> runeInstances, float playerCurrentCorruption)
        {
            if(runes[0].BattleAction != null)
            {
                if (!playerCurrentRunes.usedRuneIndexes.Contains(0))
                {
                    runeInstances[0].ToggleActionFace(true);
                }
                else
                {
                    runeInstances[0].ToggleActionFace(false);
                }
            }
    
            // Same order as RunesPanel.UpdateRunes: an active rune shows its face, an unused rune
            // with an action within the corruption value shows it, and any other rune hides it.
            for (int i = 1; i < runes.Length; i++)
            {
                if (runeInstances[i] == null)
                    continue;
    
                if (playerCurrentRunes.activeRuneIndexes.Contains(i))
                {
                    runeInstances[i].ToggleActionFace(true);
                }
                else if (i <= playerCurrentCorruption && runes[i].BattleAction && !playerCurrentRunes.usedRuneIndexes.Contains(runeInstances[i].Rune.index))
                {
                    runeInstances[i].ToggleActionFace(true);
                }
                else if (!playerCurrentRunes.activeRuneIndexes.Contains(i))
                {
                    runeInstances[i].ToggleActionFace(false);
                }
            }
        }
    }
}
