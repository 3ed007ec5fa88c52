/*
 * Draws one die face on a 3D die. SetDiceFace shows either a single action or a pair of actions
 * with a tier-specific frame, or a hidden-face cover, and it sets the forge marker. The two Toggle
 * methods after it act on the face stored there, so SetDiceFace must run first.
 */
using UnityEngine;

namespace Astrea
{
    public class DiceFaceInstance3D : MonoBehaviour
    {
        [Header("One Action Components")]
        [SerializeField] private GameObject oneAction;
        [SerializeField] private ActionFaceInstance3D actionFaceInstance;

        [Header("Double Action Components")]
        [SerializeField] private SpriteRenderer doubleActionFrame;
        [SerializeField] private GameObject doubleAction;
        [SerializeField] private ActionFaceInstance3D firstActionFaceInstance;
        [SerializeField] private ActionFaceInstance3D secondActionFaceInstance;

        [Header("Hide Dice Face Component")]
        [SerializeField] private GameObject hideDiceFace;

        [Header("Forge Feedback")]
        [SerializeField] private GameObject forgeDiceFace;

        private DiceFace diceFace;
        private Color diceColor;

        /// <summary>
        /// Always stores the face, even when it is hidden, so the Toggle methods below can still
        /// read EnableSecondAction later.
        /// </summary>
        public void SetDiceFace(DiceFace diceFace, DiceTier diceTier, bool previewReward, bool hideDiceFace = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            this.diceFace = diceFace;

            ToggleHideDiceFace(hideDiceFace);

            if (!hideDiceFace)
            {
                oneAction.SetActive(!diceFace.EnableSecondAction);
                doubleAction.SetActive(diceFace.EnableSecondAction);

                if (diceFace.EnableSecondAction)
                {
                    // Each action gets its text from diceFace.ValueText of its modified value. The
                    // highlight flag is true only for a modifier above zero, so a modifier of 0 or
                    // less shows unhighlighted.
                    firstActionFaceInstance.Initialize(diceFace.BattleAction, diceFace.ValueText(diceFace.ModifiedActionValue), diceFace.ActionValueModifier > 0, compendiumItemState);
                    secondActionFaceInstance.Initialize(diceFace.SecondBattleAction, diceFace.ValueText(diceFace.SecondModifiedActionValue), diceFace.SecondActionValueModifier > 0, compendiumItemState);
                    doubleActionFrame.sprite = diceTier.DoubleActionFrameSprite;
                }
                else
                {
                    actionFaceInstance.Initialize(diceFace.BattleAction, diceFace.ValueText(diceFace.ModifiedActionValue), diceFace.ActionValueModifier > 0, compendiumItemState);
                }
            }

            // Enemy tiers never show the forge marker. Other tiers show it only when the face has
            // KeepChanges.
            if (diceTier.Enemy)
            {
                forgeDiceFace.SetActive(false);
            }
            else
            {
                // The marker is turned off before being set from KeepChanges. If it was already
                // active and stays on, its Unity disable and enable callbacks therefore run again.
                forgeDiceFace.SetActive(false);
                forgeDiceFace.SetActive(diceFace.KeepChanges);
            }
            diceColor = diceTier.DiceColor;
        }

        public void ToggleHideDiceFace(bool toggle)
        {
            oneAction.SetActive(!toggle);
            doubleAction.SetActive(!toggle);
            hideDiceFace.SetActive(toggle);
            if (toggle)
            {
                forgeDiceFace.SetActive(false);
            }
        }

        /// <summary>
        /// Uses the face stored by SetDiceFace, so calling this before SetDiceFace dereferences a
        /// null face. With two actions, both values are toggled together.
        /// </summary>
        public void ToggleDiceFaceValue(bool toggle)
        {
            if (diceFace.EnableSecondAction)
            {
                firstActionFaceInstance.ToggleActionValue(toggle);
                secondActionFaceInstance.ToggleActionValue(toggle);
            }
            else
            {
                actionFaceInstance.ToggleActionValue(toggle);
            }
        }

        /// <summary>
        /// The same opaque grey tint (0.3 on each RGB channel) is passed to whichever action faces
        /// are in use.
        /// </summary>
        public void ToggleCompanionDice(bool toggle)
        {
            if (diceFace.EnableSecondAction)
            {
                firstActionFaceInstance.ToggleActionFace(toggle, new Color(0.3f, 0.3f, 0.3f, 1f));
                secondActionFaceInstance.ToggleActionFace(toggle, new Color(0.3f, 0.3f, 0.3f, 1f));
            }
            else
            {
                actionFaceInstance.ToggleActionFace(toggle, new Color(0.3f, 0.3f, 0.3f, 1f));
            }
        }
    }
}
