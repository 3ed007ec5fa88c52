/*
 * Stages a character unlock cutscene. Start hides the skeleton, shadow, runic circles and cast
 * circle. StartOrionCrystalRemoveAnimation fades all of these in while fading the crystal out over
 * one shared duration and curve, moves the orb under the orbs holder, and unlocks the next
 * dialogue 2 seconds after the fade. FirstDialogueSequenceEnded sends the orb toward the character
 * and plays the decrystallizing sound after a short delay. SecondDialogueSequenceEnded stops the
 * music and opens the unlocked-character panel.
 */
using DG.Tweening;
using UnityEngine;

namespace Astrea
{
    public class OrionUnlockCutscene : MonoBehaviour
    {
        [Header("Orion Fade In Animation")]
        [SerializeField]
        private float fadeInCircleDuration;
        [SerializeField]
        private AnimationCurve fadeInCircleCurve;

        [Header("Orion Skeleton Components")]
        [SerializeField]
        private MeshRenderer orionSpineMeshRenderer;
        [SerializeField]
        private SpriteRenderer shadowSpriteRenderer;

        [Header("Orion Runic Circle Components")]
        [SerializeField]
        private SpriteRenderer[] circleSpriteRenderers;
        [SerializeField]
        private SpriteRenderer castCircle;

        [Header("Crystallized Orion Components")]
        [SerializeField]
        private SpriteRenderer crystallizedOrion;
        [SerializeField]
        private UnitDialogue orionUnitDialogue;

        [Header("Orion Unlock VFX")]
        [SerializeField]
        private GameObject orionDecrystallyzingVFX;

        [Header("Karmic Orb Component")]
        [SerializeField]
        private Transform karmicOrbTransform;
        [SerializeField]
        private Transform orbsHolder;

        [Header("Orion Unlocked UI Animation")]
        [SerializeField]
        private UnlockablesPanel unlockablesPanel;
        [SerializeField]
        private Character orionCharacter;

        [Header("Dialogue Handler")]
        [SerializeField]
        private DialogueHandler dialogueHandler;

        [Header("First Dialogue Ended")]
        [SerializeField]
        private DOTweenAnimation karmicOrbInstanceMoveToOrion;
        [SerializeField]
        private float delayToPlayOrionReceivingLastOrbAndDecrystallyzingSFX = 0.1f;
        [SerializeField]
        private FMODUnity.EventReference orionReceivingLastOrbAndDecrystallyzingSFX;

        /// <summary>
        /// Property block for the skeleton mesh renderer, created in Start and reused by the
        /// fade-in.
        /// </summary>
        private MaterialPropertyBlock materialPropertyBlock;

        void Start()
        {
            // Takes the dialogue box position and talking sound from the unlocked character.
            orionUnitDialogue.Initialize(orionCharacter);
            materialPropertyBlock = new MaterialPropertyBlock();
            orionSpineMeshRenderer.SetAlpha(0, materialPropertyBlock);
            shadowSpriteRenderer.SetAlpha(0);
            // Each circle gets its own property block with its "_SpriteAlpha" float set to 0.
            for (int i = 0; i < circleSpriteRenderers.Length; i++)
            {
                MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
                circleSpriteRenderers[i].SetRendererFloat(materialPropertyBlock, "_SpriteAlpha", 0);
            }
            castCircle.SetAlpha(0);
        }

        public void StartOrionCrystalRemoveAnimation()
        {
            orionDecrystallyzingVFX.SetActive(true);
            // Most fades run on the shared coroutine handler, but the circle fades run on this
            // component and stop if it is disabled or destroyed.
            ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.StartCoroutine(orionSpineMeshRenderer.FadeSprite(materialPropertyBlock, 1.0f, fadeInCircleDuration, fadeInCircleCurve));
            ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.StartCoroutine(shadowSpriteRenderer.FadeSprite(1.0f, fadeInCircleDuration, fadeInCircleCurve));
            for (int i = 0; i < circleSpriteRenderers.Length; i++)
            {
                MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
                StartCoroutine(circleSpriteRenderers[i].TweenFadeRendererFloat(materialPropertyBlock, "_SpriteAlpha", 0f, 1f, fadeInCircleDuration, fadeInCircleCurve));
            }
            ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.StartCoroutine(castCircle.FadeSprite(1.0f, fadeInCircleDuration, fadeInCircleCurve));
            // The crystal fades to 0 over the same duration and curve as everything fading in.
            ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.StartCoroutine(crystallizedOrion.FadeSprite(0f, fadeInCircleDuration, fadeInCircleCurve));

            karmicOrbTransform.SetParent(orbsHolder);

            // Dialogue resumes 2 seconds after the fade: a duration of 1.5 unlocks it at 3.5
            // seconds.
            this.Invoke(fadeInCircleDuration + 2, () =>
            {
                dialogueHandler.UnlockAndPlayNextDialogue();
            });
        }

        public void FirstDialogueSequenceEnded()
        {
            karmicOrbInstanceMoveToOrion.DOPlay();
            // The sound waits this delay, 0.1 seconds by default, after the orb tween starts.
            this.Invoke(delayToPlayOrionReceivingLastOrbAndDecrystallyzingSFX, () =>
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(orionReceivingLastOrbAndDecrystallyzingSFX);
            });
        }

        public void SecondDialogueSequenceEnded()
        {
            BackgroundMusic.instance.OnStopCurrentBGM();
            // The current music is stopped before the panel shows only the character-unlocked
            // view.
            unlockablesPanel.InitializeCharacterUnlockedOnly(orionCharacter);
        }
    }
}
