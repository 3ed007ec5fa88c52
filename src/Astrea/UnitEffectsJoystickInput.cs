/*
 * Builds a gamepad reading list each time the component is enabled and moves a highlight through
 * it. OnEnable gathers the unit's active, visible effect instances, appends the items from the
 * detail input spawned by InitializeUnitDetailJoystickInput, and highlights the first. Update
 * steps along the list with the axis, and OnDisable removes the highlight. The list is rebuilt
 * only on enable, so effects added while enabled are not offered until the next Enable.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad reading of a unit's details: while enabled, the axis moves between the unit's
    /// active effect icons, followed by the extra items of its unit detail input (if the unit has
    /// one), and shows their descriptions.
    /// </summary>
    public class UnitEffectsJoystickInput : BaseJoystickInput
    {
        [Header("Components")]
        [SerializeField] private UnitEffects unitEffects;

        private UnitDetailJoystickInput unitDetailJoystickInput;
        private readonly List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();
        [ShowNonSerializedField] private int currentIndex;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            // Returns null for an empty list, since currentIndex is set to 0 against a count of 0.
            if (currentIndex < 0 || currentIndex >= zoomableInstances.Count)
                return null;

            return zoomableInstances[currentIndex];
        }

        /// <summary>
        /// Spawns the unit's detail input from its prefab under this unit; null leaves the unit
        /// with its effects only.
        /// </summary>
        public void InitializeUnitDetailJoystickInput(UnitDetailJoystickInput unitDetailJoystickInputPrefab)
        {
            // Destroys any earlier spawned detail input first, so a second call replaces it rather
            // than leaving two under the unit.
            if (unitDetailJoystickInput)
            {
                Destroy(unitDetailJoystickInput.gameObject);
                unitDetailJoystickInput = null;
            }

            if (unitDetailJoystickInputPrefab)
            {
                unitDetailJoystickInput = Instantiate(unitDetailJoystickInputPrefab, transform);
            }
        }

        public void Enable()
        {
            enabled = true;
        }

        public void Disable()
        {
            enabled = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            zoomableInstances.Clear();
            for (int i = 0; i < unitEffects.activeEffectsList.Count; i++)
            {
                EffectInstance effectInstance = unitEffects.activeEffectsList[i];
                if (effectInstance && effectInstance.gameObject.activeInHierarchy)
                {
                    zoomableInstances.Add(effectInstance);
                }
            }

            if (unitDetailJoystickInput)
            {
                zoomableInstances.AddRange(unitDetailJoystickInput.GetZoomableInstances());
            }

            // Every enable starts on the first item.
            currentIndex = 0;
            CurrentZoomableInstanceOnMouseOverExit(true);
        }

        protected override void OnDisable()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);

            base.OnDisable();
        }

        private void Update()
        {
            if (inputManager.IsPaused)
                return;

            int step = GetAxisStep();
            if (step == 0 || zoomableInstances.Count == 0)
                return;

            // Clamped, not wrapped: with 3 items at index 2, a step of +1 gives Clamp(3, 0, 2) =
            // 2, equal to currentIndex, so the method returns early.
            int newIndex = Mathf.Clamp(currentIndex + step, 0, zoomableInstances.Count - 1);
            if (newIndex == currentIndex)
                return;

            // The old item's highlight is removed before currentIndex moves, so the exit call
            // reaches the item being left.
            CurrentZoomableInstanceOnMouseOverExit(false);
            currentIndex = newIndex;
            CurrentZoomableInstanceOnMouseOverExit(true);
        }
    }
}
