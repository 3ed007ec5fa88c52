using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// A die face drawn in the UI: one action, or two actions in the tier's double frame, with the
    /// forge marker on forged faces. Hovering it shows the face's description.
    /// </summary>
    public class DiceFaceInstance2D : ZoomableInstance
    {
        [Header("One Action Components")]
        [SerializeField] private GameObject oneAction;
        [SerializeField] private ActionFaceInstance2D actionFaceInstance;

        [Header("Double Action Components")]
        [SerializeField] private GameObject doubleAction;
        [SerializeField] private Image doubleActionFrame;
        [SerializeField] private ActionFaceInstance2D firstActionFaceInstance;
        [SerializeField] private ActionFaceInstance2D secondActionFaceInstance;

        [Header("Forge Feedback")]
        [SerializeField] private GameObject forgeDiceFace;

        /// <summary>
        /// The die the face belongs to; null for a face shown on its own (forge rewards).
        /// </summary>
        protected Dice dice;
        protected DiceFace diceFace;

        public GameObject ForgeDiceFace => forgeDiceFace;

        public void Initialize(Dice dice, DiceFace diceFace, CompendiumItemState compendiumItemState)
        {
            this.dice = dice;
            this.diceFace = diceFace;

            UpdateDiceFace(compendiumItemState);
        }

        /// <summary>
        /// Redraws the stored face. Values above their base are marked as empowered.
        /// </summary>
        protected void UpdateDiceFace(CompendiumItemState compendiumItemState)
        {
            oneAction.SetActive(!diceFace.EnableSecondAction);
            doubleAction.SetActive(diceFace.EnableSecondAction);

            if (diceFace.EnableSecondAction)
            {
                firstActionFaceInstance.Initialize(diceFace.BattleAction, diceFace.ValueText(diceFace.ModifiedActionValue), diceFace.ActionValueModifier > 0, compendiumItemState);
                secondActionFaceInstance.Initialize(diceFace.SecondBattleAction, diceFace.ValueText(diceFace.SecondModifiedActionValue), diceFace.SecondActionValueModifier > 0, compendiumItemState);

                // A face shown without its die keeps the frame it has.
                if (dice != null)
                {
                    doubleActionFrame.sprite = dice.DiceTier.DoubleActionFrameSprite;
                }
            }
            else
            {
                actionFaceInstance.Initialize(diceFace.BattleAction, diceFace.ValueText(diceFace.ModifiedActionValue), diceFace.ActionValueModifier > 0, compendiumItemState);
            }

            forgeDiceFace.SetActive(diceFace.KeepChanges && compendiumItemState == CompendiumItemState.Discovered);
        }

        public override void InitializeActionDescriptionPanel()
        {
            actionDescriptionPanel.Initialize(diceFace, "", dice, true, diceFace.KeepChanges);
        }
    }
}
