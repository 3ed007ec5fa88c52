using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Which installed mods the player switched off, by published id or folder name. The list is
    /// kept in the player prefs, so it holds across sessions; a change takes effect the next time
    /// the mods are loaded.
    /// </summary>
    public class ModLoader
    {
        private const string disabledModsKey = "DisabledMods";
        private const char separator = '\n';

        private readonly List<string> disabledModIds = new List<string>();

        public ModLoader()
        {
            string saved = PlayerPrefs.GetString(disabledModsKey, "");
            if (saved != "")
            {
                disabledModIds.AddRange(saved.Split(separator));
            }
        }

        public List<string> GetAllDisabledModsIDs()
        {
            return new List<string>(disabledModIds);
        }
    }
}
