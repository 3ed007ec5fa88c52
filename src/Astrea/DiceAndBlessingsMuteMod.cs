/*
 * Mod part that marks dice and blessings as muted. ModBaseJson feeds it each mod JSON in the
 * "/DiceAndBlessingsMute" folder as a MuteMod, and GetModInfoList keeps only complete entries.
 * LoadModInfoFromMod sets MuteForMod on each named die and omen data it finds. ModIsLoaded raises
 * the loaded event a few frames later.
 */
using System.Collections.Generic;
using GalreNia;
using GalreNia.Events;
using UnityEngine;

namespace  Astrea
{
    [CreateAssetMenu(fileName = "DiceAndBlessingsMuteMod", menuName = "Mods/DiceAndBlessingsMuteMod")]
    public class DiceAndBlessingsMuteMod : ModBaseJson<DiceAndBlessingsMuteMod.MuteModInfo, DiceAndBlessingsMuteMod.MuteMod>
    {
        public class MuteMod
        {
            public string[] DiceMute;
            public string[] BlessingsMute;
        }

        public class MuteModInfo
        {
            public string SetId;
            public MuteMod MuteMod;
        }

        [Header("Assets")]
		[SerializeField] AllPlayerDicesList allPlayerDicesList;
		[SerializeField] OmensListsList omensListsList;
		[SerializeField] VoidEvent OnDiceModificationModLoaded;

        const string diceAndBlessingsMuteFolder = "/DiceAndBlessingsMute";

        public override string GetPartModFolder()
        {
            return diceAndBlessingsMuteFolder;
        }

        /// <summary>
        /// The entry is kept only when both arrays are present, so LoadModInfoFromMod can loop over
        /// them without null checks. modId is the JSON file name without its extension.
        /// </summary>
        protected override List<MuteModInfo> GetModInfoList(List<MuteModInfo> modInfoList, MuteMod deserializedObject, string modId)
        {
            MuteModInfo muteModInfo = new MuteModInfo();
            muteModInfo.SetId = modId;
            muteModInfo.MuteMod = deserializedObject;
            if (muteModInfo.MuteMod != null && muteModInfo.MuteMod.DiceMute != null && muteModInfo.MuteMod.BlessingsMute != null)
            {
                modInfoList.Add(muteModInfo);
            }
            return modInfoList; 
        }

        protected override bool LoadModInfoFromMod(List<MuteModInfo> modInfoList, string publishedId)
        { 
            bool hasMuteMod = false;
            for (int indexModInfo = 0; indexModInfo < modInfoList.Count; indexModInfo++)
            {
                var muteMod = modInfoList[indexModInfo].MuteMod;
                for (int indexDiceMute = 0; indexDiceMute < muteMod.DiceMute.Length; indexDiceMute++)
                {
                    // Die names are looked up with "die" appended. Names that match no die are
                    // skipped.
                    PlayerDice dice = allPlayerDicesList.GetDice(muteMod.DiceMute[indexDiceMute] + "die") as PlayerDice;
                    if (dice != null)
                    {
                        dice.MuteForMod = true;
                        hasMuteMod = true;
                    }
                }

				for (int indexBlessingMute = 0; indexBlessingMute < muteMod.BlessingsMute.Length; indexBlessingMute++)
				{
					// Spaces are removed before "OmenData" is appended. Example: "Iron Shield"
					// becomes "IronShieldOmenData".
					OmenData omenData = omensListsList.GetOmenData(muteMod.BlessingsMute[indexBlessingMute].Replace(" ","") + "OmenData");
					if (omenData != null)
					{
						omenData.MuteForMod = true;
					}
				}
            }

			// Only a muted die makes this true. A mod that mutes only blessings still applies
			// them, but does not count as loaded.
			return hasMuteMod;
        }
        protected override void ModIsLoaded()
        {
            // Waits six frames and then raises the same dice-modification loaded event that
            // DiceModificationMod uses.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 6, () => {
                OnDiceModificationModLoaded.Raise();
            });
        }
     
    }
}
