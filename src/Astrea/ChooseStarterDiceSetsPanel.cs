/*
 * Supplies the generic set-choosing panel with starter dice data. The overrides tell it where the
 * character's default items and per-mod set lists are, and how to read each set's ids and items. A
 * choice is stored under the character's name as a published id plus a set id. VerifySaveSystem
 * reads that pair back so the panel can restore a choice, and DeleteSetSelection removes it.
 */
using System.Collections.Generic;

namespace Astrea
{
    /// <summary>
    /// The starter dice sets of the chosen character: the built-in dice, then each set of each
    /// mod. The chosen set is saved per character; the built-in one deletes the saved choice.
    /// </summary>
    public class ChooseStarterDiceSetsPanel : ChooseSetsPanel<InventoryItem, CharacterDice.ModStarterDiceSetsInfo, CharacterDice.StarterDiceSetInfo>
    {
        protected override void SaveSetSelection(IHorizontalSet<InventoryItem> currentHorizontalSetSelected)
        {
            // The published id and the set id together identify a set across mods, and
            // VerifySaveSystem reads both back as a pair.
            SaveSystem.ModStarterDiceSetSave save = new SaveSystem.ModStarterDiceSetSave();
            save.PublishedId = currentHorizontalSetSelected.GetPublishedId();
            save.SetId = currentHorizontalSetSelected.GetSetId();
            saveSystem.SaveModStarterDiceSetSelection(save, playerData.CurrentCharacter.CharacterName);
        }

        protected override void DeleteSetSelection()
        {
            // Deletes only when a key exists, so choosing the built-in dice with nothing saved
            // changes nothing.
            if (saveSystem.HasModStarterDiceSetSelectionSaveKey(playerData.CurrentCharacter.CharacterName))
            {
                saveSystem.DeleteModStarterDiceSetSelectionSaveKey(playerData.CurrentCharacter.CharacterName);
            }
        }

        protected override List<InventoryItem> GetItemsList(CharacterDice.StarterDiceSetInfo setInfo) => setInfo.inventoryItemList;

        protected override string GetSetId(CharacterDice.StarterDiceSetInfo setInfo) => setInfo.SetId;

        protected override List<CharacterDice.StarterDiceSetInfo> GetSetInfoList(CharacterDice.ModStarterDiceSetsInfo modInfos) => modInfos.StarterDiceSetInfosList;

        protected override string GetPublishedId(CharacterDice.ModStarterDiceSetsInfo modInfos) => modInfos.PublishedId;

        protected override List<CharacterDice.ModStarterDiceSetsInfo> GetCustomItems(Character currentCharacter) => currentCharacter.CharacterDice.CustomInventoryItemsList;

        protected override List<InventoryItem> GetDefaultItems(Character currentCharacter) => currentCharacter.CharacterDice.DefaultInventoryItems;

        protected override bool VerifySaveSystem(Character currentCharacter, out string setIdSelected, out string publishedIdSelected)
        {
            // Both outputs are set to empty first, since out parameters must be assigned on the
            // false path too.
            setIdSelected = "";
            publishedIdSelected = "";
            if (!saveSystem.HasModStarterDiceSetSelectionSaveKey(currentCharacter.CharacterName))
            {
                // False tells the caller there is no saved choice for this character.
                return false;
            }
            SaveSystem.ModStarterDiceSetSave save = saveSystem.LoadModStarterDiceSetSelection(currentCharacter.CharacterName);
            setIdSelected = save.SetId;
            publishedIdSelected = save.PublishedId;
            return true;
        }
    }
}
