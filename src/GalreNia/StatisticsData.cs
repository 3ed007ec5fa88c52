using Astrea;
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Each asset stores one JSON entry per character under characterName + key + "Data"; an empty
    /// name holds the all-characters value. For key "Wins" and character "A" the entry is
    /// "AWinsData".
    /// </summary>
    public abstract class StatisticsData : ScriptableObject
    {
        [Header("Debug")]
        [SerializeField] protected Character debugCharacter;

        [Header("Datas")]
        [SerializeField] protected SaveSystem saveSystem;
        [Header("Infos")]
        [SerializeField] protected string ID;
        [SerializeField] protected string key;
        /// <summary>
        /// If true the text localization will use the result of the custom layout
        /// </summary>
        [SerializeField] private bool enableCustomName;
        /// <summary>
        /// If you choose the custom fixed name, you need to add it the ID of the LocalizationString
        /// </summary>
        [SerializeField, ShowIf("enableCustomName")] private StatisticsCustomName statisticsCustomName;
        [Header("Hidden")]
        [SerializeField] private bool enableAchievementDataHiddenHandler;
        [SerializeField, ShowIf("enableAchievementDataHiddenHandler")] private AchievementDataHiddenHandler achievementDataHiddenHandler;

        [SerializeField] protected GalreNia.Variables.ColorReference colorTMP;

        protected string jsonValueSerialized;

        /// <summary>
        /// Returns the data value in string.
        /// </summary>
        public abstract string GetValue();

        /// <summary>
        /// Subclasses copy data to and from jsonValueSerialized; the base class does the storage.
        /// </summary>
        protected abstract void SerializeValue();
        protected abstract void DeserializeValue();
        public abstract void Clear();

        public string GetID()
        {
            return ID;
        }

        public bool EnableCustomName { get { return enableCustomName; } }

        /// <summary>
        /// Never hidden unless the handler is enabled.
        /// </summary>
        protected bool IsHidden()
        {
            if (enableAchievementDataHiddenHandler == true)
            {
                return achievementDataHiddenHandler.IsHidden();
            }

            return false;
        }

        /// <summary>
        /// Uses the custom name layotut, if not, it will use the default localization name.
        /// </summary>
        public virtual string GetCustomName()
        {
            if (IsHidden() == true)
                return "??????";

            if (enableCustomName == true)
                return statisticsCustomName.GetCustomName(this);

            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ID);
        }

        /// <summary>
        /// Returns the data value color for TMP.
        /// </summary>
        public Color GetColor()
        {
            return colorTMP.Value;
        }

        /// <summary>
        /// Set your data to clear status, then load your data.
        /// </summary>
        public void LoadStatisticsData(string characterName, bool debug = false)
        {
            // An empty key turns loading and saving into no-ops.
            if (key == "")
                return;

            // Clearing first means fields absent from the stored JSON keep their cleared values,
            // since FromJsonOverwrite leaves them untouched.
            Clear();
            jsonValueSerialized = "";

            if (saveSystem.HasStatistics(characterName + key + "Data"))
                saveSystem.LoadStatistics(characterName + key + "Data", ref jsonValueSerialized, debug);

            DeserializeValue();
        }

        /// <summary>
        /// Save your data.
        /// </summary>
        public void SaveStatisticsData(string characterName, bool debug = false)
        {
            if (key == "")
                return;

            SerializeValue();
            saveSystem.SaveStatistics(characterName + key + "Data", ref jsonValueSerialized, debug);
        }

        /// <summary>
        /// Delete your save file.
        /// </summary>
        public void DeleteStatisticsData(string characterName)
        {
            // No empty-key check here, unlike load and save.
            if (saveSystem != null)
                saveSystem.DeleteStatistics(characterName + key + "Data");
        }
    }
}
