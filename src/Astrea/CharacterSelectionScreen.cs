/*
 * Drives the character selection screen. When a character is picked, it sets the current
 * character, spins the old planet out and a pooled new one in, and fades in a mist after a delay.
 * It also rebuilds the Spine preview, swaps an optional astrarium prefab under the preview root,
 * and grows the preview from zero scale. The preview root's x scale is shared state: below 0.1 the
 * preview counts as hidden, so the next pick replays the full entrance. Planets, mists and
 * astrarium instances all come from and return to the PoolHandler. The back button reverses the
 * entrance by shrinking the preview, fading the planet panel out and spinning the planet away.
 */
using DG.Tweening;
using FMOD.Studio;
using GalreNia.Events;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;

namespace Astrea
{
    public class CharacterSelectionScreen : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private PlayerData playerData = null;

        [Header("Components")]
        [SerializeField] private CharacterAvatarSlot[] characterAvatarSlots = null;
        [SerializeField] private SkeletonAnimation previewSpineSkeleton = null;
        [SerializeField] private RectTransform previewSpineRoot = null;
        [SerializeField] private FadeCanvasGroup planetPanelFadeCanvasGroup = null;
        [SerializeField] private GameObject planetCharSelectionScreenPrefab = null;
        [SerializeField] private Transform planetCharSelectionScreenHolder = null;
        [SerializeField] private GameObject planetMistPrefab = null;
        [SerializeField] private Transform planetMistHolder = null;
        [SerializeField] private float planetFadeOutDuration = 0f;
        [SerializeField] private float planetMovementDuration = 0f;
        [SerializeField] private float leavingRotation = 0f;
        [SerializeField] private Ease planetLeavingTweenEase = default;
        [SerializeField] private float mistFadeOutDuration = 0f;
        [SerializeField] private float spawningRotation = 0f;
        [SerializeField] private Ease planetSpawningTweenEase = default;

        [Header("Events")]
        [SerializeField] private VoidEvent OnInitializeCharacterLorePanel = null;
        [SerializeField] private VoidEvent OnCharSelectFXSequencerPlay = null;

        /// <summary>
        /// Current preview scaling tween; it is killed before a new one starts so two scale tweens
        /// never run at once.
        /// </summary>
        private Tween tween = null;
        private GameObject charSelectionAstrariumInstance = null;
        /// <summary>
        /// The planet and mist now on screen, which PlanetOutAnimation reads to send them away.
        /// </summary>
        private GameObject currentPlanetCharSelectionScreen = null;
        private GameObject currentPlanetMist = null;
        /// <summary>
        /// The mist fade-in tween and its delay coroutine; both are cancelled when a new planet
        /// spawns, so only the latest pick's mist appears.
        /// </summary>
        private Tween mistInTween = null;
        private Coroutine delayDoShowMistCoroutine = null;
        /// <summary>
        /// Passed by ref to the SFX handler, so the handler can read and replace the one talking
        /// sound instance it tracks.
        /// </summary>
        private EventInstance characterTalkingEventInstance = default;

        [Header("Spine Scaling Animation")]
        [SerializeField] private Ease tweenEase = Ease.OutBack;
        [SerializeField] private Ease backwardsTweenEase = Ease.InOutQuad;
        [SerializeField] private float tweenDuration = 0.75f;

        [Header("Planet Animation")]
        [SerializeField] private float delayToShowPlanetPanel = 0.2f;
        [SerializeField] private float finalRotation = 226.8f;

        /// <summary>
        /// Gives each avatar slot a reference back to this screen so their buttons can report a
        /// chosen character.
        /// </summary>
        private void Start()
        {
            for (int i = 0; i < characterAvatarSlots.Length; i++)
            {
                characterAvatarSlots[i].Initialize(this);
            }
        }

        public void ChooseCharacterButtonPressed(Character character)
        {
            //preview spine prefab going from 0 to its full scale local position
            //reveal character lore panel and "play" button from top
            if (previewSpineRoot.localScale.x < 0.1f)
            {
                // The planet panel fades in only when the preview was hidden, which is the first
                // pick or a pick after the back button.
                InvokeAlternatives.Invoke(this, delayToShowPlanetPanel, new UnityAction(() =>
                {
                    planetPanelFadeCanvasGroup.Fade(true, null, tweenDuration);
                }));
            }

            // Choosing the same character again while the preview is visible does nothing; a
            // hidden preview always replays the entrance, even for the same character.
            if (playerData.CurrentCharacter != character || previewSpineRoot.localScale.x < 0.1f) // to prevent replaying the animation
            {
                playerData.SetCurrentCharacter(character);

                // When the preview is hidden, the previous planet was already sent away by the
                // back button, so it is not animated out a second time.
                if (previewSpineRoot.localScale.x > 0.1f) //disappears only if is already visible
                {
                    PlanetOutAnimation();
                }
                PlanetInAnimation(character);

                InitializeSpineSkeleton();
                SpawnCharSelectionAstrariumPrefab(character);

                PlayScalingAnimation(false);

                // These events are raised after SetCurrentCharacter, so their listeners read the
                // new current character.
                OnInitializeCharacterLorePanel.Raise();
                OnCharSelectFXSequencerPlay.Raise();

                ReferenceSingleton<SFXHandler>.Instance.PlayOneInstanceOnlySFX(ref characterTalkingEventInstance, character.CharacterSFXData.Talking);
            }
        }

