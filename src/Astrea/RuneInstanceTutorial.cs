/*
 * Loops a tutorial rune pointer. On Start it gives the outline image its own copy of the material
 * with a set brightness, then builds an endless DOTween sequence that moves the object to a target
 * and pauses before repeating. The target is either a fixed local position or a world position
 * supplied at runtime. The object destroys itself when the corrupted antiquarian is purified.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

namespace Astrea
{
    public class RuneInstanceTutorial : MonoBehaviour
	{
        [SerializeField] private Image runeOutlineShader;
        [SerializeField] private float defaultOutlineBrightness;

        /// <summary>
        /// Hidden in the inspector when the dynamic target is enabled.
        /// </summary>
        [SerializeField, HideIf("enableDynamicFinalPosition")] private Vector3 finalPosition;
        [SerializeField] private bool enableDynamicFinalPosition;
        [SerializeField] private float animationDuration;
        [SerializeField] private Ease animationEase;
        [SerializeField] private float loopDelay;

        /// <summary>
        /// Read only once, when the sequence is built in Start, so a value set after that does not
        /// change the running loop.
        /// </summary>
        private Vector3 dynamicFinalPosition;       

        public void SetDynamicFinalPosition(Vector3 dynamicFinalPosition)
        {
            this.dynamicFinalPosition = dynamicFinalPosition;
        }

        private void Start()
        {
            // Copying the material keeps the brightness change from reaching other images that
            // share the original material.
            runeOutlineShader.material = Instantiate(runeOutlineShader.material);
            runeOutlineShader.material.SetFloat("_" + "Brightness", defaultOutlineBrightness);

            PlayAnimation();
        }

        private void PlayAnimation()
        {
            var sequence = DOTween.Sequence();

            if (enableDynamicFinalPosition)
            {
                // World-space move through the transform. SetLoops(-1) repeats forever with the
                // default restart loop type, so each pass jumps back to the start position.
                sequence.Append(transform.DOMove(dynamicFinalPosition, animationDuration).SetEase(animationEase));
                sequence.AppendInterval(loopDelay);               
                sequence.SetLoops(-1);
            }
            else
            {
                // Local-space move of the RectTransform, so finalPosition is relative to the
                // parent.
                sequence.Append(GetComponent<RectTransform>().DOLocalMove(finalPosition, animationDuration).SetEase(animationEase));
                sequence.AppendInterval(loopDelay);
                sequence.SetLoops(-1);
            }
        }

        public void OnCorruptedAntiquarianPurified()
        {
            Destroy(gameObject);
        }
    }
}
