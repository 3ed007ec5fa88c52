using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Base of the popups that ask the player to confirm the die chosen to destroy, duplicate or
    /// forge. It starts hidden; confirming hides it and returns it to the pool, cancelling only
    /// hides it so it can be asked again.
    /// </summary>
    public class ConfirmDestroyDuplicateForgeCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] protected FadeCanvasGroup fadeCanvasGroup;

        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        public void Initialize()
        {
            fadeCanvasGroup.Fade(false, null, 0f);
        }

        public virtual void ConfirmButton()
        {
            fadeCanvasGroup.Fade(false, () =>
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            });
        }

        public virtual void CancelButton()
        {
            fadeCanvasGroup.Fade(false);
        }
    }
}
