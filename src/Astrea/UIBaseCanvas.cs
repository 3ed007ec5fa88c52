/*
 * Base for canvases that open an options panel. The options button shows the panel and fades the
 * shared canvas group in through ToggleOptionsPanel, and subclasses can override both virtual
 * hooks.
 */
using UnityEngine;

namespace Astrea
{
        public class UIBaseCanvas : MonoBehaviour
        {
                [Header("Components")]
                [SerializeField] protected GameObject optionsPanel = default;
                [SerializeField] protected FadeCanvasGroup fadeCanvasGroup = default;

                protected void Update()
                {

                }


                public virtual void OnOptionsButtonPressed()
                {
                        ToggleOptionsPanel(true);
                }


                /// <summary>
                /// Activates or deactivates the panel and fades the canvas group to match.
                /// </summary>
                protected void ToggleOptionsPanel(bool toggle)
                {
                        optionsPanel.SetActive(toggle);
                        fadeCanvasGroup.Fade(toggle);
                }

                public virtual void OnEscapePressListener()
                {

                }
        }
}
