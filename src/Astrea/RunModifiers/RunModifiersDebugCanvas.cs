/*
 * Builds the debug panel for run modifiers. On Start it empties the handler's active list, then
 * creates one toggle row for each modifier in the handler's full list. The clear button empties
 * the list again and switches every row off without firing its callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Run modifiers debug canvas.
    /// </summary>
    public class RunModifiersDebugCanvas : MonoBehaviour
    {
        [SerializeField] private RunModifiersHandler runModifiersHandler = null;

        [SerializeField] private GameObject runModifierDebugTogglePrefab = null;
        [SerializeField] private Transform runModifierDebugToggleHolder = null;

        private List<RunModifierDebugToggle> runModifierDebugToggles = new List<RunModifierDebugToggle>();

        private void Start()
        {
            // The handler is a shared asset whose active list can still hold earlier entries, so
            // it is emptied before any row exists.
            runModifiersHandler.ActiveRunModifiers.Clear();

            for (int i = 0; i < runModifiersHandler.AllRunModifiersList.Count; i++)
            {
                // The prefab must carry a RunModifierDebugToggle component; otherwise GetComponent
                // returns null and Initialize throws.
                RunModifierDebugToggle debugToggle = Instantiate(runModifierDebugTogglePrefab, runModifierDebugToggleHolder).GetComponent<RunModifierDebugToggle>();
                debugToggle.Initialize(runModifiersHandler.AllRunModifiersList[i]);
                runModifierDebugToggles.Add(debugToggle);
            }
        }

        public void CloseButtonPressed()
        {
            gameObject.SetActive(false);
        }

        public void ClearButtonPressed()
        {
            // The list is emptied here because the rows are reset without notification and would
            // not remove anything themselves.
            runModifiersHandler.ActiveRunModifiers.Clear();

            for (int i = 0; i < runModifierDebugToggles.Count; i++)
            {
                runModifierDebugToggles[i].ClearAllRunModifiers();
            }
        }
    }
}
