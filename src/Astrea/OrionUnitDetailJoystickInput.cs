using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Orion's unit detail: the star abilities of the astrarium, in their order around it.
    /// </summary>
    public class OrionUnitDetailJoystickInput : UnitDetailJoystickInput
    {
        public void InitializeZoomableInstance(StarAbilityInstance[] starAbilityInstances)
        {
            zoomableInstances.Clear();
            zoomableInstances.AddRange(starAbilityInstances);
        }
    }
}
