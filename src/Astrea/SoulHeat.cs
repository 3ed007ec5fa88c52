using System;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Sothis' soul heat: a counter that purifications, reliefs and blessings raise and that heat
    /// based actions spend. Effects waiting for a heat value are told each time it changes.
    /// </summary>
    [CreateAssetMenu(fileName = "SoulHeat", menuName = "Data/Battle/Effects/Sothis/Soul Heat")]
    public class SoulHeat : ScriptableObject
    {
        [Header("On Soul Heat Hit Value Effects")]
        [SerializeField] private OnSoulHeatHitValueEffects[] onSoulHeatHitValueEffects = new OnSoulHeatHitValueEffects[0];

        [Header("Debug")]
        [SerializeField] private bool verbose;

        /// <summary>
        /// Not serialized, so the heat never reaches the asset and starts at 0 on load.
        /// </summary>
        [NonSerialized] private int soulHeatCounter;

        public int SoulHeatCounter => soulHeatCounter;

        /// <summary>
        /// The counter never goes below 0.
        /// </summary>
        public void ModifySoulHeat(int amount = 1)
        {
            soulHeatCounter = Mathf.Max(0, soulHeatCounter + amount);
            DebugExtensions.DebugLogIfVerbose("SOUL HEAT: " + soulHeatCounter, verbose);
            CheckSoulHeatHitValueEffects();
        }

        /// <summary>
        /// Back to 0. With playResetFeedback the hero blinks when heat was lost; without
        /// checkSoulHeatHitValueEffects the waiting effects are not told (as when the battle ends).
        /// </summary>
        public void ResetSoulHeat(bool playResetFeedback = true, bool checkSoulHeatHitValueEffects = true)
        {
            bool hadSoulHeat = soulHeatCounter > 0;
            soulHeatCounter = 0;
            DebugExtensions.DebugLogIfVerbose("SOUL HEAT RESET", verbose);

            if (playResetFeedback && hadSoulHeat)
            {
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<SpriteControl>().PlayVisualEffect(VisualEffectType.Blink);
            }

            if (checkSoulHeatHitValueEffects)
            {
                CheckSoulHeatHitValueEffects();
            }
        }

        private void CheckSoulHeatHitValueEffects()
        {
            PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
            for (int i = 0; i < onSoulHeatHitValueEffects.Length; i++)
            {
                onSoulHeatHitValueEffects[i].OnSoulHeatHitValue(playerEffects);
            }
        }
    }
}
