/*
 * Generic JSON mod loader. LoadMod goes through every workshop mod path that has the part folder
 * and skips disabled mods. It reads each file either as an image, added to loadedSprites, or as
 * JSON deserialized to T1. Subclasses turn each T1 into T0 entries through GetModInfoList and
 * apply them through LoadModInfoFromMod. If any mod applied, the game is marked modded and
 * ModIsLoaded runs. A later non-first Initialize only runs ModIsLoaded again.
 */
using GalreNia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Astrea
{
    public abstract class ModBaseJson<T0, T1> : ModBase
    {
        /// <summary>
        /// Filled with images from every mod processed so far, so GetSprite can find images from
        /// any mod loaded before it.
        /// </summary>
        [SerializeField] [HideInInspector] protected List<Sprite> loadedSprites = new List<Sprite>();

        protected abstract List<T0> GetModInfoList(List<T0> modInfoList, T1 deserializedObject, string modId);
        protected abstract bool LoadModInfoFromMod(List<T0> modInfoList, string publishedId);
        protected abstract void ModIsLoaded();

        protected Sprite GetSprite(string spriteName)
        {
            for (int i = 0; i < loadedSprites.Count; i++)
            {
                // Matching ignores spaces and letter case, and the first match wins. Example: a
                // request for "fire ball" finds a sprite named "FireBall".
                if (loadedSprites[i].name.Replace(" ","").ToLower() == spriteName.Replace(" ","").ToLower())
                {
                    return loadedSprites[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Sprites are cleared and loaded again only on the first call. A reload keeps the sprites
        /// already loaded.
        /// </summary>
        public override void Initialize(bool isFirstTime = true)
        {
            if (isFirstTime)
            {
                loadedSprites.Clear();
                LoadMod(GetPartModFolder());
            }
            else
            {
                if (isInitialized)
                {
                    ModIsLoaded();
                }
            }
        }

        protected int GetActionValueParsed(string actionValueString)
        {
            if (actionValueString != null)
            {
                actionValueString = actionValueString.Replace(" ", "");
            }
            
            // Spaces are removed first. Null or non-numeric text gives -2. Example: " 3 " gives 3,
            // and "x" gives -2.
            if (!int.TryParse(actionValueString, out int actionValue))
            {
                actionValue = -2;
            }

            return actionValue;
        }

        protected void LoadMod(string partModFolder)
        {
            var disabledServerModIds = modCanvas.ModLoader.GetAllDisabledModsIDs();
            var allModPaths = modCanvas.CurrentWorkshop.GetAllModsDirectoryPaths(null);
            bool hasLoadedModInfo = false;

            for (int indexModPath = 0; indexModPath < allModPaths.Count; indexModPath++)
            {
                string modPath = allModPaths[indexModPath];
                // Mods without this part's folder are skipped before their manifest is read.
                if (!Directory.Exists(modPath + partModFolder))
                {
                    continue;
                }

                // Reads the manifest at modPath + "/modmanifest.json". A missing manifest throws
                // here, outside any try block.
                string publishedId = GetPublishedId(modPath);
                string folderName = Path.GetFileName(modPath);
                if (folderName == publishedId && disabledServerModIds.Contains(publishedId))
                {
                    continue;
                }
                // A mod is skipped when its folder name is in the disabled id list.
                if (disabledServerModIds.Contains(folderName))
                {
                    continue;
                }

                var modInfoList = GetAllModInfoFromMod(modPath, partModFolder);
                if (modInfoList.Count > 0)
                {
                    string p = publishedId;
                    // A published id of "0" is replaced by the folder name as the id passed on.
                    if (publishedId == "0")
                    {
                        p = folderName;
                    }
                    if (LoadModInfoFromMod(modInfoList, p))
                    {
                        hasLoadedModInfo = true;
                    }
                }
            }

            // Only a successful apply marks this object initialized. A later Initialize(false)
            // replays ModIsLoaded only in that case.
            if (hasLoadedModInfo)
            {
                isInitialized = true;
                modCanvas.GameController.SetModEnabled(true);
                ModIsLoaded();
            }
        }

        List<T0> GetAllModInfoFromMod(string path, string modPartFolder)
        {
            List<T0> modInfoList = new List<T0>();
            var allPaths = Directory.GetFiles(path + modPartFolder);
            foreach (var p in allPaths)
            {
                try
                {
                    // Every file is first tried as an image. Files that LoadImage rejects fall
                    // through to JSON parsing.
                    Texture2D tex = new Texture2D(1, 1, TextureFormat.BC7, false);
                    byte[] bytes = File.ReadAllBytes(p);
                    if (tex.LoadImage(bytes))
                    {
                        // The sprite covers the whole texture with a centred pivot at 100 pixels
                        // per unit, and is named after the file without its extension.
                        Sprite spriteBoardBlessing = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100);
                        spriteBoardBlessing.name = Path.GetFileNameWithoutExtension(p);
                        loadedSprites.Add(spriteBoardBlessing);
                    }
                    else
                    {
                        using (StreamReader sr = new StreamReader(p))
                        {
                            string json = sr.ReadToEnd();
                            // The file name without its extension becomes the mod id. The subclass
                            // may return the list unchanged to reject the entry.
                            modInfoList = GetModInfoList(modInfoList, JsonConvert.DeserializeObject<T1>(json), Path.GetFileNameWithoutExtension(p));
                        }
                    }
                }
                catch (Exception)
                {
                    // Unreadable or malformed files are logged and skipped, without stopping the
                    // other files.
                    Debug.Log("Path doesnt exists or file has wrong format.");
                    continue;
                }
            }

            return modInfoList;
        }

        protected string GetPublishedId(string path)
        {
            string publishedId = ""; 
            using (StreamReader sr7 = new StreamReader(path + manifestjsonPartPath))
            {
                string json7 = sr7.ReadToEnd();
                var modInfo = JsonConvert.DeserializeObject<WorkshopBase.ModInfo>(json7);
                publishedId = modInfo.publishedId;
            }

            return publishedId;
        }
    }
}
