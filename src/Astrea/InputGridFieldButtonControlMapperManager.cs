/*
 * Draws one field of the control mapper grid: either a glyph sprite with its label hidden or a
 * default key sprite with the text label shown. It also exposes the Rewired action element map id
 * held by the field's InputFieldInfo, which is used to look up its binding.
 */
using Rewired.UI.ControlMapper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea {
    
    public class InputGridFieldButtonControlMapperManager : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private InputFieldInfo inputFieldInfo;
        [SerializeField] private Image image;
        [SerializeField] private TextMeshProUGUI textMeshPro;
        [SerializeField] private Button button;
        
        [Header("Default Sprites")]
        [SerializeField] private Sprite keyboardKeySpriteDefault;

        public TextMeshProUGUI TextMeshPro => textMeshPro;

        /// <summary>
        /// A non-null sprite replaces the label. A null sprite shows the default key sprite and the
        /// label, whose text the caller sets.
        /// </summary>
        public void UpdateButton(Sprite sprite)
        {
            if (sprite)
            {
                image.sprite = sprite;
                textMeshPro.enabled = false;
            }
            else
            {
                image.sprite = keyboardKeySpriteDefault;
                textMeshPro.enabled = true;
            }
        }

        public void SetScale(Vector3 newScale)
        {
            // Scales only the image, not the button or the label.
            image.transform.localScale = newScale;
        }

        /// <summary>
        /// Also hides the label. EnableButton shows it again.
        /// </summary>
        public void DisableButton()
        {
            textMeshPro.enabled = false;
            button.interactable = false;
        }
        
        public void EnableButton()
        {
            textMeshPro.enabled = true;
            button.interactable = true;
        }

        public int GetActionElementMapId()
        {
            return inputFieldInfo.actionElementMapId;
        }
    }
}
