/*
 * Applies dice definitions from each mod's "/DiceModifications" JSON files. A named die that
 * already exists gets its six faces replaced. An unknown name creates a new die, and its tier
 * decides whether it becomes a companion die or a player die. New player dice join the player dice
 * list and the reward lists for their tier. New companion dice join the general dice list. The
 * loaded event is raised six frames after loading.
 */
using GalreNia;
using GalreNia.Events;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiceModificationMod", menuName = "Mods/DiceModificationMod")]
    public class DiceModificationMod : ModBaseJson<DiceModificationMod.DiceModificationModInfo, DiceModificationMod.DiceModification>
    {
        /// <summary>
        /// One die face: a single action, or two when ActionName has more entries. Each
        /// ActionNumber entry pairs with the ActionName at the same position.
        /// </summary>
        public struct DiceFaceMod
        {
            public string[] ActionName;
            public string[] ActionNumber;
        }

        public class DiceModification
        {
            public string DieName;
            public string DieTier;
            public string Character;
            public List<DiceFaceMod> DieFaces;
        }
        public class DiceModificationModInfo
        {
            public string SetId;
            public DiceModification DiceModification;
        }

        [Header("Assets")]
        [SerializeField] AllDicesList allDicesList;
        [SerializeField] VoidEvent OnDiceModificationModLoaded;
        [SerializeField] BattleActions.BattleActionsList battleActionsList;
        [SerializeField] CharactersList charactersList;
        [SerializeField] DiceTiersList diceTiersList;
        [SerializeField] DicesRewardsListsList dicesRewardsListsList;
        [SerializeField] AllPlayerDicesList allPlayerDiceList;

        const string diceModificationsFolder = "/DiceModifications";

        public override string GetPartModFolder()
        {
            return diceModificationsFolder;
        }
        /// <summary>
        /// Clears the mod entries in the tier reward lists, so dice from an earlier load are not
        /// added a second time.
        /// </summary>
        public override void InitializeAwake()
        {
            dicesRewardsListsList.ClearDiceTierDiceListsMods();
        }

        protected override List<DiceModificationModInfo> GetModInfoList(List<DiceModificationModInfo> modInfoList, DiceModification deserializedObject, string modId)
        {
            DiceModificationModInfo diceModificationModInfo = new DiceModificationModInfo();
            diceModificationModInfo.SetId = modId;
            diceModificationModInfo.DiceModification = deserializedObject;
            // Entries without a parsed object or without DieFaces are dropped here, before any die
            // is touched.
            if (diceModificationModInfo.DiceModification != null && diceModificationModInfo.DiceModification.DieFaces != null)
            {
                modInfoList.Add(diceModificationModInfo);
            }
            return modInfoList; 
        }

        protected override bool LoadModInfoFromMod(List<DiceModificationModInfo> modInfoList, string publishedId)
        {
            bool hasLoadedModInfo = false;
            var newPDiceList = new List<PlayerDice>();
            var newCDiceList = new List<CompanionDice>();
            for (int indexModInfo = 0; indexModInfo < modInfoList.Count; indexModInfo++)
            {
                var diceModification = modInfoList[indexModInfo].DiceModification;
                // The lookup adds "die" to DieName. A match means an existing die is edited in
                // place rather than a new one created.
                var dice = allDicesList.GetDice(diceModification.DieName + "die");
                if (dice != null)
                {
                    try
                    {
                        // Any error in one entry, such as fewer than six faces, is swallowed, and
                        // the remaining entries still load.
                        SetDiceFacesModded(dice, diceModification);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {       
                        var diceTier = diceTiersList.GetDiceTier(diceModification.DieTier);

                        var diceCharacter = diceModification.Character;
                        // "neutral" in any letter case maps to the "Any" character.
                        if (diceCharacter.ToLower() == "neutral")
                        {
                            diceCharacter = "Any";
                        }
                        var character = charactersList.GetCharacter(diceCharacter);
                         
                        // The tier's Sentinel flag picks a companion die. Any other tier gives a
                        // player die that is already marked Discovered.
                        if (diceTier.Sentinel)
                        {
                            var companionDice = new CompanionDice();
                            SetDice(companionDice, diceModification);
                            companionDice.Character = character;
                            newCDiceList.Add(companionDice);
                        }
                        else
                        {
                            var playerDice = new PlayerDice();
                            SetDice(playerDice, diceModification);
                            playerDice.Character = character;
                            // A new die is added to its list only after SetDice succeeds, so an
                            // entry that throws leaves no half-built die in the lists.
                            playerDice.SetCompendiumItemState(CompendiumItemState.Discovered);
                            newPDiceList.Add(playerDice);
                        }
                    }
                    catch
                    {
                    }
                }
                // This is set for every entry, including ones whose try block failed. Any
                // non-empty list returns true.
                hasLoadedModInfo = true;
            }

            // The new dice are added in batches after the loop. Player dice also go into the
            // reward lists for their tiers.
            if (newPDiceList.Count > 0)
            {
                allPlayerDiceList.DiceMods.AddRange(newPDiceList);
                dicesRewardsListsList.PopulateDiceTierDiceListsMods(newPDiceList);
            }

            if (newCDiceList.Count > 0)
            {
                allDicesList.DiceMods.AddRange(newCDiceList);
            }
           
            return hasLoadedModInfo;
        }

        /// <summary>
        /// Sets the tier, then the display name from GetDiceNameWithStars with "+" removed from
        /// DieName. The asset name is that display name with spaces removed and "Die" appended.
        /// Finally the die is flagged as modded and its faces are built.
        /// </summary>
        void SetDice(Dice dice, DiceModification diceModification)
        {
            dice.DiceTier = diceTiersList.GetDiceTier(diceModification.DieTier);
            string diceName = dice.DiceTier.GetDiceNameWithStars(diceModification.DieName.Replace("+", ""));
            dice.name = diceName.Replace(" ", "") + "Die";
            dice.DiceName = diceName;
            dice.Mod = true;
            SetDiceFacesModded(dice, diceModification);
        }

        void SetDiceFacesModded(Dice diceScriptable, DiceModification diceModification)
        {
            // Exactly six faces are read. Fewer than six entries in DieFaces throws, and the
            // caller catches it.
            var diceFaces = new DiceFace[6];
            for (int indexDiceFace = 0; indexDiceFace < diceFaces.Length; indexDiceFace++)
            {
                var diceFace = diceModification.DieFaces[indexDiceFace];
                // One action name gives a single-action face. Any other count uses only the first
                // two names and numbers.
                if (diceFace.ActionName.Length == 1)
                {
                    diceFaces[indexDiceFace] =
                        new DiceFace(diceFace.ActionName[0], GetActionValueParsed(diceFace.ActionNumber[0]), battleActionsList.GetBattleAction(diceFace.ActionName[0]));
                }
                else
                {
                    diceFaces[indexDiceFace] =
                        new DiceFace(diceFace.ActionName[0], GetActionValueParsed(diceFace.ActionNumber[0]), battleActionsList.GetBattleAction(diceFace.ActionName[0]),
                            GetActionValueParsed(diceFace.ActionNumber[1]), battleActionsList.GetBattleAction(diceFace.ActionName[1]));
                }
            }
            // Assigned only after all six faces are built, so a failing face leaves an existing
            // die's faces unchanged.
            diceScriptable.DiceFacesModded = diceFaces;
        }

        protected override void ModIsLoaded()
        {
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 6, () => {
                OnDiceModificationModLoaded.Raise();

            });
        }
    }
}
