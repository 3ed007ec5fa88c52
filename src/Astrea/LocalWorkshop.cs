using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The mods installed by hand: every folder under the Mods folder of the save location is one
    /// mod, with its modmanifest.json at its root. No Steam Workshop here.
    /// </summary>
    public class LocalWorkshop : WorkshopBase
    {
        public const string modsFolderName = "Mods";

        public string ModsDirectoryPath => Path.Combine(Application.persistentDataPath, modsFolderName);

        /// <summary>
        /// The mod folders in name order, under modsDirectoryPath, or under the default Mods
        /// folder when it is null. A missing folder has no mods.
        /// </summary>
        public List<string> GetAllModsDirectoryPaths(string modsDirectoryPath)
        {
            string path = modsDirectoryPath != null ? modsDirectoryPath : ModsDirectoryPath;

            if (!Directory.Exists(path))
            {
                return new List<string>();
            }

            return Directory.GetDirectories(path).OrderBy(directory => directory, System.StringComparer.Ordinal).ToList();
        }
    }
}
