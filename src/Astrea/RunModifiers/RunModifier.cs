/*
 * Base asset for run modifiers: subclasses override Initialize to register their effect, and the
 * name and description are localized from keys built on ID.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Run modifier.
    /// </summary>
    public class RunModifier : ScriptableObject
    {
        [SerializeField] private string ID = null;

        public virtual void Initialize()
        {

        }

        public string GetLocalizedName()
        {
            // An ID of "Foo" looks up "Foo_N" here and "Foo_D" for the description.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString($"{ID}_N");
        }

        public virtual string GetLocalizedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString($"{ID}_D");
        }
    }
}
