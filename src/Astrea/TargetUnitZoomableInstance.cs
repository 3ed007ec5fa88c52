using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The inspectable part of a unit for gamepad navigation. A unit with details (its effects)
    /// lets the player move into them: EnableInput hands the input to the detail panel and
    /// DisableInput takes it back.
    /// </summary>
    public class TargetUnitZoomableInstance : ZoomableInstance
    {
        [Header("Unit Detail")]
        [SerializeField] private bool unitHasDetail;
        [SerializeField] private GameObject unitDetailInput;

        public bool UnitHasDetail => unitHasDetail;

        public void EnableInput()
        {
            if (unitDetailInput != null)
            {
                unitDetailInput.SetActive(true);
            }
        }

        public void DisableInput()
        {
            if (unitDetailInput != null)
            {
                unitDetailInput.SetActive(false);
            }
        }
    }
}
