namespace Astrea
{
    /// <summary>
    /// Fixed values shared with the save file.
    /// </summary>
    public static class Consts
    {
        public static class SaveFile
        {
            /// <summary>
            /// Values of the saved controls setting, matching the controls dropdown's indexes.
            /// </summary>
            public class ControlsData
            {
                public static readonly ControlsData Instance = new ControlsData();

                public readonly int Mouse = 0;
                public readonly int Joystick = 1;

                private ControlsData()
                {
                }
            }
        }
    }
}
