using System;
using System.Collections;
using DG.Tweening;
using Febucci.UI;
using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// A speech box: it pops in, types its line, and pops out. A box can be a fixed object of the
    /// scene (deactivated when hidden) or a pooled prefab (returned to the pool when hidden).
    /// </summary>
    public class DialogueBox : MonoBehaviour
    {
        [Header("Show Then Hide")]
        [SerializeField] private float timeToHideDialogueBox = 3f;

        [Header("Animation")]
        [SerializeField] private float showDuration = 0.2f;
        [SerializeField] private Ease showEase = Ease.OutBack;
        [SerializeField] private float hideDuration = 0.15f;
        [SerializeField] private Ease hideEase = Ease.InBack;

        [Header("Components")]
        [SerializeField] private Transform dialogueBoxHolder;
        [SerializeField] private Transform frameTransform;
        [SerializeField] private GameObject defaultFrame;
        [SerializeField] private GameObject warningFrame;
        [SerializeField] private TMP_Text dialogueText;
        [SerializeField] private TextAnimatorPlayer textAnimatorPlayer;

        private bool textShowed;
        private bool dialogueBoxShowed;
        private Coroutine hideDialogueBoxCoroutine;

        public TMP_Text DialogueText => dialogueText;
        /// <summary>
        /// True once the typewriter has shown the whole line.
        /// </summary>
        public bool TextShowed => textShowed;
        public float TimeToHideDialogueBox => timeToHideDialogueBox;

        private void Awake()
        {
            textAnimatorPlayer.onTextShowed.AddListener(OnTextShowed);
        }

        /// <summary>
        /// A box deactivated or pooled mid-animation comes back hidden, so its next line pops it
        /// in again.
        /// </summary>
        private void OnDisable()
        {
            dialogueBoxHolder.DOKill();
            hideDialogueBoxCoroutine = null;
            dialogueBoxShowed = false;
        }

        /// <summary>
        /// An inverted box mirrors its frame, so its tail points the other way (the text is not
        /// mirrored); a warning box uses the warning frame.
        /// </summary>
        public void Initialize(bool inverted, bool warning)
        {
            Vector3 frameScale = frameTransform.localScale;
            frameTransform.localScale = new Vector3(inverted ? -Mathf.Abs(frameScale.x) : Mathf.Abs(frameScale.x),
                frameScale.y, frameScale.z);

            defaultFrame.SetActive(!warning);
            warningFrame.SetActive(warning);
        }

        /// <summary>
        /// Shows the box if hidden (activating it too) and types the line. The box stays until it
        /// is hidden or given another line.
        /// </summary>
        public void PopulateShowDialogueBox(string dialogueString)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            StopHideDialogueBoxCoroutine();

            if (!dialogueBoxShowed)
            {
                ShowDialogueBoxAnimation();
            }

            textShowed = false;
            textAnimatorPlayer.ShowText(dialogueString);
        }

        /// <summary>
        /// Shows the line and hides the box by itself after overrideTimeToHideDialogueBox seconds,
        /// or after TimeToHideDialogueBox when that is 0, counted from now. storeObject returns a
        /// pooled box to the pool; otherwise the box is deactivated.
        /// </summary>
        public void PopulateShowDialogueBoxThenHide(string dialogueString, bool storeObject, float overrideTimeToHideDialogueBox)
        {
            PopulateShowDialogueBox(dialogueString);

            float timeToHide = overrideTimeToHideDialogueBox > 0 ? overrideTimeToHideDialogueBox : timeToHideDialogueBox;
            hideDialogueBoxCoroutine = StartCoroutine(HideDialogueBoxCoroutine(timeToHide, storeObject));
        }

        /// <summary>
        /// Pops the box out, then returns it to the pool (storeObject) or deactivates it.
        /// </summary>
        public void HideDialogueBox(bool storeObject)
        {
            HideDialogueBox(() =>
            {
                if (storeObject)
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            });
        }

        /// <summary>
        /// Pops the box out and runs onHidden at the end; the box itself stays active.
        /// </summary>
        public void HideDialogueBox(Action onHidden)
        {
            StopHideDialogueBoxCoroutine();
            textAnimatorPlayer.StopShowingText();
            dialogueBoxShowed = false;

            dialogueBoxHolder.DOKill();
            dialogueBoxHolder.DOScale(Vector3.zero, hideDuration).SetEase(hideEase).OnComplete(() =>
            {
                onHidden?.Invoke();
            });
        }

        /// <summary>
        /// Shows the rest of the typing line at once.
        /// </summary>
        public void SkipTypewritting()
        {
            textAnimatorPlayer.SkipTypewriter();
        }

        private void ShowDialogueBoxAnimation()
        {
            dialogueBoxShowed = true;

            dialogueBoxHolder.DOKill();
            dialogueBoxHolder.localScale = Vector3.zero;
            dialogueBoxHolder.DOScale(Vector3.one, showDuration).SetEase(showEase);
        }

        private void OnTextShowed()
        {
            textShowed = true;
        }

        private void StopHideDialogueBoxCoroutine()
        {
            if (hideDialogueBoxCoroutine != null)
            {
                StopCoroutine(hideDialogueBoxCoroutine);
                hideDialogueBoxCoroutine = null;
            }
        }

        private IEnumerator HideDialogueBoxCoroutine(float timeToHide, bool storeObject)
        {
            yield return new WaitForSeconds(timeToHide);

            hideDialogueBoxCoroutine = null;
            HideDialogueBox(storeObject);
        }
    }
}
