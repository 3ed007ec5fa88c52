/*
 * Two input modes: mouse, or joystick and keyboard together.
 */
namespace Astrea
{
    public enum ControlsEnum
    {
        Mouse,
        JoystickOrKeyboard
    }
}
