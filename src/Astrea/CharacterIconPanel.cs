/*
 * Picks the player's clan icon and its glow according to Astrea progress. Defeating Astrea ranks
 * above reaching Astrea's Heart, and both rank above the plain icon. Start draws the icon from
 * saved progress. The two event handlers force one of the states true so the icon can update
 * before the saved data reflects the change.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class CharacterIconPanel : MonoBehaviour
    {
        [SerializeField] private PlayerData playerData = null;

        [SerializeField] private Image characterIcon = null;
        [SerializeField] private Image characterIconGlow = null;
        [SerializeField] private Image characterIconTexturedShader = null;

        /// <summary>
        /// On the character selection screen the glow uses a separate anchor position and is
        /// enlarged by the multiplier below.
        /// </summary>
        [SerializeField] private bool characterSelectionScreen = false;
        [SerializeField, ShowIf(nameof(characterSelectionScreen))]
        private float characterIconGlowSizeMultiplier = 1.83f;

        #region Unity Functions

        private void Start()
        {
            UpdateCharacterIcon(false, false);
        }

        #endregion

        /// <summary>
        /// The force flags are ORed with saved progress, so they can turn a state on but never off.
        /// </summary>
        public void UpdateCharacterIcon(bool forceAstreaHeartReached, bool forceAstreaDefeated)
        {
            Character currentCharacter = playerData.CurrentCharacter;

            // Without a base clan icon the whole update is skipped and the current images stay as
            // they are.
            if (currentCharacter.ClanIconSprite)
            {
                bool isAstreaHeartReached = forceAstreaHeartReached || playerData.CurrentCharacterProgression.AstreaHeartReached;
                bool isAstreaDefeated = forceAstreaDefeated || playerData.CurrentCharacter.CharacterAchievement.HeroAchievementData.IsUnlocked();

                Sprite characterSprite = null;

                // Hidden first and re-enabled only in the defeated branch, so it never lingers
                // from an earlier call.
                characterIconTexturedShader.gameObject.SetActive(false);

                if (isAstreaDefeated || isAstreaHeartReached)
                {
                    characterIconGlow.gameObject.SetActive(true);

                    characterIconGlow.rectTransform.anchoredPosition = characterSelectionScreen ? currentCharacter.ClanIconGlowSpritePositionCharSelectScreen : currentCharacter.ClanIconGlowSpritePosition;
                    characterIconGlow.rectTransform.sizeDelta = Vector2.one * currentCharacter.ClanIconGlowSpriteSize;

                    if (characterSelectionScreen)
                    {
                        // Example: ClanIconGlowSpriteSize 100 gives sizeDelta (100, 100), and on
                        // the selection screen 1.83 × 100 gives (183, 183).
                        characterIconGlow.rectTransform.sizeDelta *= characterIconGlowSizeMultiplier;
                    }
                }

                // Defeat is checked first, so when both states are true the defeated sprites, the
                // 0.8 glow alpha and the textured overlay win.
                if (isAstreaDefeated)
                {
                    characterSprite = currentCharacter.ClanIconAstreaDefeatedSprite;
                    characterIconGlow.sprite = currentCharacter.ClanIconAstreaDefeatedGlowSprite;
                    characterIconGlow.SetAlpha(0.8f);
                    characterIconTexturedShader.gameObject.SetActive(true);
                    characterIconTexturedShader.sprite = currentCharacter.ClanIconAstreaDefeatedSprite;
                }
                else if (isAstreaHeartReached)
                {
                    characterSprite = currentCharacter.ClanIconAstreaHeartReachedSprite;
                    characterIconGlow.sprite = currentCharacter.ClanIconAstreaHeartReachedGlowSprite;
                    characterIconGlow.SetAlpha(1f);
                }
                else
                {
                    // The glow is hidden only here, so it shows in both progressed states.
                    characterIconGlow.gameObject.SetActive(false);
                    characterSprite = currentCharacter.ClanIconSprite;
                }

                characterIcon.sprite = characterSprite;
            }
        }

        #region Events

        /// <summary>
        /// Event hook that redraws as if the Heart had just been reached, without waiting for the
        /// saved progress.
        /// </summary>
        public void OnUpdateCharacterIconAstreaHeartReached()
        {
            UpdateCharacterIcon(true, false);
        }

        public void OnUpdateCharacterIconAstreaDefeated()
        {
            UpdateCharacterIcon(false, true);
        }

        #endregion
    }
}
