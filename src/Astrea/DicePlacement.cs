using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The spot on a unit where a held die is placed when the unit is targeted. It can show the
    /// placement image (self target) or a question mark (random target).
    /// </summary>
    public class DicePlacement : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private GameObject dicePlacementImage;
        [SerializeField] private GameObject questionMark;

        public void ToggleDicePlacementImage(bool value)
        {
            dicePlacementImage.SetActive(value);
        }

        public void ToggleQuestionMark(bool value)
        {
            questionMark.SetActive(value);
        }
    }
}
