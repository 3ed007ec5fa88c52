// Stand-in for Febucci Text Animator (Febucci.UI, Febucci.UI.Core): the typewriter sets the text at once and reports it shown after a per-character delay of simulated time.
using System.Collections;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Febucci.UI.Core
{
    public static class TAnimBuilder
    {
        public static void InitializeGlobalDatabase() { }
    }

    public abstract class TAnimPlayerBase : MonoBehaviour
    {
        public bool useTypeWriter = true;
        public float waitForNormalChars = 0.03f;
        public UnityEvent onTypewriterStart = new UnityEvent();
        public UnityEvent onTextShowed = new UnityEvent();

        Coroutine typing;

        public void ShowText(string text)
        {
            StopShowingText();
            var label = GetComponent<TMP_Text>();
            if (label != null) label.text = text ?? "";
            if (useTypeWriter) StartShowingText(true);
            else onTextShowed.Invoke();
        }

        public void StartShowingText(bool restart = false)
        {
            if (typing != null && !restart) return;
            StopShowingText();
            typing = StartCoroutine(Typewriter());
        }

        public void StopShowingText()
        {
            if (typing != null) StopCoroutine(typing);
            typing = null;
        }

        public void SkipTypewriter()
        {
            if (typing == null) return;
            StopShowingText();
            onTextShowed.Invoke();
        }

        IEnumerator Typewriter()
        {
            onTypewriterStart.Invoke();
            var label = GetComponent<TMP_Text>();
            int chars = label == null ? 0 : Regex.Replace(label.text ?? "", "<[^>]*>", "").Length;
            // Each visible character waits waitForNormalChars, so 40 characters at 0.03 give 1.2
            // s. Text Animator waits longer after punctuation.
            if (chars > 0) yield return new WaitForSeconds(chars * waitForNormalChars);
            typing = null;
            onTextShowed.Invoke();
        }
    }
}

namespace Febucci.UI
{
    public class TextAnimatorPlayer : Core.TAnimPlayerBase { }
}

namespace Febucci.UI.Effects
{
    internal static class NamespaceMarker { }
}

namespace Febucci.Attributes
{
    internal static class NamespaceMarker { }
}
