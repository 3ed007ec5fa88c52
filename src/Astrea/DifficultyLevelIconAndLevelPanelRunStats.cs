using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Object that contains the icon of the difficulty level as well as the level number
    /// </summary>
    public class DifficultyLevelIconAndLevelPanelRunStats : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI difficultyLevelTMP = null;
        [SerializeField] private Sprite normalDifficultySprite = null;
        [SerializeField] private Sprite hiddenDifficultySprite = null;
        [SerializeField] private Image difficultyLevelImage = null;
        [SerializeField] private DifficultyLevel difficultyLevel = null;

        public void Populate(int level)
        {
            // Level 0 or below means no difficulty, so the icon is hidden.
            if (level <= 0)
            {
                gameObject.SetActive(false);
                return;
            }

            // The last index in DifficultyLevelDatas is the hidden level, shown as "?". For
            // example, 8 entries make level 7 the hidden one.
            if (level == difficultyLevel.DifficultyLevelDatas.Length - 1) //last element is only available during hidden bonus
            {
                difficultyLevelTMP.text = "?";
                difficultyLevelImage.sprite = hiddenDifficultySprite;
            }
            else
            {
                difficultyLevelTMP.text = level.ToString();
                difficultyLevelImage.sprite = normalDifficultySprite;
            }

            gameObject.SetActive(true);
        }
    }
}
