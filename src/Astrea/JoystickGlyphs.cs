using System;
using Rewired;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Prompt sprites of the gamepad bindings, one set per pad model (Rewired hardware type). The
    /// set of the pad in use is taken, or the first set for a pad without its own.
    /// </summary>
    [CreateAssetMenu(fileName = "JoystickGlyphs", menuName = "Data/Input/Joystick Glyphs")]
    public class JoystickGlyphs : ScriptableObject
    {
        [Serializable]
        public class ControllerGlyphs
        {
            public string hardwareTypeGuid;
            public ActionGlyph[] actionGlyphs;
        }

        [Header("Glyphs")]
        [SerializeField] private ControllerGlyphs[] controllerGlyphs;

        public Sprite GetGlyph(ActionElementMap actionElementMap)
        {
            if (controllerGlyphs == null || controllerGlyphs.Length == 0) return null;

            ControllerGlyphs glyphs = controllerGlyphs[0];

            Controller controller = ReferenceSingleton<InputManager>.Instance.CurrentController;
            if (controller != null)
            {
                string hardwareTypeGuid = controller.hardwareTypeGuid.ToString();
                for (int i = 0; i < controllerGlyphs.Length; i++)
                {
                    if (string.Equals(controllerGlyphs[i].hardwareTypeGuid, hardwareTypeGuid, StringComparison.OrdinalIgnoreCase))
                    {
                        glyphs = controllerGlyphs[i];
                        break;
                    }
                }
            }

            return ActionGlyph.Find(glyphs.actionGlyphs, actionElementMap);
        }
    }
}
