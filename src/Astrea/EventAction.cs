using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Base of what an event button does when pressed. Each action also gives the result line
    /// shown under its button, and may turn its button off while the choice is not possible.
    /// </summary>
    public abstract class EventAction : ScriptableObject
    {
        /// <summary>
        /// The button shown once this action has run and the events panel comes back; without an
        /// action the panel shows its leave button.
        /// </summary>
        [Header("Event Action")]
        [SerializeField] protected EventButtonData customEventButtonOnUpdate;

        public abstract void ExecuteAction(EventButton eventButton);

        public virtual string GetEventButtonResultText(string resultTextID)
        {
            if (string.IsNullOrEmpty(resultTextID))
            {
                return "";
            }

            return GetLocalizedString(resultTextID);
        }

        public virtual bool IsEventButtonEnabled()
        {
            return true;
        }

        /// <summary>
        /// Fills the tooltip shown while the button is hovered; by default the action has none.
        /// </summary>
        public virtual void InitializeActionDescriptionPanel(ActionDescriptionPanel actionDescriptionPanel)
        {
        }

        protected string GetLocalizedString(string ID)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ID);
        }
    }
}
