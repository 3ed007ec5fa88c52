/*
 * Shows the turn counter at the start of a battle and hides it when the player reaches rewards,
 * end of battle or the map. If localization is not ready yet, the request is kept and completed
 * when the table loads.
 */
using GalreNia.Events;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class CurrentTurnText : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI currentTurnText = null;

        private bool localizationTableLoaded = false;

        /// <summary>
        /// Set when showing is requested before localization loads, and cleared once the text is
        /// actually shown.
        /// </summary>
        private bool enableTurnTextAfterLocalizationTableLoaded = false;

        #region Events

        /// <summary>
        /// Always shows turn 1, so later turn updates must come from elsewhere.
        /// </summary>
        public void OnEnableTurnCounterText()
        {
            if (LocalizationManager.Instance.LocalizationTableLoaded)
            {
                gameObject.SetActive(true);
                string currentTurnCounterText = string.Format(LocalizationManager.Instance.GetLocalizedString("TurnCounter"), 1);
                currentTurnText.SetText(currentTurnCounterText);

                enableTurnTextAfterLocalizationTableLoaded = false;
            }
            else
            {
                enableTurnTextAfterLocalizationTableLoaded = true;
            }
        }

        /// <summary>
        /// Completes only a pending request, so a table load alone never shows the counter.
        /// </summary>
        public void OnLocalizedTableLoaded()
        {
            if (enableTurnTextAfterLocalizationTableLoaded)
            {
                OnEnableTurnCounterText();
            }
        }

        public void OnStartPlayerRewardState()
        {
            gameObject.SetActive(false);
        }

        public void OnStartEndOfBattleState()
        {
            gameObject.SetActive(false);
        }

        public void OnStartMapState()
        {
            gameObject.SetActive(false);
        }

        public void OnDisableTurnCounterText()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
