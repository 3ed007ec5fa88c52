using System;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The corrupted Sothis' soul heat: it grows as the enemy is purified during the player's turn,
    /// up to its maximum, and is spent or reset by its heat based actions.
    /// </summary>
    [CreateAssetMenu(fileName = "EvilSoulHeat", menuName = "Data/Battle/Effects/Sothis/Evil Soul Heat")]
    public class EvilSoulHeat : ScriptableObject
    {
        [Header("Evil Soul Heat")]
        [SerializeField] private int evilSoulHeatMaxCounter = 3;

        [Header("Debug")]
        [SerializeField] private bool verbose;

        /// <summary>
        /// Not serialized, so the heat never reaches the asset and starts at 0 on load.
        /// </summary>
        [NonSerialized] private int evilSoulHeatCounter;

        public int EvilSoulHeatCounter => evilSoulHeatCounter;
        public int EvilSoulHeatMaxCounter => evilSoulHeatMaxCounter;

        /// <summary>
        /// The counter stays between 0 and its maximum.
        /// </summary>
        public void ModifyEvilSoulHeat(int amount)
        {
            evilSoulHeatCounter = Mathf.Clamp(evilSoulHeatCounter + amount, 0, evilSoulHeatMaxCounter);
            DebugExtensions.DebugLogIfVerbose("EVIL SOUL HEAT: " + evilSoulHeatCounter, verbose);
        }

        public void ResetSoulHeat()
        {
            evilSoulHeatCounter = 0;
            DebugExtensions.DebugLogIfVerbose("EVIL SOUL HEAT RESET", verbose);
        }
    }
}
