/*
 * Fills a UI icon and its value label from a battle action. Initialize picks the sprite, colour
 * and text, then stores the action and its resolved default colour. ToggleActionFace later reads
 * both stored values to restore the enabled look, so Initialize must run before it. Undiscovered
 * compendium entries are drawn as a black icon with a black "?" in place of the amount.
 */
using Astrea.BattleActions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class ActionFaceInstance2D : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Image actionImage;
        [SerializeField] private TextMeshProUGUI actionValue;

        /// <summary>
        /// Resolved once in Initialize and reused by ToggleActionFace, so both paths tint the icon
        /// with the same colour.
        /// </summary>
        private Color defaultColor;
        private BattleAction battleAction;
        
        public void Initialize(BattleAction battleAction, string actionAmount,
            bool empowered, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            if (battleAction == null)
            {
                Debug.LogError(battleAction);
            }
            var baseBattleActionData = battleAction.BaseBattleActionData;
            this.battleAction = battleAction;
            if (baseBattleActionData == null)
            {
                Debug.LogError("ActionFaceInstance2D baseBattleActionData: " + baseBattleActionData);
            }
            // When the colour reference is enabled, its value overrides the plain action colour
            // for both the icon and the label.
            defaultColor = baseBattleActionData.EnableColorReference ?
                baseBattleActionData.colorReference.Value : baseBattleActionData.ActionColor;
            if (actionImage == null)
            {
                Debug.LogError("ActionFaceInstance2D actionImage: " + actionImage);
            }
            if (actionValue == null)
            {
                Debug.LogError("ActionFaceInstance2D actionValue: " + actionValue);
            }
            if (battleAction == null)
            {
                Debug.LogError("ActionFaceInstance2D battleAction: " + battleAction);
            }

            // Unity's object-to-bool check: when no per-action sprite is assigned, the base data's
            // sprite is shown instead.
            if (!battleAction.BattleActionSprite)
            {
                actionImage.sprite = baseBattleActionData.ActionSprite;
            }
            else
            {
                if (battleAction.BattleActionSprite == null)
                {
                    Debug.LogError("ActionFaceInstance2D BattleActionSprite: " + battleAction.BattleActionSprite);
                }
                actionImage.sprite = battleAction.BattleActionSprite;
            }

            // A discovered icon is tinted only if the data asks for it and is white otherwise; an
            // undiscovered one becomes a black silhouette.
            if (compendiumItemState == CompendiumItemState.Discovered)
            {
                actionImage.color = baseBattleActionData.ApplyColorToActionIcon ? defaultColor : Color.white;
            }
            else
            {
                actionImage.color = Color.black;
            }
            // Empowered amounts get a caret, so "3" becomes "3^". The marker is hidden along with
            // the amount when the entry is undiscovered.
            if (empowered)
            {
                actionAmount += "^";
            }
            
            if (compendiumItemState == CompendiumItemState.Discovered)
            {
                actionValue.color = defaultColor;
                actionValue.SetText(actionAmount);
            }
            else
            {
                actionValue.color = Color.black;
                actionValue.SetText("?");
            }
        }

        /// <summary>
        /// An enabled face gets the same tint a discovered face gets in Initialize, whatever its
        /// compendium state; a disabled face takes the caller's colour. Only the icon changes here,
        /// never the label.
        /// </summary>
        public void ToggleActionFace(bool toggle, Color disabledColor)
        {
            actionImage.color = toggle ?
                battleAction.BaseBattleActionData.ApplyColorToActionIcon ? defaultColor : Color.white :
                disabledColor;
        }
        
        public void ToggleActionValue(bool toggle)
        {
            actionValue.gameObject.SetActive(toggle);
        }
    } 
}
