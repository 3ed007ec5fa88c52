/*
 * Shows one tier's icon and count in the tier summary. Initialize sets the icon once, and Populate
 * hides the entry when the count is zero and shows the number otherwise.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    public class DiceTierAmountInstance : MonoBehaviour
    {
        #region FIELDS

        [SerializeField] private Image diceTierImage;
        [SerializeField] private TextMeshProUGUI diceTierAmountText;

        #endregion

        #region METHODS

        public void Initialize(DiceTier diceTier)
        {
            diceTierImage.sprite = diceTier.TierIcon;
        }

        public void Populate(int diceTierAmount)
        {
            // A zero count hides the whole entry, which is how tiers without dice drop out of the
            // summary layout.
            if(diceTierAmount == 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);

                diceTierAmountText.SetText(diceTierAmount.ToString());
            }
        }

        #endregion
    }
}
