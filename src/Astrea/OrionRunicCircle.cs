/*
 * Drives the Orion runic circle visuals. A corrupted circle starts in the end state, and two
 * animations move a purified circle into that state when the player is fully corrupted or loses a
 * heart. Both animations tween the _TextTween shader float from 0 to 1 on every circle renderer
 * and on the cast circle, and scale the circle renderers to corruptedScale. They differ only in
 * duration and in how the curve is used.
 */
namespace Astrea
{
    using DG.Tweening;
    using NaughtyAttributes;
    using UnityEngine;

    public class OrionRunicCircle : MonoBehaviour
    {
        [Header("Purified Orion")]
        [SerializeField] private float purifiedOrionDefeatedDuration;
        [SerializeField] private AnimationCurve purifiedOrionDefeatedCurve;
        [SerializeField] private float purifiedOrionLoseHeartDuration;
        [SerializeField] private AnimationCurve purifiedOrionLoseHeartCurve;

        [Header("Corrupted Orion")]
        [SerializeField] private bool corruptedOrion = false;
        [SerializeField] private Vector3 corruptedScale;
        [Header("Components")]
        [SerializeField] private SpriteRenderer[] circleSpriteRenderers;
        [SerializeField] private SpriteRenderer castCircle;

        private void Start()
        {
            // Sets the same values the animations end on, so a corrupted circle shows no
            // transition.
            if (corruptedOrion)
            {
                for (int i = 0; i < circleSpriteRenderers.Length; i++)
                {
                    var materialPropertyBlock = new MaterialPropertyBlock();
                    circleSpriteRenderers[i].SetRendererFloat(materialPropertyBlock, "_TextTween", 1);
                    circleSpriteRenderers[i].transform.localScale = corruptedScale;
                }
            }
        }

        /// <summary>
        /// The Button attribute also lets this run from the inspector.
        /// </summary>
        [Button]
        public void OnPlayerCompletelyCorruptedAnimation()
        {
            for (int i = 0; i < circleSpriteRenderers.Length; i++)
            {
                var materialPropertyBlock = new MaterialPropertyBlock();
                StartCoroutine(circleSpriteRenderers[i].TweenFadeRendererFloat(materialPropertyBlock, "_TextTween", 0, 1,
                    purifiedOrionDefeatedDuration, purifiedOrionDefeatedCurve));
                // Scaled with DOTween's default ease; here the curve only shapes the shader fade.
                circleSpriteRenderers[i].transform.DOScale(corruptedScale, purifiedOrionDefeatedDuration);
            }

            var castMaterialPropertyBlock = new MaterialPropertyBlock();
            // The cast circle fades but keeps its scale.
            StartCoroutine(castCircle.TweenFadeRendererFloat(castMaterialPropertyBlock, "_TextTween", 0, 1,
                purifiedOrionDefeatedDuration, purifiedOrionDefeatedCurve));
        }
        
        [Button]
        public void OnPlayerLoseHeartAnimation()
        {
            for (int i = 0; i < circleSpriteRenderers.Length; i++)
            {
                var materialPropertyBlock = new MaterialPropertyBlock();
                StartCoroutine(circleSpriteRenderers[i].TweenFadeRendererFloat(materialPropertyBlock, "_TextTween", 0, 1,
                    purifiedOrionLoseHeartDuration, purifiedOrionLoseHeartCurve));
                // Unlike the defeat animation, this scale tween follows the same curve as the
                // fade.
                circleSpriteRenderers[i].transform.DOScale(corruptedScale, purifiedOrionLoseHeartDuration).SetEase(purifiedOrionLoseHeartCurve);
            }

            var castMaterialPropertyBlock = new MaterialPropertyBlock();
            StartCoroutine(castCircle.TweenFadeRendererFloat(castMaterialPropertyBlock, "_TextTween", 0, 1,
                purifiedOrionLoseHeartDuration, purifiedOrionLoseHeartCurve));
        }
        
        public void OnCorruptedOrionPurified()
        {
            // Removes the whole circle object.
            Destroy(gameObject);
        }
    }
}
