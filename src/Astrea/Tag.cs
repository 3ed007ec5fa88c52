/*
 * Localized battle tag: name and description keys are built from tagID with an _N or _T suffix and
 * resolved through the localization manager; subclasses may override either lookup.
 */
using Astrea;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{

    [CreateAssetMenu(fileName = "Tag", menuName = "Data/Battle/Battle Actions/Tags/Tag", order = 0)]
    public class Tag : ScriptableObject
    {
        [SerializeField] protected string tagID;
        [SerializeField] private bool enableCustomActionIDNameForDescription;
        [SerializeField, ShowIf("enableCustomActionIDNameForDescription")] private string customActionIDNameForDescription;
        [SerializeField, ShowAssetPreview] private Sprite tagSprite;
        /// <summary>
        /// Localization keys for other word forms, looked up by index.
        /// </summary>
        [SerializeField] private string[] tagDifferentConjugationID;
        [SerializeField] private bool dontTintDescription;
        public Sprite TagSprite { get => tagSprite; }
        public string[] TagDifferentConjugationID { get => tagDifferentConjugationID; }
        protected string tagIDName { get => tagID + "_N"; }
        protected string tagIDDescription { get => tagID + "_T"; }

        public bool DontTintDescription { get => dontTintDescription; }

        /// <summary>
        /// Uses the custom key as given, with no suffix, when enabled; otherwise tagID plus _N,
        /// e.g. tagID Shield gives Shield_N.
        /// </summary>
        public virtual string GetTagName()
        {
            string customName = "";
            if (enableCustomActionIDNameForDescription)
            {
                customName = customActionIDNameForDescription;
            }
            else
            {
                customName = tagIDName;
            }
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(customName);
        }
        /// <summary>
        /// Always uses tagID plus _T, even when a custom name key is set.
        /// </summary>
        public virtual string GetTagDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(tagIDDescription);
        }
        /// <summary>
        /// An index outside tagDifferentConjugationID throws IndexOutOfRangeException.
        /// </summary>
        public string GetTagDifferentConjugation(int index)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(tagDifferentConjugationID[index]);
        }
    }
}
