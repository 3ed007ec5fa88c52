/*
 * Base for the upper HUD shadow. Subclasses react to map toggling and map travel using the shared
 * fade group.
 */
using DG.Tweening;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public abstract class ShadowUpper : MonoBehaviour
    {
        [SerializeField] protected FadeCanvasGroup fadeCanvasGroup = null;

        #region Events - Map Handler

        public abstract void OnToggleMap(bool value);

        public abstract void OnGoToMap();

        #endregion
    }
}
