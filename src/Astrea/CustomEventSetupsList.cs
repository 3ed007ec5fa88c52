using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Every event of the game, looked up by asset name from the map's node data.
    /// </summary>
    [CreateAssetMenu(fileName = "CustomEventSetupsList", menuName = "Data/BattleSceneSetups/Events/CustomEventSetupsList")]
    public class CustomEventSetupsList : ScriptableObject
    {
        public List<CustomEventSetup> CustomEventSetups = new List<CustomEventSetup>();

        /// <summary>
        /// The event whose asset name is nodeEvent, or null.
        /// </summary>
        public CustomEventSetup GetCustomEventSetups(string nodeEvent)
        {
            for (int i = 0; i < CustomEventSetups.Count; i++)
            {
                if (CustomEventSetups[i].name == nodeEvent)
                {
                    return CustomEventSetups[i];
                }
            }

            Debug.LogWarning("Custom Event Setup: " + nodeEvent + " not found.");
            return null;
        }

        /// <summary>
        /// Matches the names the debug list shows, with the setup suffixes stripped.
        /// </summary>
        public CustomEventSetup GetCustomEventSetupsUsingOnlyEventNameDebug(string eventName)
        {
            for (int i = 0; i < CustomEventSetups.Count; i++)
            {
                string strippedName = CustomEventSetups[i].name.Replace("ButtonCustomEventSetup", "").Replace("CustomEventSetup", "");
                if (strippedName == eventName)
                {
                    return CustomEventSetups[i];
                }
            }

            return null;
        }
    }
}
