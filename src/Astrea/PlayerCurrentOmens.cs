/*
 * Holds the player's blessings for the current run as RuntimeOmenData entries, each an omen with a
 * counter, alongside the live OmenInstance objects for the battle. Resetting to run start clears
 * the list and reseeds it. It uses a saved mod blessing set for the current character when one
 * resolves, otherwise the character's default omens, which are then marked discovered. The small
 * serializable classes at the end carry the same data, with the save form storing an omen by name.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerCurrentOmens", menuName = "Data/Battle/Omens System/Player Current Omens")]
    public class PlayerCurrentOmens : ScriptableObject
    {
        [Header("Character")]
        [SerializeField] private PlayerData playerData;
        /// <summary>
        /// Read through playerData each time, so it follows character changes.
        /// </summary>
        private Character currentCharacter => playerData.CurrentCharacter;
        public List<OmenData> DefaultOmens { get => currentCharacter.CharacterOmens.DefaultOmens; }

        [Header("Discovered System")]
        [SerializeField] private OmensListsList omensListsList;

        [Header("Runtime Omens")]
        [NaughtyAttributes.HorizontalLine(color: NaughtyAttributes.EColor.Black)]
        [SerializeField] List<RuntimeOmenData> runtimeOmens = new List<RuntimeOmenData>();
        public List<RuntimeOmenData> RuntimeOmens { get => runtimeOmens; }

        /// <summary>
        /// Not serialized; the list GetOmenInstance searches.
        /// </summary>
        [System.NonSerialized] public List<OmenInstance> ActiveOmens = new List<OmenInstance>();

        [Header("Statistics")]
        [SerializeField] private OmenTier starBlessingTier;
        [SerializeField] private OmenTier blackHoleBlessingTier;

        [Header("Save System")]
        [SerializeField] SaveSystem saveSystem;

        public void OnResetToStartRunState()
        {
            runtimeOmens.Clear();
            ResetBlessingsToStartRunState();
        }

        /// <summary>
        /// The mod set applies only when the saved PublishedId and then SetId both resolve; the
        /// early return skips marking discovered. Any miss falls back to the default omens.
        /// </summary>
        private void ResetBlessingsToStartRunState()
        {
            if (saveSystem.HasModBlessingsSetBattleSaveKey(currentCharacter.CharacterName))
            {
                SaveSystem.ModBlessingsSetSave modBlessingsSetInfo = saveSystem.LoadModBlessingsSetBattle(currentCharacter.CharacterName);

                CharacterOmens.ModBlessingsSetInfo modBlessingsSetObject = currentCharacter.CharacterOmens.CustomOmenList.Find(a => a.PublishedId == modBlessingsSetInfo.PublishedId);

                if (modBlessingsSetObject != null)
                {
                    CharacterOmens.BlessingsSetInfo blessingsSetInfo = modBlessingsSetObject.BlessingsSetInfosList.Find(a => a.SetId == modBlessingsSetInfo.SetId);

                    if (blessingsSetInfo != null)
                    {
                        SetOmens(blessingsSetInfo.Omens);
                        return;
                    }
                }
            }
            SetOmens(DefaultOmens);
            omensListsList.BlessingsDiscovered(DefaultOmens);
        }

        /// <summary>
        /// Appends to runtimeOmens rather than replacing, so callers clear it first as
        /// OnResetToStartRunState does. Run-modifier start blessings are added after the base list,
        /// and every entry starts at counter 0.
        /// </summary>
        private void SetOmens(List<OmenData> omenList)
        {
            List<OmenData> omenListFinal = omenList.Duplicate();
            omenListFinal.AddRange(ReferenceSingleton<Astrea.RunModifiers.RunModifiersManager>.Instance.StartRunWithBlessingRunModifierBlessings);

            for (int i = 0; i < omenListFinal.Count; i++)
            {
                runtimeOmens.Add(new RuntimeOmenData(omenListFinal[i], 0));
            }
        }

        public List<OmenData> GetOmenDataList()
        {
            List<OmenData> omenDataList = new List<OmenData>();
            for (int i = 0; i < runtimeOmens.Count; i++)
            {
                omenDataList.Add(runtimeOmens[i].OmenData);
            }
            return omenDataList;
        }

        /// <summary>
        /// First instance whose OmenData matches by reference, or null.
        /// </summary>
        public OmenInstance GetOmenInstance(OmenData omenData)
        {
            for (int i = 0; i < ActiveOmens.Count; i++)
            {
                if (ActiveOmens[i].OmenData == omenData) { return ActiveOmens[i]; }
            }
            return null;
        }

        /// <summary>
        /// Index into runtimeOmens of the first match, or -1 when absent.
        /// </summary>
        public int GetRuntimeOmenIndex(OmenData omenData)
        {
            for (int i = 0; i < runtimeOmens.Count; i++)
            {
                if (runtimeOmens[i].OmenData == omenData) { return i; }
            }
            return -1;
        }

        /// <summary>
        /// Counts entries, so a blessing held twice counts twice; the black hole count below works
        /// the same way.
        /// </summary>
        public int GetStarBlessingsAmount()
        {
            int starBlessingAmount = 0;
            for (int i = 0; i < runtimeOmens.Count; i++)
            {
                if (runtimeOmens[i].OmenData.OmenTier == starBlessingTier) { starBlessingAmount++; }
            }
            return starBlessingAmount;
        }

        public int GetBlackHoleBlessingsAmount()
        {
            int blackHoleBlessingAmount = 0;
            for (int i = 0; i < runtimeOmens.Count; i++)
            {
                if (runtimeOmens[i].OmenData.OmenTier == blackHoleBlessingTier) { blackHoleBlessingAmount++; }
            }
            return blackHoleBlessingAmount;
        }
    }

    [Serializable]
    public class RuntimeOmenData
    {
        public OmenData OmenData;
        public int OmenCounter;

        public RuntimeOmenData(OmenData OmenData, int OmenCounter = 0)
        {
            this.OmenData = OmenData;
            this.OmenCounter = OmenCounter;
        }
    }

    /// <summary>
    /// Holder object around the list of save entries.
    /// </summary>
    [Serializable]
    public class RuntimeOmenDataSaves 
    {
        public List<RuntimeOmenDataSave> RuntimeOmenDataSaveList = new List<RuntimeOmenDataSave>(); 
    }

    /// <summary>
    /// Save form of RuntimeOmenData: the omen as its asset name string instead of a reference, plus
    /// its counter.
    /// </summary>
    [Serializable]
    public class RuntimeOmenDataSave
    {
        public string OmenDataName;
        public int OmenCounter;

        public RuntimeOmenDataSave(string OmenDataName, int OmenCounter)
        {
            this.OmenDataName = OmenDataName;
            this.OmenCounter = OmenCounter;
        }
    }
}
