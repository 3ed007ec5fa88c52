using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Astrea
{
    /// <summary>
    /// Loads scenes for GameController's OnFadeTransitionLoadSceneAsync: fades the screen out,
    /// loads the scene by build index, then fades back in. It lives in the boot scene and is kept
    /// across loads, so later scenes reach it through the same event.
    /// </summary>
    public class FadeTransitionHandler : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Response of the IntEvent listener; the value is the scene's build index.
        /// </summary>
        public void OnFadeTransitionLoadSceneAsync(int sceneBuildIndex)
        {
            fadeCanvasGroup.Fade(true, () => StartCoroutine(LoadSceneCoroutine(sceneBuildIndex)));
        }

        private IEnumerator LoadSceneCoroutine(int sceneBuildIndex)
        {
            yield return SceneManager.LoadSceneAsync(sceneBuildIndex);

            fadeCanvasGroup.Fade(false);
        }
    }
}
