/*
 * A ScriptableObject asset that holds the presentation data for one dice tier: icon, name suffix,
 * 2D frame, 3D mesh and prefabs, colours, reward prefab and sound, preview assets, and a
 * localization key. Each enable flag is paired with a field, and ShowIf only hides that field in
 * the inspector. The getters return the field whatever the flag says, and only some flags are
 * exposed so callers can check them. Localized tier text comes from the LocalizationManager
 * singleton, with diceTierID used as the lookup key.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiceTier", menuName = "Data/Battle/Dice System/DiceTier")]
    public class DiceTier : ScriptableObject
    {
        [Header("Tier Icon")]
        [SerializeField] private bool enableTierIcon;
        /// <summary>
        /// TierIcon returns this sprite even when enableTierIcon is off, because the flag only
        /// drives inspector visibility.
        /// </summary>
        [SerializeField] [ShowIf("enableTierIcon")] private Sprite tierIcon;
        public Sprite TierIcon => tierIcon;
        
        [Header("Dice Name")]
        [SerializeField] private int diceNameStarAmount;

        /// <summary>
        /// Appends one "+" per diceNameStarAmount. For example, "Boost" with an amount of 2 gives
        /// "Boost++". Zero or a negative amount returns the name unchanged. The caller's string is
        /// not modified, because += builds a new string.
        /// </summary>
        public string GetDiceNameWithStars(string diceName)
        {
            for (int i = 0; i < diceNameStarAmount; i++)
            {
                diceName += "+";
            }
            return diceName;
        }

        [SerializeField] private bool addDiceStringToTheEndOfName;
        public bool AddDiceStringToTheEndOfName => addDiceStringToTheEndOfName;

        [SerializeField] private bool sentinel;
        public bool Sentinel => sentinel;
        
        [SerializeField] private bool enemy;
        public bool Enemy => enemy;

        #region 2D 
        [Header("2D")]
        [SerializeField] private Sprite doubleActionFramSprite;
        public Sprite DoubleActionFrameSprite => doubleActionFramSprite;
        #endregion

        #region 3D
        [Header("3D")]
        [SerializeField] private Mesh diceMesh;
        public Mesh DiceMesh => diceMesh;

        [SerializeField] private GameObject dice3DPrefab;
        public GameObject Dice3DPrefab => dice3DPrefab;
        #endregion

        #region 3D Dice Trail

        [Header("3D Dice Trail")]
        [SerializeField] private GameObject diceTrailPrefab;
        public GameObject DiceTrailPrefab => diceTrailPrefab;

        #endregion

        #region Misc
        
        [Header("Misc")]
        [SerializeField] private Color diceColor;
        public Color DiceColor => diceColor;

        [SerializeField] private string diceTierID;
        public string DiceTierID => diceTierID;
        
        public string GetLocalizedDiceTier() => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(DiceTierID);

        /// <summary>
        /// Builds a second localization key from the same ID. For example, an ID of "Gold" is
        /// looked up as "GoldDie".
        /// </summary>
        private string DiceTierIDWithDie => diceTierID + "Die";
        
        public string GetLocalizedDiceTierWithDie() => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(DiceTierIDWithDie);

        [SerializeField] private bool enableDiceRewardBackgroundColor;
        /// <summary>
        /// Like the other enable flags, this one only hides the colour in the inspector, and
        /// DiceRewardBackgroundColor returns the colour regardless.
        /// </summary>
        [SerializeField] [ShowIf("enableDiceRewardBackgroundColor")] private Color diceRewardBackgroundColor;
        public Color DiceRewardBackgroundColor => diceRewardBackgroundColor;
        #endregion
        
        #region Reward

        [Header("Reward")]
        [SerializeField] private bool enableRewardPrefab;
        [SerializeField] [ShowIf("enableRewardPrefab")] private GameObject rewardPrefab;
        public GameObject RewardPrefab => rewardPrefab;

        [SerializeField] private bool enableCustomGainDiceSFX;
        /// <summary>
        /// The sound is returned even when the custom flag is off, so EnableCustomGainDiceSFX is
        /// exposed separately for callers to check first.
        /// </summary>
        [SerializeField] [ShowIf("enableCustomGainDiceSFX")] private EventReference gainDiceSFX;
        public bool EnableCustomGainDiceSFX => enableCustomGainDiceSFX;
        public EventReference GainDiceSFX => gainDiceSFX;
        #endregion

        #region Preview

        [Header("Preview")]
        [SerializeField] private Sprite backgroundSprite;
        public Sprite BackgroundSprite => backgroundSprite;
        
        [SerializeField] private bool enableCardDetailPrefab;
        [SerializeField] [ShowIf("enableCardDetailPrefab")] private GameObject cardDetailPrefab;
        public bool EnableCardDetailPrefab => enableCardDetailPrefab;
        public GameObject CardDetailPrefab => cardDetailPrefab;

        #endregion
    }
}
