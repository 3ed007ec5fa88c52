/*
 * Holds one character's omen assets and finds one by name. It first maps renamed blessing names to
 * their current names, then compares names with spaces, letter case and an omendata suffix
 * ignored. The rename map is built in the constructor rather than serialized.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmensList", menuName = "Data/Battle/Omens System/Omen Data/Omens List")]
    public class OmensList : ScriptableObject
    {
        [Header("Character")]
        [SerializeField] private bool enableCharacter;            
        [SerializeField, ShowIf("enableCharacter")] private Character character;

        [Header("Omen Datas")]
        [SerializeField] List<OmenData> omenDatas;
        private Dictionary<string, string> blessingsChangedPostReleaseDictionary;

        public Character Character { get => character; }
        public List<OmenData> OmenDatas { get => omenDatas; }

        public OmensList()
        {
            enableCharacter = true;
            omenDatas = new List<OmenData>();

            // Entries cover both full asset names and bare names, so either form is remapped
            // before comparison.
            Dictionary<string, string> blessingsChangedPostReleaseDictionary = new Dictionary<string, string>();
            blessingsChangedPostReleaseDictionary.Add("BehenianChakramOmenData", "BehenianHourglassOmenData");
            blessingsChangedPostReleaseDictionary.Add("VacuumsWingsOmenData", "VacuumWingsOmenData");

            blessingsChangedPostReleaseDictionary.Add("VacuumsWings", "VacuumWings");
            blessingsChangedPostReleaseDictionary.Add("HeveliusAstrarium", "LacertianScepter");
            blessingsChangedPostReleaseDictionary.Add("AustraAstrarium", "ApianLamp");
            blessingsChangedPostReleaseDictionary.Add("SothisAstrarium", "BehenianHourglass");
            blessingsChangedPostReleaseDictionary.Add("OrionAstrarium", "AquarianOrbs");

            this.blessingsChangedPostReleaseDictionary = blessingsChangedPostReleaseDictionary;
        }

        /// <summary>
        /// Returns the mapped name when the key is known, else the input unchanged; a null name
        /// throws from ContainsKey.
        /// </summary>
        public string GetBlessingNameFixedPostRelease(string omenName)
        {
            if (blessingsChangedPostReleaseDictionary.ContainsKey(omenName))
            {
                omenName = blessingsChangedPostReleaseDictionary[omenName];
            }
            return omenName;
        }

        /// <summary>
        /// Linear scan, first match wins. Example: "VacuumsWings" maps to "VacuumWings", normalizes
        /// to "vacuumwings" and matches an asset named VacuumWingsOmenData. On no match it logs a
        /// warning and returns null.
        /// </summary>
        public OmenData GetOmenData(string omenName)
        {
            omenName = GetBlessingNameFixedPostRelease(omenName);

            string omenNameFormatedToCompare = GetOmenNameFormatedToCompare(omenName);

            for (int i = 0; i < omenDatas.Count; i++)
            {
                if (omenNameFormatedToCompare == GetOmenNameFormatedToCompare(omenDatas[i].name))
                {
                    return omenDatas[i];
                }
            }
            Debug.LogWarning("Omen: " + omenName + " not found. Searching Name: " + omenNameFormatedToCompare);

            return null;
        }

        /// <summary>
        /// Removes spaces, lowercases, then deletes every "omendata", so "Behenian Hourglass
        /// OmenData" becomes "behenianhourglass".
        /// </summary>
        public string GetOmenNameFormatedToCompare(string omenName)
        {
            return omenName.Replace(" ", "").ToLower().Replace("omendata", ""); ;
        }
    }
}
