// The mods: the main menu's ModCanvas with its mod parts (dice modifications, dice and
// blessings mutes). At the menu's start it loads the mod folders that LocalWorkshop lists under
// <persistentDataPath>/Mods, skipping the ones switched off in ModLoader.
using System.Collections.Generic;
using Astrea;
using UnityEngine;

namespace Start
{
    public static class Mods
    {
        public static ModCanvas Build(Transform parent)
        {
            return SceneKit.Make<ModCanvas>("ModCanvas", parent)
                .Set("mods", new List<ModBase>
                {
                    SceneKit.Asset<ModBase>("Mods/DiceModificationMod"),
                    SceneKit.Asset<ModBase>("Mods/DiceAndBlessingsMuteMod"),
                })
                .Set("gameController", SceneParts.GameController);
        }
    }
}
