/*
 * Names the three cameras: main, dice tossing and dice preview.
 */
namespace Astrea
{
    public enum CameraEnum
    {
        MainCamera,
        DiceTossing,
        DicePreview        
    }
}
