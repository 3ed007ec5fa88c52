using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// One kind of line of the end-of-run score, for example a battle won: its localized name and
    /// the XP each occurrence is worth.
    /// </summary>
    [CreateAssetMenu(fileName = "ScoreXPItemData", menuName = "Data/Progression/ScoreXPItemData")]
    public class ScoreXPItemData : ScriptableObject
    {
        [Header("Score XP Item")]
        [SerializeField] private string scoreXPItemNameID;
        [SerializeField] private int scoreXP;

        public string GetLocalizedName()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(scoreXPItemNameID);
        }

        public int GetScoreXP(int amount)
        {
            return scoreXP * amount;
        }
    }
}
