/*
 * Stages the scene around the shop. Initialize switches between the normal props and the Astrea's
 * Heart props and, for the normal case, sets the area's hole sprites. Unless reward animations are
 * disabled, it also plays the entry. On Astrea's Heart both characters' entry dialogues start
 * together. Elsewhere, Saiph speaks while the antiquarian is moved to the hole start and animated
 * out of it, with a delayed sound. With animations disabled, the antiquarian is simply placed at
 * its final position. Closing plays the matching exit dialogues, waits a set delay and then
 * switches the game to the map state.
 */
using DG.Tweening;
using FMODUnity;
using GalreNia.Events;
using System.Collections;
using UnityEngine;

namespace Astrea
{
	public class ShopScenarioProps : RewardsProp
    {
        [Header("Go To Map Delay")]
        [SerializeField] private float nonAstreasHeartDelayToGoToMap;
        [SerializeField] private float astreasHeartDelayToGoToMap;

        [Header("Hole Sprites")]   
        [SerializeField] private Sprite[] holeSprites;
        [SerializeField] private Sprite[] holeRopeSprites;
        [SerializeField] private Sprite[] holeMaskSprites;

        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler;

        [Header("Components")]
        [SerializeField] private SpriteRenderer shopScenarioPropsSpriteRenderer;
        [SerializeField] private SpriteRenderer holeSpriteRenderer;
        [SerializeField] private SpriteRenderer holeRopeSpriteRenderer;
        [SerializeField] private SpriteMask holeMaskSpriteMask;
        [SerializeField] private GameObject nonLevelFourScenarioProps;
        [SerializeField] private GameObject levelFourScenarioProps;

        [Header("Antiquarian Components")]
        [SerializeField] private Transform antiquarianTransform;
        [SerializeField] private Transform antiquarianFinalPosition;
        [SerializeField] private Transform antiquarianStartPosition;
        [SerializeField] private DOTweenAnimation comingOutOfHoleDoTweenAnimation;
        [SerializeField] private StudioEventEmitter comingOutOfHoleStudioEventEmitter;
        /// <summary>
        /// Seconds after the hole animation restarts before its sound plays.
        /// </summary>
        [SerializeField] private float comingOutOfHoleStudioEventEmitterDelay = 0.4f;
        [SerializeField] private DialogueCaller comingOutOfHoleDialogueCaller;
        [SerializeField] private DialogueCaller antiquarianExitShopDialogueCaller;
        [SerializeField] private DialogueCaller antiquarianEnterShopLevel4DialogueCaller;
        [SerializeField] private DialogueCaller antiquarianExitShopLevel4DialogueCaller;

        [Header("Saiph Components")]
        [SerializeField] private DialogueCaller saiphEnterShopDialogueCaller;
        [SerializeField] private DialogueCaller saiphExitShopDialogueCaller;
        [SerializeField] private DialogueCaller saiphEnterShopLevel4DialogueCaller;
        [SerializeField] private DialogueCaller saiphExitShopLevel4DialogueCaller;

        public void Initialize(Sprite shopScenarioPropsSprite)
        {
            var currentAreaIndex = mapHandler.CurrentAreaIndex;

            nonLevelFourScenarioProps.SetActive(!mapHandler.IsOnAstreasHeart);
            levelFourScenarioProps.SetActive(mapHandler.IsOnAstreasHeart);

            if (!mapHandler.IsOnAstreasHeart)
            {
                // The passed sprite is used only outside Astrea's Heart.
                shopScenarioPropsSpriteRenderer.sprite = shopScenarioPropsSprite;

                holeSpriteRenderer.sprite = holeSprites[currentAreaIndex];
                holeRopeSpriteRenderer.sprite = holeRopeSprites[currentAreaIndex];
                holeMaskSpriteMask.sprite = holeMaskSprites[currentAreaIndex];
            }

            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                if (mapHandler.IsOnAstreasHeart)
                {
                    saiphEnterShopLevel4DialogueCaller.ShowDialogueBoxCheckDelay();
                    antiquarianEnterShopLevel4DialogueCaller.ShowDialogueBoxCheckDelay();
                }
                else
                {
                    saiphEnterShopDialogueCaller.ShowDialogueBoxCheckDelay();

                    // Reset to the start position so each visit begins inside the hole.
                    antiquarianTransform.position = antiquarianStartPosition.position;

                    // The tween restarts one frame after the position reset, and the sound is
                    // timed from that restart.
                    InvokeAlternatives.InvokeAfterFrame(this, () =>
                    {
                        comingOutOfHoleDoTweenAnimation.DORestart();
                        InvokeAlternatives.Invoke(this, comingOutOfHoleStudioEventEmitterDelay, () =>
                        {
                            comingOutOfHoleStudioEventEmitter.Play();
                        });
                    });
                }
            }
            else
            {
                // Without the animation, the antiquarian appears already out of the hole.
                antiquarianTransform.position = antiquarianFinalPosition.position;
            }
        }

        /// <summary>
        /// Starts the dialogue that follows the coming-out animation; nothing in this class calls
        /// it.
        /// </summary>
        public void ComingOutOfHoleAnimationEnded()
        {
            comingOutOfHoleDialogueCaller.ShowDialogueBoxCheckDelay();
        }

        public void OnCloseShopButtonPressed()
        {
            StartCoroutine(OnCloseShopButtonPressedCoroutine());
        }

        private IEnumerator OnCloseShopButtonPressedCoroutine()
        {
            // With animations disabled, both the dialogue and the wait are skipped, and the map
            // state is set at once.
            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                if (mapHandler.IsOnAstreasHeart)
                {
                    saiphExitShopLevel4DialogueCaller.ShowDialogueBoxCheckDelay();
                    antiquarianExitShopLevel4DialogueCaller.ShowDialogueBoxCheckDelay();

                    yield return new WaitForSeconds(astreasHeartDelayToGoToMap);
                }
                else
                {
                    saiphExitShopDialogueCaller.ShowDialogueBoxCheckDelay();

                    antiquarianExitShopDialogueCaller.ShowDialogueBoxCheckDelay();

                    yield return new WaitForSeconds(nonAstreasHeartDelayToGoToMap);
                }
            }

            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.MapState);
        }
    }
}
