/*
 * Initializing this modifier appends its blessing to the manager's start-of-run blessing list, so
 * several such modifiers each add their own; the description is built from the blessing's name.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "StartRunWithBlessingRunModifier", menuName = "Data/RunModifiers/StartRunWithBlessingRunModifier", order = 0)]

    /// <summary>
    /// Start run with blessing run modifier.
    /// </summary>
    public class StartRunWithBlessingRunModifier : RunModifier
    {
        [SerializeField] private OmenData omenData = null;

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.StartRunWithBlessingRunModifierBlessings.Add(omenData);
        }

        public override string GetLocalizedDescription()
        {
            // Unlike the base description, this text does not go through localization.
            return $"Start the run with {omenData.GetOmenName()}";
        }
    }
}
