/*
 * Shows the antiquarian's reaction when a shop item is pressed. It compares the player's gold with
 * that item's cost, then starts either a confirm dialogue or a not-enough-money dialogue on the
 * shared unit dialogue. The confirm buttons are shown only when the player can pay, and both the
 * confirm and the close handlers hide the dialogue box.
 */
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class DialogueAntiquarianShopUI : MonoBehaviour
    {
        [Header("Dialogues")]
        [SerializeField] private DialogueData antiquarianShopUIConfirmDialogueData;
        [SerializeField] private DialogueData antiquarianShopUINoMoneyDialogueData;
        [Header("Player Data")]
        [SerializeField] private PlayerData playerData;
        [Header("Components")]
        [SerializeField] private UnitDialogue unitDialogue;
        [SerializeField] private GameObject confirmButtonHolder;

        public void OnShopItemInstanceRewardButtonPressed(GameObject gameObject)
        {
            // The passed object must carry a ShopItemInstance. Equal gold and cost counts as
            // affordable, so 50 gold against a cost of 50 opens the confirm dialogue.
            var costCheck = playerData.CurrentGold >= gameObject.GetComponent<ShopItemInstance>().GetCost();
            if (costCheck) {
                unitDialogue.Initialize(antiquarianShopUIConfirmDialogueData);
            }
            else {
                // Not Enough Money
                unitDialogue.Initialize(antiquarianShopUINoMoneyDialogueData);
            }
            // Set after the chosen dialogue is initialized: centred for the confirm prompt,
            // left-aligned for the no-money text.
            unitDialogue.DialogueBoxGameObject.DialogueText.alignment = costCheck ? TextAlignmentOptions.Center : TextAlignmentOptions.Left;
            confirmButtonHolder.SetActive(costCheck);
            // The second argument is true only when the player cannot pay.
            unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.DIALOGUE, !costCheck);
        }

        public void OnConfirmRewardButtonPressed()
        {
            unitDialogue.HideDialogueBox();
        }

        public void OnCloseShopButtonPressed()
        {
            unitDialogue.HideDialogueBox();
        }
    }
}
