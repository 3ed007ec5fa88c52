/*
 * Shows one die face in 3D as a sprite and a TextMeshPro value, tinted from the action's data, or
 * as a black icon with a black "?" when the compendium state is not Discovered. Initialize stores
 * the action and computes the default colors before it sets the sprite and text, because both
 * setters read those colors. ToggleActionFace later switches between the stored defaults and a
 * disabled color that the caller passes in.
 */
using Astrea.BattleActions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class ActionFaceInstance3D : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] SpriteRenderer actionImage;
        [SerializeField] TextMeshPro actionValue;

        /// <summary>
        /// Kept for the sprite override in SetBattleActionSprite and for the action name that
        /// GetColor logs.
        /// </summary>
        BattleAction battleAction;

        Color defaultActionImageColor;
        Color actionValueDefaultColor;

        void Awake()
        {
            // Writes the render queue on the font's shared material, so every text that uses that
            // material gets it, not only this instance.
            actionValue.fontSharedMaterial.renderQueue = 3102;
        }

        public void Initialize(BattleAction battleAction, string actionAmount, bool empowered, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            this.battleAction = battleAction;
            BaseBattleActionData baseBattleActionData = battleAction.BaseBattleActionData;

            SetDefaultColors(baseBattleActionData);
            SetBattleActionSprite(baseBattleActionData, compendiumItemState);
            SetActionValue(actionAmount, empowered, compendiumItemState);
        }

        private Color GetColor(BaseBattleActionData baseBattleActionData)
        {
            Color c;
            // The color reference is used only when it is enabled and assigned. An enabled but
            // null reference logs a message and falls back to ActionColor, the same value used
            // when the reference is disabled.
            if (baseBattleActionData.EnableColorReference)
            {
                if (baseBattleActionData.colorReference != null)
                {
                    c = baseBattleActionData.colorReference.Value;
                }
                else
                {
                    Debug.LogFormat("------ baseBattleActionData.colorReference is NULL. Action Name: {0}. FallBack to baseBattleActionData.ActionColor -----", battleAction.name);
                    c = baseBattleActionData.ActionColor;
                }
            }
            else
            {
                c = baseBattleActionData.ActionColor;
            }

            return c;
        }

        private void SetDefaultColors(BaseBattleActionData baseBattleActionData)
        {
            var color = GetColor(baseBattleActionData);

            // The icon is tinted only when ApplyColorToActionIcon is set and is otherwise left
            // white; the value text always takes the action color.
            defaultActionImageColor = baseBattleActionData.ApplyColorToActionIcon ? color : Color.white;
            actionValueDefaultColor = GetColor(baseBattleActionData);
        }

        private void SetBattleActionSprite(BaseBattleActionData baseBattleActionData, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            // A sprite set on the action overrides the data's default sprite; the Unity object
            // check also treats a destroyed sprite as missing.
            if (!battleAction.BattleActionSprite)
            {
                actionImage.sprite = baseBattleActionData.ActionSprite;
            }
            else
            {
                actionImage.sprite = battleAction.BattleActionSprite;
            }
            
            if (compendiumItemState == CompendiumItemState.Discovered)
            {
                actionImage.color = defaultActionImageColor;
            }
            else //Undiscovered or Locked
            {
                actionImage.color = Color.black;
            }
        }

        private void SetActionValue(string actionAmount, bool empowered, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            // Empowered values get a caret, so "3" becomes "3^"; an undiscovered face shows only
            // "?", which hides the marker.
            if (empowered)
            {
                actionAmount += "^";
            }

            if (compendiumItemState == CompendiumItemState.Discovered)
            {
                actionValue.SetText(actionAmount, true);
                actionValue.color = actionValueDefaultColor;
            }
            else
            {
                actionValue.SetText("?", true);
                actionValue.color = Color.black;
            }
        }

        public void ToggleActionValue(bool toggle)
        {
            actionValue.gameObject.SetActive(toggle);
        }

        public void ToggleActionFace(bool toggle, Color disabledColor)
        {
            // Passing true restores the colors from SetDefaultColors, not the black used for
            // undiscovered faces.
            actionImage.color = toggle ? defaultActionImageColor : disabledColor;
            actionValue.color = toggle ? actionValueDefaultColor : disabledColor;
        }
    }
}
