/*
 * Shows the locked Orion slot on the gate. The slot either plays its unlocking animation, removes
 * itself, or stays as it is, depending on how many characters have reached Astrea's heart.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;

namespace Astrea
{
    public class BlockedOrionSlot : MonoBehaviour
    {
        [SerializeField] private DOTweenAnimation doTweenAnimation;
        [SerializeField] private PlayerProgressionData playerProgressionData;
        [SerializeField] private DOTweenAnimation blockedOrionSlotOrbsMovingVFXDoTweenAnimation;
        [SerializeField] private EventReference orionLockOpeningAndOrbsMovingSFX;
        [SerializeField] private float delayToPlayOrionLockOpeningAndOrbsMovingSFX;
        
        /// <summary>
        /// The first test matches the Orion branch in AstreasGate.Start. When it holds, the sound
        /// delay starts counting only after the outer delay. For example, delays of 1 and 0.5 put
        /// the sound at 1.5 seconds.
        /// </summary>
        public void Initialize(float delayToBlockedOrionSlotUnlockingAnimation)
        {
            if (playerProgressionData.AllCharactersButOrionAndCurrentCharacterReachedAstreaHeart() && !playerProgressionData.IsOrionUnlocked)
            {
                InvokeAlternatives.Invoke(this, delayToBlockedOrionSlotUnlockingAnimation, () => {
                    // The VFX object is activated before its tween plays, and only when VFX are
                    // enabled.
                    if (ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled())
                    {
                        blockedOrionSlotOrbsMovingVFXDoTweenAnimation.gameObject.SetActive(true);
                        blockedOrionSlotOrbsMovingVFXDoTweenAnimation.DOPlay();
                    }

                    doTweenAnimation.DOPlay();

                    InvokeAlternatives.Invoke(this, delayToPlayOrionLockOpeningAndOrbsMovingSFX, () => {
                        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(orionLockOpeningAndOrbsMovingSFX);
                    });
                });
            }        
            else if (playerProgressionData.AllCharactersButOrionReachedAstreaHeart())
            {
                Destroy(gameObject);
            }
        }
    }
}