        /// <summary>
        /// Swaps in the current character's skeleton data, clears the old animation state and
        /// reinitializes the skeleton, so the preview shows the new character from a clean state.
        /// </summary>
        private void InitializeSpineSkeleton()
        {
            previewSpineSkeleton.skeletonDataAsset = playerData.CurrentCharacter.AnimationData.SkeletonDataAsset;
            previewSpineSkeleton.ClearState();
            previewSpineSkeleton.Initialize(true, false);
        }

        private void PlanetOutAnimation()
        {
            if (currentPlanetCharSelectionScreen != null)
            {
                var oldPlanetCharSelectionScreen = currentPlanetCharSelectionScreen;
                var currentRotation = oldPlanetCharSelectionScreen.GetComponent<RectTransform>().localEulerAngles.z;
                TweenParams tweenParams = new TweenParams().SetEase(planetLeavingTweenEase).OnComplete(() =>
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(oldPlanetCharSelectionScreen);
                });

                // The screen turns to leavingRotation while its planet pivot turns by the negative
                // of the same angle. The two rotations cancel out, so the pivot keeps its
                // orientation while it travels along the arc.
                oldPlanetCharSelectionScreen.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0f, 0f, leavingRotation), planetMovementDuration, RotateMode.FastBeyond360).SetAs(tweenParams);
                oldPlanetCharSelectionScreen.GetComponent<PlanetCharSelectionScreen>().PlanetPivotRectTransform.DOLocalRotate(new Vector3(0f, 0f, -leavingRotation), planetMovementDuration, RotateMode.Fast).SetAs(tweenParams);
                
                // The mist is taken whenever a planet exists and the field is cleared, so a mist
                // that has not spawned yet, or was already sent away, is skipped.
                var oldPlanetMist = currentPlanetMist;
                currentPlanetMist = null;
                if (oldPlanetMist != null)
                {
                    TweenParams tweenParams2 = new TweenParams().SetEase(planetLeavingTweenEase).OnComplete(() =>
                    {
                        ReferenceSingleton<PoolHandler>.Instance.StoreObject(oldPlanetMist);
                    });

                    oldPlanetMist.GetComponent<PlanetMist>().MistImage.DOFade(0f, mistFadeOutDuration).SetAs(tweenParams2);
                }
            }
        }

        private void PlanetInAnimation(Character character)
        {
            // The new planet starts at spawningRotation, with its pivot set to the opposite angle,
            // then tweens to finalRotation and its negative over planetMovementDuration.
            var currentNewPlanetCharSelectionScreen = ReferenceSingleton<PoolHandler>.Instance.GetObject(planetCharSelectionScreenPrefab.name, planetCharSelectionScreenHolder);
            PlanetCharSelectionScreen planetCharSelectionScreen = currentNewPlanetCharSelectionScreen.GetComponent<PlanetCharSelectionScreen>();
            planetCharSelectionScreen.Initialize(character);
            RectTransform currentNewPlanetCharSelectionScreenRectTransform = currentNewPlanetCharSelectionScreen.GetComponent<RectTransform>();
            currentNewPlanetCharSelectionScreenRectTransform.localEulerAngles = new Vector3(0f, 0f, spawningRotation);
            planetCharSelectionScreen.PlanetPivotRectTransform.localEulerAngles = new Vector3(0f, 0f, -spawningRotation);
            // The new planet becomes current at once, before the mist delay ends, so a quick
            // second pick animates this planet out.
            currentPlanetCharSelectionScreen = currentNewPlanetCharSelectionScreen;

            currentNewPlanetCharSelectionScreenRectTransform.DOLocalRotate(new Vector3(0f, 0f, finalRotation), planetMovementDuration, RotateMode.Fast).SetAs(new TweenParams().SetEase(planetSpawningTweenEase));
            planetCharSelectionScreen.PlanetPivotRectTransform.DOLocalRotate(new Vector3(0f, 0f, -finalRotation), planetMovementDuration, RotateMode.Fast).SetAs(new TweenParams().SetEase(planetSpawningTweenEase));

            // Cancels a mist that is still waiting to spawn and a mist that is still fading in.
            // Because PlanetOutAnimation runs before this, killing the fade-in leaves only the
            // fade-out tween on the old mist.
            if (delayDoShowMistCoroutine != null)
            {
                StopCoroutine(delayDoShowMistCoroutine);
            }

            if (mistInTween != null)
            {
                mistInTween.Kill();
            }
            delayDoShowMistCoroutine = StartCoroutine(DelayDoShowMistCoroutine(character));
        }

        /// <summary>
        /// Waits delayToShowPlanetPanel seconds, then takes a mist from the pool, makes it current
        /// and fades its image to full alpha over planetMovementDuration.
        /// </summary>
        private IEnumerator DelayDoShowMistCoroutine(Character character)
        {
            yield return new WaitForSeconds(delayToShowPlanetPanel);

            // The handle is cleared as soon as the wait ends, so PlanetInAnimation only stops this
            // coroutine while it is still waiting.
            delayDoShowMistCoroutine = null;

            var currentNewPlanetMist = ReferenceSingleton<PoolHandler>.Instance.GetObject(planetMistPrefab.name, planetMistHolder);
            currentPlanetMist = currentNewPlanetMist;
            PlanetMist currentPlanetMistScript = currentNewPlanetMist.GetComponent<PlanetMist>();
            currentPlanetMistScript.Initialize(character);

            if (mistInTween != null)
            {
                mistInTween.Kill();
            }

            mistInTween = currentPlanetMistScript.MistImage.DOFade(1f, planetMovementDuration).SetAs(new TweenParams().SetEase(planetSpawningTweenEase).OnComplete(() =>
                        {
                            // Clearing the reference on completion means later picks do not kill a
                            // tween that has already finished.
                            mistInTween = null;
                        }));
        }

        private void SpawnCharSelectionAstrariumPrefab(Character character)
        {
            // The previous astrarium instance goes back to the pool first, even if the new
            // character has none.
            if(charSelectionAstrariumInstance != null)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(charSelectionAstrariumInstance);
            }

            var enableCharSelectionAstrariumPrefab = character.EnableCharSelectionAstrariumPrefab;
            if (enableCharSelectionAstrariumPrefab)
            {
                var charSelectionAstrariumPrefab = character.CharSelectionAstrariumPrefab;
                
                charSelectionAstrariumInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(charSelectionAstrariumPrefab.name, previewSpineRoot);

                // A null result means no pool exists yet for this prefab, so one is created from
                // the prefab and the request is made again.
                if (charSelectionAstrariumInstance == null)
                {
                    ReferenceSingleton<PoolHandler>.Instance.AddPool(charSelectionAstrariumPrefab);
                    charSelectionAstrariumInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(charSelectionAstrariumPrefab.name, previewSpineRoot);
                }
            }
        }

        /// <summary>
        /// Forward plays grow the preview from zero to the character's SpineFinalScale with
        /// tweenEase. Backward plays shrink it to zero with backwardsTweenEase. The zero scale left
        /// by a backward play is what the hidden checks in ChooseCharacterButtonPressed read.
        /// </summary>
        private void PlayScalingAnimation(bool playBackwards)
        {
            // The preview is moved to the character's own offset before it scales, in both
            // directions.
            previewSpineRoot.anchoredPosition = playerData.CurrentCharacter.SpinePositionOffset;

            if (tween != null && tween.IsPlaying())
            {
                tween.Kill();
            }

            if (!playBackwards)
            {
                // Forward plays always restart from zero scale, with z kept at 1, even if a shrink
                // was half done.
                previewSpineRoot.localScale = new Vector3(0, 0, 1);
            }

            var finalScale = playerData.CurrentCharacter.SpineFinalScale;
            tween = previewSpineRoot.DOScale(playBackwards ? Vector3.zero : finalScale, tweenDuration).SetAs(new TweenParams().SetEase(playBackwards ? backwardsTweenEase : tweenEase));
        }

        /// <summary>
        /// Reverses the selection visuals; the current character stays set, and only the preview
        /// scale marks the screen as hidden.
        /// </summary>
        public void BackButtonLoreToMainPressed()
        {
            PlayScalingAnimation(true);
            planetPanelFadeCanvasGroup.Fade(false, null, planetFadeOutDuration);
            PlanetOutAnimation();
        }
    }
}
