/*
 * Base behaviour for one selectable row of zoomable items in ChooseSetsPanel. The row keeps its
 * position in the panel's list, the mod published id and set id it came from, a toggle, and the
 * state used for joystick inspection of its items. The toggle can be turned on but not turned off
 * by the user. Turning it on raises OnSelectSetEvent with the row's index. Subclasses fill
 * zoomableInstances and implement inspection.
 */
using System.Collections.Generic;
using GalreNia;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public abstract class HorizontalSet<T0, T1> : MonoBehaviour, IHorizontalSet<T0>
    {
        [Header("Configs")]
        [SerializeField] protected Toggle toggle;

        [Header("Events")]
        [SerializeField] protected IntEvent OnSelectSetEvent;
     
        protected string publishedId;
        protected string setId;
        /// <summary>
        /// Items in the row. Their count is the row's height in lines, as used by the panel's
        /// scroll calculation.
        /// </summary>
        protected List<T1> zoomableInstances = new List<T1>();
        public List<T1> ZoomableInstances => zoomableInstances;
        protected int indexHorizontalSet;
        protected int currentZoomableInstanceIndex;
        protected ZoomableInstance currentZoomableInstance;
        /// <summary>
        /// Line inside this row that inspection is on. The panel adds it to the lines of earlier
        /// rows to place the scrollbar.
        /// </summary>
        protected int currentZoomableInstanceLineIndex;
        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;
        
        protected bool isInspecting;
      

        /// <summary>
        /// The toggle is set without notification, so filling a row never raises OnSelectSetEvent.
        /// The line index restarts at 0.
        /// </summary>
        public virtual void Populate(List<T0> itemList, int indexHorizontalSet, string publishedId, string setId, bool isSelected = false)
        {
            currentZoomableInstanceLineIndex = 0;
            this.indexHorizontalSet = indexHorizontalSet;
            this.publishedId = publishedId;
            this.setId = setId;
            toggle.SetIsOnWithoutNotify(isSelected);
        }

        public int GetCurrentZoomableInstanceLineIndex()
        {
            return currentZoomableInstanceLineIndex;
        }

        public void ResetLineIndex()
        {
            currentZoomableInstanceLineIndex = 0;
        }

        /// <summary>
        /// By default each item counts as one line. Subclasses can override this to report rows
        /// that span several lines.
        /// </summary>
        public virtual int GeVerticalCount()
        {
            return zoomableInstances.Count;
        }

        public bool IsInspecting()
        {
            return isInspecting;
        }

        public void MouseOverCurrentZoomable()
        {
            if (currentZoomableInstance)
            {
                currentZoomableInstance.OnMouseOver();
            }
        }

        /// <summary>
        /// Removes hover from the inspected item and resets the inspection state. With a joystick,
        /// the highlight then goes back to the row's toggle.
        /// </summary>
        public void DisableInspection()
        {
            if (currentZoomableInstance)
            {
                currentZoomableInstance.OnMouseExit();
            }
            currentZoomableInstanceLineIndex = 0;
            currentZoomableInstance = null;
            isInspecting = false;
            if (!inputManager.IsJoystickBeingUsed)
            {
                return;
            }
            OnToggleMouseOver();
        }

        public abstract bool UpdateInspection();

        public string GetPublishedId()
        {
            return publishedId; 
        }

        public string GetSetId()
        {
            return setId;
        }

        public void DisableToggle()
        {
            toggle.SetIsOnWithoutNotify(false);
        }

        /// <summary>
        /// Flips the toggle with notification. Its value-changed listeners then run, unlike with
        /// SetIsOnWithoutNotify.
        /// </summary>
        public void Select()
        {
            toggle.isOn = !toggle.isOn;
        }

        protected abstract void InitializeInspect();
        public abstract void Store();

        /// <summary>
        /// Inspection can only start while a joystick is in use.
        /// </summary>
        public virtual void Inspect()
        {
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }
            InitializeInspect();
        }

        /// <summary>
        /// The toggle's GameObject must carry a ZoomableInstance, because the highlight is shown
        /// through it.
        /// </summary>
        public void OnToggleMouseOver()
        {
            toggle.GetComponent<ZoomableInstance>().OnMouseOver();
        }

        public void OnToggleMouseExit()
        {
            toggle.GetComponent<ZoomableInstance>().OnMouseExit();
        }

     
        public void OnValueChangedToggle(bool value)
        {
            if (value)
            {
                OnSelectSetEvent.Raise(indexHorizontalSet);
            }
            else
            {
                // Turning the toggle off is undone at once without notification. Only
                // DisableToggle can clear it.
                toggle.SetIsOnWithoutNotify(true);
            }
        }
    }
}
