using Astrea;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NaughtyAttributes;
using GalreNia;
/// <summary>
/// This script uses TMP elements so the event triggers only work in the Titlemenu for the moment.
/// </summary>
public class PlatformSpecificUtility : MonoBehaviour
{
    #region MemberVariables
    [ShowNonSerializedFieldAttribute] protected GameObject currentSelectedObject;
    [ShowNonSerializedFieldAttribute] protected ZoomableInstance currentZoomableInstance;
    #endregion

    #region PlatformSpecificMethods
    /// <summary>
    /// For some native implementations, like titlemenu, certain types of elements will need
    /// to have their event triggers called respectively. The zoomables need to call the zoom in zoom off functions
    /// to change pivot and get bigger, but toggles/buttons will have been processed by eventsystems already.
    /// </summary>
    /// <param name="obj"></param>
    protected virtual void ChangeSelectedItem(GameObject obj)
    {
        // The old object is unhovered before the field is replaced, so its exit triggers fire
        // before the new object's enter triggers. Both calls skip null or inactive objects, so a
        // null current object on the first call does nothing.
        UnHoverItem(currentSelectedObject);
        currentSelectedObject = obj;
        HoverItem(obj);
    }

    /// <summary>
    /// For some native implementations, instead of playing the current selected button, try to verify if is an event trigger.
    /// </summary>
    protected virtual bool ClickItem(GameObject obj, bool clickEvenIfInactive = false)
    {
        // False means nothing handled the click: the object is null, or inactive while
        // clickEvenIfInactive is not set.
        if (obj == null || (!obj.activeInHierarchy && !clickEvenIfInactive))
        {
            return false;
        }

        // Only one path runs per click. A Button on the object wins over a dropdown found in its
        // children, and the dropdown wins over the object's own EventTrigger.
        Button button = obj.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.Invoke();
            return true;
        }

        TMP_Dropdown dropdown = obj.GetComponentInChildren<TMP_Dropdown>();
        // A dropdown that is not interactable falls through to the object's own EventTrigger.
        if (dropdown != null && dropdown.interactable)
        {
            EventTrigger dropdownEventTrigger = dropdown.GetComponent<EventTrigger>();

            if (dropdownEventTrigger != null)
            {
                // Every PointerClick entry on the dropdown runs here, while the object path below
                // runs only the first. Callbacks get null event data, so they must not read it.
                foreach (EventTrigger.Entry entry in dropdownEventTrigger.triggers)
                {
                    if (entry.eventID == EventTriggerType.PointerClick)
                    {
                        entry.callback.Invoke(null);
                    }
                }
            }

            // To keep behaviour if dropdown references instantly. 
            if (!dropdown.IsExpanded)
            {
                ReferenceSingleton<InputManager>.Instance.InitializeDropdownJoystickInput(dropdown);
            }
            return true;
        }

        EventTrigger eventTrigger = obj.GetComponent<EventTrigger>();

        if (eventTrigger != null)
        {
            foreach (EventTrigger.Entry entry in eventTrigger.triggers)
            {
                if (entry.eventID == EventTriggerType.PointerClick)
                {
                    entry.callback.Invoke(null);
                    return true;
                }
            }
        }

        return false;
    }

    protected virtual void HoverItem(GameObject obj)
    {
        if (obj == null || !obj.activeInHierarchy)
        {
            return;
        }

        // A zoomable that is not a TitleMenuItem only zooms and gets no PointerEnter trigger.
        ZoomableInstance zoomableInstance = obj.GetComponent<ZoomableInstance>();

        if (zoomableInstance != null)
        {
            // Cleared only in UnHoverItem, so it tracks the zoomable currently hovered.
            currentZoomableInstance = zoomableInstance;
            zoomableInstance.OnMouseOver();

            // Sounds and animations are not registered by eventsystems since the object has no event trigger.
            if (zoomableInstance is TitleMenuItem)
            {
                InvokeEventTriggers(obj, EventTriggerType.PointerEnter);
            }
        }
        else
        {
            InvokeEventTriggers(obj, EventTriggerType.PointerEnter);

            // Highlight on toggle and dropdown will have to be implemented through unity events for animations.
            TMP_Dropdown dropdown = obj.GetComponentInChildren<TMP_Dropdown>();

            if (dropdown != null)
            {
                if (!dropdown.IsExpanded)
                {
                    // The dropdown object must carry MouseOverButtons. The highlight is left alone
                    // while the list is open, and the return keeps a dropdown from also reaching
                    // the toggle check.
                    dropdown.GetComponent<MouseOverButtons>().OnMouseOver();
                }
                return;
            }

            Toggle toggle = obj.GetComponentInChildren<Toggle>();

            if (toggle != null)
            {
                // The toggle object must carry MouseOverButtons.
                toggle.GetComponent<MouseOverButtons>().OnMouseOver();
            }
        }
    }

    /// <summary>
    /// Only the first entry of the given type runs, with null event data. An object without an
    /// EventTrigger is a no-op.
    /// </summary>
    private void InvokeEventTriggers(GameObject obj, EventTriggerType eventTriggerType)
    {
        EventTrigger eventTrigger = obj.GetComponent<EventTrigger>();

        if (eventTrigger != null)
        {
            foreach (EventTrigger.Entry entry in eventTrigger.triggers)
            {
                if (entry.eventID == eventTriggerType)
                {
                    entry.callback.Invoke(null);
                    return;
                }
            }
        }
    }

    protected virtual void UnHoverItem(GameObject obj)
    {
        if (obj == null || !obj.activeInHierarchy)
        {
            return;
        }

        // For zoomables and title menu elements that hold event triggers, we need to reset any current selected object
        // (no need to reset for buttons, toggles and dropdowns, as these trigger the pointer exit within their elements.)
        EventSystem.current.SetSelectedGameObject(null);

        ZoomableInstance zoomableInstance = obj.GetComponent<ZoomableInstance>();

        if (zoomableInstance != null)
        {
            // Cleared whether or not obj is the stored zoomable.
            currentZoomableInstance = null;
            zoomableInstance.OnMouseExit();

            if (zoomableInstance is TitleMenuItem)
            {
                InvokeEventTriggers(obj, EventTriggerType.PointerExit);
            }
        }
        else
        {
            InvokeEventTriggers(obj, EventTriggerType.PointerExit);
            
            // For dropdowns and toggles, we need to call the transition effects so the animations work.
            TMP_Dropdown dropdown = obj.GetComponentInChildren<TMP_Dropdown>();

            if (dropdown != null)
            {
                if (!dropdown.IsExpanded)
                {
                    dropdown.GetComponent<MouseOverButtons>().OnMouseExit();
                }
                return;
            }

            Toggle toggle = obj.GetComponentInChildren<Toggle>();

            if (toggle != null)
            {
                toggle.GetComponent<MouseOverButtons>().OnMouseExit();
            }
        }
    }

    #endregion
}
