using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Base of the gamepad and keyboard drivers of the screens. A driver stays idle (disabled)
    /// until its screen calls its Initialize, and while enabled it is the one that the options
    /// menu and resume hand the current highlight to.
    /// </summary>
    public abstract class BaseJoystickInput : MonoBehaviour
    {
        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        protected abstract ZoomableInstance GetCurrentZoomableInstance();

        protected virtual void Awake()
        {
            // Drivers run only after their screen has initialized them.
            enabled = false;
        }

        /// <summary>
        /// The input manager only calls the callbacks added last, so the driver enabled most
        /// recently receives the options and resume presses.
        /// </summary>
        protected virtual void OnEnable()
        {
            inputManager.OnAfterOptionPressed += OnAfterOptionPressed;
            inputManager.OnAfterResumePressed += OnAfterResumePressed;
        }

        protected virtual void OnDisable()
        {
            if (!inputManager) return;

            inputManager.OnAfterOptionPressed -= OnAfterOptionPressed;
            inputManager.OnAfterResumePressed -= OnAfterResumePressed;
        }

        /// <summary>
        /// Hovers (true) or unhovers (false) the current item. Reward cards and dice preview cards
        /// ignore the mouse hover calls, so their joystick versions are used.
        /// </summary>
        protected void CurrentZoomableInstanceOnMouseOverExit(bool value)
        {
            ZoomableInstance currentZoomableInstance = GetCurrentZoomableInstance();
            if (!currentZoomableInstance) return;

            if (currentZoomableInstance is RewardZoomableInstance)
            {
                RewardZoomableInstance rewardZoomableInstance = currentZoomableInstance as RewardZoomableInstance;
                if (value)
                    rewardZoomableInstance.OnMouseOverJoystick();
                else
                    rewardZoomableInstance.OnMouseExitJoystick();
            }
            else if (currentZoomableInstance is ZoomableDicePreview)
            {
                ZoomableDicePreview zoomableDicePreview = currentZoomableInstance as ZoomableDicePreview;
                if (value)
                    zoomableDicePreview.OnMouseOverJoystick();
                else
                    zoomableDicePreview.OnMouseExitJoystick();
            }
            else
            {
                if (value)
                    currentZoomableInstance.OnMouseOver();
                else
                    currentZoomableInstance.OnMouseExit();
            }
        }

        /// <summary>
        /// The highlight is dropped while the options menu is open.
        /// </summary>
        public virtual void OnAfterOptionPressed()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);
        }

        /// <summary>
        /// The highlight returns to the same item on resume.
        /// </summary>
        public virtual void OnAfterResumePressed()
        {
            CurrentZoomableInstanceOnMouseOverExit(true);
        }

        /// <summary>
        /// +1 for right or down, -1 for left or up, 0 without axis input this frame. Lists run
        /// left to right and top to bottom.
        /// </summary>
        protected int GetAxisStep()
        {
            if (inputManager.GetHorizontalAxisRight() || inputManager.GetVerticalAxisDown())
                return 1;
            if (inputManager.GetHorizontalAxisLeft() || inputManager.GetVerticalAxisUp())
                return -1;
            return 0;
        }

        /// <summary>
        /// The pressed axis direction this frame (right, left, up or down), or zero.
        /// </summary>
        protected Vector2 GetAxisDirection()
        {
            if (inputManager.GetHorizontalAxisRight())
                return Vector2.right;
            if (inputManager.GetHorizontalAxisLeft())
                return Vector2.left;
            if (inputManager.GetVerticalAxisUp())
                return Vector2.up;
            if (inputManager.GetVerticalAxisDown())
                return Vector2.down;
            return Vector2.zero;
        }

        /// <summary>
        /// The index of the closest item whose offset from the current one points into direction,
        /// or currentIndex when there is none, for items laid out in a grid or a net.
        /// </summary>
        protected static int GetNearestIndexInDirection(System.Collections.Generic.IList<ZoomableInstance> zoomableInstances, int currentIndex, Vector2 direction)
        {
            if (currentIndex < 0 || currentIndex >= zoomableInstances.Count)
                return currentIndex;

            Vector2 currentPosition = zoomableInstances[currentIndex].transform.position;
            int nearestIndex = currentIndex;
            float nearestDistance = float.MaxValue;

            for (int i = 0; i < zoomableInstances.Count; i++)
            {
                if (i == currentIndex) continue;

                Vector2 offset = (Vector2)zoomableInstances[i].transform.position - currentPosition;
                if (Vector2.Dot(offset, direction) <= 0.01f) continue;

                float distance = offset.magnitude;
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestIndex = i;
                }
            }

            return nearestIndex;
        }

        /// <summary>
        /// Clicks the Button of an item (on it or below it). Returns false when there is none or
        /// it is not interactable.
        /// </summary>
        protected static bool ClickButton(Component item)
        {
            if (!item) return false;

            UnityEngine.UI.Button button = item.GetComponentInChildren<UnityEngine.UI.Button>();
            if (button == null || !button.interactable) return false;

            button.onClick.Invoke();
            return true;
        }
    }
}
