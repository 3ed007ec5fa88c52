/*
 * Base ScriptableObject for one kind of mod content. Each subclass names its own folder inside a
 * mod through GetPartModFolder. Initialize stores the canvas that gives access to the loader and
 * workshop, resets the initialized flag on a first call, and hands over to the subclass's
 * Initialize. The class also reads raw JSON files from the part folder and gives default readme
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    public abstract class ModBase : ScriptableObject
    {
        /// <summary>
        /// The leading separator means paths are built by joining strings, so a mod path must not
        /// end in a separator.
        /// </summary>
        public const string manifestjsonPartPath = "/modmanifest.json";
        /// <summary>
        /// Set on every call to the two-argument Initialize, before the subclass runs. Subclasses
        /// use it to reach the mod loader, the workshop and the game controller.
        /// </summary>
        protected ModCanvas modCanvas;
        protected bool isInitialized;

        public void Initialize(ModCanvas modCanvas, bool isFirstTime = true)
        {
            this.modCanvas = modCanvas;
            if (isFirstTime)
            {
                isInitialized = false;
            }
            Initialize(isFirstTime);
        }

        public abstract void Initialize(bool isFirstTime = true);

        public abstract string GetPartModFolder();

        public virtual void InitializeAwake() { }

        public virtual List<string> GetAllJsonsContent(string modDirectoryPath)
        {
            // Keeps every file path that contains ".json" anywhere, not only ones that end with
            // it. A missing folder makes GetFiles throw here, because it is outside the try block.
            var allJsonPathsRaw = Directory.GetFiles(modDirectoryPath + GetPartModFolder()).Where(name => name.Contains(".json")).ToList();
            List<string> allJsonContents = new List<string>();
            foreach (var jsonPath in allJsonPathsRaw)
            {
                try
                {
                    using (StreamReader sr = new StreamReader(jsonPath))
                    {
                        string json = sr.ReadToEnd();
                        allJsonContents.Add(json);
                    }
                }
                catch (Exception)
                {
                    // A file that cannot be read is logged and skipped, and the rest are still
                    // returned.
                    Debug.Log("Path doesnt exists or file has wrong format.");
                    continue;
                }
            }
            return allJsonContents;
        }

        public virtual string GenerateReadmeContent()
        {
            return "### if you will not use this mod, you can delete this folder.";
        }
    }
}
