/*
 * A dice-pool button on the battle UI that a player can open only during battle and only when the
 * pool holds dice. The end-of-battle, reward and map state handlers lock it and hide its counter.
 * DisableIfNoDiceOrNotOnBattle turns it back on, and OnEnableDrawPoolAndDiscardCounterText shows
 * the counter again. Shortcut handlers replay the button's click, but only while it is
 * interactable. On Awake it can also take the current character's sprite and offset.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class DiceBagDiscardButton : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Button button;
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private GameObject counterText;

        [Header("Player Data")]
        [SerializeField] private bool customSpritePerCharacter;

        [SerializeField, ShowIf("customSpritePerCharacter")] private PlayerData playerData;
        [SerializeField, ShowIf("customSpritePerCharacter")] private Image buttonImage;

        private void Awake()
        {
            // playerData and buttonImage are only read when customSpritePerCharacter is on. The
            // offset is added to the image's current world position, not assigned.
            if (customSpritePerCharacter && playerData.CurrentCharacter.EnableSprite)
            {
                buttonImage.sprite = playerData.CurrentCharacter.AstrariumSprite;
                buttonImage.transform.position += playerData.CurrentCharacter.AstrariumSpritePositionAdjustment;
            }
        }

        public void DisableIfNoDiceOrNotOnBattle() => button.interactable = !ReferenceSingleton<GameStateManager>.Instance.CurrentGameStateIsNonBattleState() && dicePool.GetDicesAmount() > 0;

        public void OpenDicePanel()
        {
            // This checks only the dice count, not interactable, so it opens the panel even
            // outside battle, unlike TryOpenDicePanel.
            if (dicePool.GetDicesAmount() == 0) return;

            button.onClick.Invoke();
        }
        public void OnTryOpenDrawPoolPanel() => TryOpenDicePanel();

        public void OnTryOpenDiscardPanel() => TryOpenDicePanel();

        private void TryOpenDicePanel()
        {
            // onClick.Invoke runs the listeners without a pointer event. The interactable check
            // keeps these shortcuts from getting past a disabled button.
            if (button.interactable) button.onClick.Invoke();
        }

        public void OnStartPlayerRewardState()
        {
            // All three state handlers do the same thing. Nothing in this class re-enables the
            // button except DisableIfNoDiceOrNotOnBattle.
            counterText.SetActive(false);
            button.interactable = false;
        }

        public void OnStartEndOfBattleState()
        {
            counterText.SetActive(false);
            button.interactable = false;
        }

        public void OnStartMapState()
        {
            counterText.SetActive(false);
            button.interactable = false;
        }

        public void OnEnableDrawPoolAndDiscardCounterText() => counterText.SetActive(true);
    }
}
