// Stand-in for Rewired's controllers and maps: a keyboard and a mouse (no joysticks), and default keyboard maps binding every action to a key.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }
    public enum Pole { Positive, Negative }

    public interface IControllerTemplate { }
    public interface IControllerTemplateAxis { }

    public abstract class Controller
    {
        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }
        public Guid hardwareTypeGuid { get; }

        internal Controller(int id, string name, ControllerType type, Guid hardwareTypeGuid)
        {
            this.id = id;
            this.name = name;
            this.type = type;
            this.hardwareTypeGuid = hardwareTypeGuid;
        }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(0, "Keyboard", ControllerType.Keyboard, new Guid("6c7bd4b6-2b7e-4a5e-9d43-0c6f3b1f0001")) { }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(0, "Mouse", ControllerType.Mouse, new Guid("6c7bd4b6-2b7e-4a5e-9d43-0c6f3b1f0002")) { }

        /// <summary>
        /// Only the left, right and middle buttons are read here, while Rewired's mouse also
        /// reports its further buttons.
        /// </summary>
        public bool GetAnyButton() => UnityEngine.Input.GetMouseButton(0) || UnityEngine.Input.GetMouseButton(1) || UnityEngine.Input.GetMouseButton(2);
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id, string name, Guid hardwareTypeGuid) : base(id, name, ControllerType.Joystick, hardwareTypeGuid) { }
    }

    public sealed class ActionElementMap
    {
        public int id { get; }
        public int actionId { get; }
        public Pole axisContribution { get; }
        public string actionDescriptiveName { get; }
        public bool enabled { get; set; } = true;
        internal KeyCode keyCode;
        internal readonly KeyCode defaultKeyCode;

        internal ActionElementMap(int id, InputAction action, Pole contribution, KeyCode key)
        {
            this.id = id;
            keyCode = defaultKeyCode = key;
            actionId = action.id;
            axisContribution = contribution;
            actionDescriptiveName = action.type == InputActionType.Axis
                ? (contribution == Pole.Positive ? action.positiveDescriptiveName : action.negativeDescriptiveName)
                : action.descriptiveName;
        }
    }

    public class ControllerMap
    {
        readonly List<ActionElementMap> elements = new List<ActionElementMap>();

        public int id { get; }
        public int categoryId { get; }
        public int layoutId { get; }
        public ControllerType controllerType { get; }
        public int controllerId { get; }
        public bool enabled { get; set; } = true;
        public IList<ActionElementMap> ButtonMaps => elements.AsReadOnly();

        internal ControllerMap(int id, ControllerType controllerType, int controllerId, int categoryId, int layoutId)
        {
            this.id = id;
            this.controllerType = controllerType;
            this.controllerId = controllerId;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
        }

        public ActionElementMap GetElementMap(int elementMapId) => elements.Find(e => e.id == elementMapId);
        public ActionElementMap[] GetElementMaps() => elements.ToArray();

        // The default keys: the arrows for the navigation axes (positive, negative), then one key an action in the order
        // of RewiredConsts.Action, from UIChoose on.
        static readonly KeyCode[] AxisKeys = { KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.DownArrow };
        static readonly KeyCode[] ButtonKeys =
        {
            KeyCode.Return, KeyCode.Backspace, KeyCode.Space, KeyCode.I, KeyCode.P, KeyCode.Escape, KeyCode.Q, KeyCode.E,
            KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.B, KeyCode.M, KeyCode.Tab,
            KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8,
            KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.Keypad3, KeyCode.Keypad4, KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.Keypad7,
        };

        // Category 0 (keyboard or joystick) binds every action, each axis once per direction; category 1 (mouse) binds
        // every action except the two navigation axes, with the same keys. Element map ids run on across the maps.
        internal static List<ControllerMap> DefaultKeyboardMaps()
        {
            var maps = new List<ControllerMap>();
            int elementId = 0;
            for (int category = 0; category < 2; category++)
            {
                var map = new ControllerMap(category, ControllerType.Keyboard, 0, category, 0);
                foreach (var action in InputState.Actions)
                {
                    if (action.type == InputActionType.Axis)
                    {
                        if (category == 1) continue;
                        map.elements.Add(new ActionElementMap(elementId++, action, Pole.Positive, AxisKeys[2 * action.id]));
                        map.elements.Add(new ActionElementMap(elementId++, action, Pole.Negative, AxisKeys[2 * action.id + 1]));
                    }
                    else map.elements.Add(new ActionElementMap(elementId++, action, Pole.Positive, ButtonKeys[action.id - 2]));
                }
                maps.Add(map);
            }
            return maps;
        }
    }

    public sealed class JoystickMap : ControllerMap
    {
        internal JoystickMap(int id, int controllerId, int categoryId, int layoutId) : base(id, ControllerType.Joystick, controllerId, categoryId, layoutId) { }
    }
}
