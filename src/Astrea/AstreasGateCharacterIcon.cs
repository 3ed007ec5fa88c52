/*
 * Sets up one character rune on the gate from that character's progress. A character that already
 * reached the heart is shown lit at once and gets its champion achievement. The current character,
 * if it has not reached the heart, lights up after a delay with a tween and sound. Any other
 * character stays as it is.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;

namespace Astrea
{
    public class AstreasGateCharacterIcon : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer[] spriteRenderersToTurnOn;
        [SerializeField] private DOTweenAnimation doTweenAnimation;
        [SerializeField] private Character character;
        [SerializeField] private PlayerData playerData;
        [SerializeField] private GameObject characterIconTurnOnVFX;

        /// <summary>
        /// The already-reached check comes first, so a current character that has reached the heart
        /// is lit instantly and is not animated.
        /// </summary>
        public void Initialize(float delayToTurnCharacterIconOn, EventReference turnOnSymbolSFX)
        {
            if (character.CharacterProgression.AstreaHeartReached)
            {
                for (int i = 0; i < spriteRenderersToTurnOn.Length; i++)
                {
                    spriteRenderersToTurnOn[i].SetAlpha(1);
                }
                
                character.CharacterAchievement.ChampionAchievementData.Unlock(true);
            }
            else if (character == playerData.CurrentCharacter)
            {
                InvokeAlternatives.Invoke(this, delayToTurnCharacterIconOn, () => {
                    // Only the VFX object depends on the VFX setting; the tween and the sound
                    // always play.
                    if (ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled())
                        characterIconTurnOnVFX.SetActive(true);
                    
                    doTweenAnimation.DOPlay();
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(turnOnSymbolSFX);
                });
            }
        }
    }
}
