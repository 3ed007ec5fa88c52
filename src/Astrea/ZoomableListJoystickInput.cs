using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Driver for screens whose choices are a row of buttons: the axis moves along the row, select
    /// clicks the highlighted button and cancel is left to the screen.
    /// </summary>
    public abstract class ZoomableListJoystickInput : BaseJoystickInput
    {
        protected readonly List<ZoomableInstance> zoomableInstanceList = new List<ZoomableInstance>();
        [ShowNonSerializedField] protected int selectedIndex;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            if (selectedIndex < 0 || selectedIndex >= zoomableInstanceList.Count)
                return null;

            return zoomableInstanceList[selectedIndex];
        }

        /// <summary>
        /// Replaces the row with the active items given, highlights the one at startIndex and
        /// starts reading input.
        /// </summary>
        protected void InitializeList(IEnumerable<ZoomableInstance> zoomableInstances, int startIndex = 0)
        {
            CurrentZoomableInstanceOnMouseOverExit(false);

            zoomableInstanceList.Clear();
            foreach (ZoomableInstance zoomableInstance in zoomableInstances)
            {
                if (zoomableInstance && zoomableInstance.gameObject.activeInHierarchy)
                {
                    zoomableInstanceList.Add(zoomableInstance);
                }
            }

            selectedIndex = Mathf.Clamp(startIndex, 0, Mathf.Max(0, zoomableInstanceList.Count - 1));

            CurrentZoomableInstanceOnMouseOverExit(true);
            enabled = true;
        }

        protected static ZoomableInstance GetZoomableInstance(GameObject gameObject)
        {
            return gameObject ? gameObject.GetComponentInChildren<ZoomableInstance>() : null;
        }

        /// <summary>
        /// The zoomable items of the active Buttons below root, in hierarchy order.
        /// </summary>
        protected static List<ZoomableInstance> GetButtonZoomableInstances(Component root)
        {
            List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();
            foreach (UnityEngine.UI.Button button in root.GetComponentsInChildren<UnityEngine.UI.Button>())
            {
                ZoomableInstance zoomableInstance = button.GetComponentInParent<ZoomableInstance>();
                if (zoomableInstance && !zoomableInstances.Contains(zoomableInstance))
                {
                    zoomableInstances.Add(zoomableInstance);
                }
            }
            return zoomableInstances;
        }

        protected virtual void Update()
        {
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed())
                return;

            if (!inputManager.IsJoystickInteractionEnabled)
                return;

            if (inputManager.GetSelectButtonUp())
            {
                SelectButtonInput();
                return;
            }

            if (inputManager.GetCancelButtonUp())
            {
                CancelButtonInput();
                return;
            }

            int step = GetAxisStep();
            if (step != 0)
            {
                MoveSelection(step);
            }
        }

        protected void MoveSelection(int step)
        {
            if (zoomableInstanceList.Count == 0) return;

            int newIndex = Mathf.Clamp(selectedIndex + step, 0, zoomableInstanceList.Count - 1);
            if (newIndex == selectedIndex) return;

            CurrentZoomableInstanceOnMouseOverExit(false);
            selectedIndex = newIndex;
            CurrentZoomableInstanceOnMouseOverExit(true);
        }

        /// <summary>
        /// The driver is turned off before the click, so a screen that reinitializes it from the
        /// click handler keeps it on.
        /// </summary>
        protected virtual void SelectButtonInput()
        {
            ZoomableInstance currentZoomableInstance = GetCurrentZoomableInstance();
            if (!currentZoomableInstance) return;

            UnityEngine.UI.Button button = currentZoomableInstance.GetComponentInChildren<UnityEngine.UI.Button>();
            if (button == null || !button.interactable) return;

            Disable();
            button.onClick.Invoke();
        }

        protected virtual void CancelButtonInput() { }

        public virtual void Disable()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);
            enabled = false;
        }
    }
}
