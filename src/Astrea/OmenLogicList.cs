/*
 * Holds the configured omen logic assets and finds one by a loose name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmenLogicList",
    menuName = "Data/Battle/Omens System/Omen Logic/Omen Logic List")]
    public class OmenLogicList : ScriptableObject
    {
        public OmenLogic[] omenLogics;

        public OmenLogic GetOmenLogic(string omenLogicName)
        {
            for (int i = 0; i < omenLogics.Length; i++)
            {
                // Compares the asset name without OmenLogic against the requested name without
                // spaces, both lowercased. Example: asset RandomEnemyOmenLogic matches "Random
                // Enemy", since both become randomenemy. The first match wins; no match logs an
                // error and returns null.
                if (omenLogics[i].name.Replace("OmenLogic","").ToLower() == omenLogicName.Replace(" ", "").ToLower())
                {
                    return omenLogics[i];
                }
            }
            Debug.LogError("Omen Logic: " + omenLogicName + "not found");
            return null;
        }
    }
}
