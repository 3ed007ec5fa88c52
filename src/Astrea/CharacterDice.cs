using System;
using System.Collections.Generic;

namespace Astrea
{
    /// <summary>
    /// A character's starting dice: the default inventory, and the starter sets that mods add,
    /// found by the mod's published id and then by the set id saved for the run.
    /// </summary>
    [Serializable]
    public class CharacterDice
    {
        public List<InventoryItem> DefaultInventoryItems = new List<InventoryItem>();
        [NonSerialized] public List<ModStarterDiceSetsInfo> CustomInventoryItemsList = new List<ModStarterDiceSetsInfo>();

        [Serializable]
        public class ModStarterDiceSetsInfo
        {
            public string PublishedId;
            public List<StarterDiceSetInfo> StarterDiceSetInfosList = new List<StarterDiceSetInfo>();
        }

        [Serializable]
        public class StarterDiceSetInfo
        {
            public string SetId;
            public List<InventoryItem> inventoryItemList = new List<InventoryItem>();
        }
    }
}
