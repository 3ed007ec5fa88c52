using System;

namespace Astrea
{
    /// <summary>
    /// One choice of an event: the localization IDs of its button text, of its result line and of
    /// the description shown once it is pressed, and the action it runs.
    /// </summary>
    [Serializable]
    public class EventButtonData
    {
        public string ButtonTextID;
        public string ResultTextID;
        public string ButtonPressedDescriptionID;
        public EventAction EventAction;
    }
}
