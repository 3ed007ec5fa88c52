/*
 * A debug UI row bound to one run modifier. Initialize stores the modifier and labels the row, and
 * the toggle callback adds the modifier to the handler's active list or removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Run modifier debug toggle.
    /// </summary>
    public class RunModifierDebugToggle : MonoBehaviour
    {
        [SerializeField] private RunModifiersHandler runModifiersHandler = null;

        [SerializeField] private TextMeshProUGUI label = null;
        [SerializeField] private Toggle toggle = null;

        private RunModifier runModifier = null;

        public void Initialize(RunModifier runModifier)
        {
            this.runModifier = runModifier;
            // Removes every "RunModifier" from the asset name, so "DoubleStarShardsRunModifier"
            // shows as "DoubleStarShards".
            label.SetText(runModifier.name.Replace("RunModifier", ""));
        }

        public void OnValueChanged(bool value)
        {
            if (value)
            {
                runModifiersHandler.ActiveRunModifiers.Add(runModifier);
            }
            else
            {
                runModifiersHandler.ActiveRunModifiers.Remove(runModifier);
            }
        }

        public void ClearAllRunModifiers()
        {
            // Resets only the visual state and raises no OnValueChanged, so the active list is not
            // touched here and the caller must clear it.
            toggle.SetIsOnWithoutNotify(false);
        }
    }
}
