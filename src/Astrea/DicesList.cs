/*
 * A ScriptableObject list of dice that resolves a name to a die. Alternate spellings are tolerated
 * through a rename table. GetDice lowercases the name, strips its spaces and applies the table
 * before comparing it with lowercased asset names. CheckDiscoveredDiceWithDiceNameTransformed
 * applies the same table to a list of saved names, but it matches whole names exactly and rewrites
 * the list in place.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DicesList", menuName = "Data/Battle/Dice System/Dices List")]
    public class DicesList : ScriptableObject
    {
        /// <summary>
        /// Maps a name fragment to its replacement. In lookups the keys are lowercased and matched
        /// as substrings, and in saved-name lists they are matched as exact, case-sensitive
        /// entries.
        /// </summary>
        private Dictionary<string, string> diceNameTransformerDictionary;
        
        public List<Dice> dice;

        /// <summary>
        /// The dictionary is not a Unity-serialised field, so this constructor is what fills it for
        /// each instance. The serialised dice list is then filled in from the asset data.
        /// </summary>
        public DicesList()
        {
            dice = new List<Dice>();
            diceNameTransformerDictionary = new Dictionary<string, string>()
            {
                {"LinkBoostS", "LinkBoost"},
                {"LinkEmpowerS", "LinkEmpower"},
                {"LinkRockPlateS", "LinkRockPlate"},
                {"LinkVorpalPlateS", "LinkVorpalPlate"},
                {"Link:Boost", "LinkBoost"},
                {"Link:Empower", "LinkEmpower"},
                {"Link:RockPlate", "LinkRockPlate"},
                {"Link:VorpalPlate", "LinkVorpalPlate"},
                {"owl-light", "owllight"},
                {"UnstableScrapping", "EnduringScrapping"},
                {"OverloadedRepair", "EnduringRepair"}
            };
        }
        
        public virtual Dice GetDice(string name)
        {
            // For example, "Link Boost S" becomes "linkboosts" and then "linkboost" through the
            // LinkBoostS entry, and that result is compared with each lowercased asset name.
            name = ReplaceDiceNameTransformed(name);
            
            for (int i = 0; i < dice.Count; i++)
            {
                // Compares with the lowercased Unity object name, not with any display name. The
                // first match wins, and a miss logs a warning and returns null.
                if (name == dice[i].name.ToLower())
                {
                    return dice[i];
                }
            }
            Debug.LogWarning("No dice with name:" + name + " found");
            return null;
        }

        protected string ReplaceDiceNameTransformed(string name)
        {
            name = name.ToLower().Replace(" ", "");

            // The entries are applied one after another to the running result. A key found
            // anywhere inside the name is replaced, even inside a longer word.
            foreach (KeyValuePair<string,string> keyvaluePair in diceNameTransformerDictionary)
            {
                if (name.Contains(keyvaluePair.Key.ToLower()))
                {
                    name = name.Replace(keyvaluePair.Key.ToLower(), keyvaluePair.Value.ToLower());
                }
            }

            return name;
        }
        
        /// <summary>
        /// Rewrites the caller's list in place and returns whether any entry was renamed. Only
        /// whole entries with exact case are matched, and List.Remove drops only the first
        /// occurrence of a key.
        /// </summary>
        public bool CheckDiscoveredDiceWithDiceNameTransformed(List<string> discoveredDiceSaveString)
        {
            bool containsTransfomedDices = false;
            
            foreach (KeyValuePair<string,string> keyvaluePair in diceNameTransformerDictionary)
            {
                if (discoveredDiceSaveString.Contains(keyvaluePair.Key))
                {
                    discoveredDiceSaveString.Remove(keyvaluePair.Key);
                    // The replacement is appended at the end of the list. The list order therefore
                    // changes, and a replacement that was already present appears twice.
                    discoveredDiceSaveString.Add(keyvaluePair.Value);

                    containsTransfomedDices = true;
                }
            }
            
            return containsTransfomedDices;
        }
    }
}
