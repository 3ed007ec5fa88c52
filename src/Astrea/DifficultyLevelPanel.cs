/*
 * Shows and changes the current character's anomaly or Astrea difficulty level; the linked
 * DifficultyLevel asset's AnomalyLevel flag decides which one. A panel whose unlocked level is -1
 * stays locked, with a "??????" title and only the lock image shown. Otherwise it shows the level
 * number, a tinted description and a sprite chosen by state: hidden level, normal level or
 * defeated. The previous and next buttons step the level by one, and each step is written to the
 * save system at once. Button visibility keeps the level between 0 and the unlocked level.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Object that displays the information about the selected difficulty level and allows to modify it.
    /// </summary> 
    public class DifficultyLevelPanel : MonoBehaviour
    {
        private const string anomalyLevelTitleID = "AnomalyLevel";
        private const string astraLevelTitleID = "AstreaLevel";

        [Header("Difficulty Level")]
        [SerializeField] private DifficultyLevel difficultyLevel = null;

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI difficultyLevelTitleText = null;
        [SerializeField] private GameObject[] objectsToHideIfHidden = null;
        [SerializeField] private GameObject lockedImage = null;
        [SerializeField] private TextMeshProUGUI difficultyLevelDescriptionText = null;
        [SerializeField] private TextMeshProUGUI difficultyLevelLevelText = null;
        [SerializeField] private GameObject previousDifficultyLevelButton = null;
        [SerializeField] private GameObject nextDifficultyLevelButton = null;
        [SerializeField] private Image difficultyLevelImage = null;

        [Header("Assets")]
        [SerializeField] private PlayerData playerData = null;
        [SerializeField] private SaveSystem saveSystem = null;
        [SerializeField] private TintWordHandler tintWordHandler = null;

        private bool anomalyLevel
        {
            get
            {
                return difficultyLevel.AnomalyLevel;
            }
        }

        /// <summary>
        /// An unlocked level of -1 means the panel stays locked, so no level text or buttons are
        /// set up.
        /// </summary>
        public void Initialize()
        {
            bool hidden = true;
            if (anomalyLevel)
            {
                hidden = playerData.CurrentCharacter.CharacterProgression.UnlockedAnomalyLevel == -1;
                ToggleHiddenObjects(hidden);
            }
            else
            {
                hidden = playerData.CurrentCharacter.CharacterProgression.UnlockedAstreaLevel == -1;
                ToggleHiddenObjects(hidden);
            }
            
            if (!hidden)
            {
                SetDifficultyLevelText();
                InitializeDifficultyLevelButtons();
            }
        }

        private void ToggleHiddenObjects(bool isHidden)
        {
            difficultyLevelTitleText.SetText(isHidden ? "??????" : GetDifficultyLevelTitleLocalizedText(), true);
            objectsToHideIfHidden.SetActive(!isHidden);
            lockedImage.SetActive(isHidden);
        }

        private string GetDifficultyLevelTitleLocalizedText() => GetLocalizedString(anomalyLevel ? anomalyLevelTitleID : astraLevelTitleID);

        private string GetLocalizedString(string id) => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);

        private void SetDifficultyLevelText()
        {
            difficultyLevelDescriptionText.SetText(GetCurrentDifficultyLevelLocalizedDescription(), true);
            // The hidden level is the last index of DifficultyLevelDatas, and it shows "?" instead
            // of a number.
            if (IsHiddenLevel())
            {
                difficultyLevelLevelText.SetText("?", true);
                difficultyLevelImage.sprite = difficultyLevel.HiddenLevelSprite;
            }
            else
            {
                difficultyLevelLevelText.SetText(GetCurrentDifficultyLevel().ToString(), true);
                difficultyLevelImage.sprite = difficultyLevel.NonHiddenLevelSprite;
            }

            //checks -- we change the diffciulty level plate if the level has been defeated
            if (anomalyLevel && playerData.CurrentCharacterProgression.AnomalyLevelsDefeated.Contains(playerData.CurrentCharacterCurrentAnomalyLevel) ||
                !anomalyLevel && playerData.CurrentCharacterProgression.AstreaLevelsDefeated.Contains(playerData.CurrentCharacterCurrentAstreaLevel))
            {
                difficultyLevelImage.sprite = difficultyLevel.DefeatedLevelSprite;
            }
        }

        private int GetCurrentDifficultyLevel()
        {
            var characterProgression = playerData.CurrentCharacter.CharacterProgression;

            if (!anomalyLevel)
            {
                return characterProgression.CurrentAstreaLevel;
            }
            return characterProgression.CurrentAnomalyLevel;
        }

        /// <summary>
        /// Uses the level's every-X-turns effect if there is one, and otherwise its plain effect,
        /// to tint the description. Purify and corrupt tinting is always applied afterwards, even
        /// when neither effect exists.
        /// </summary>
        private string GetCurrentDifficultyLevelLocalizedDescription()
        {
            Effect affectedEffect = difficultyLevel.GetCurrentDifficultyLevelEveryXTurnsEffect();

            if(affectedEffect == null)
            {
                affectedEffect = difficultyLevel.GetCurrentDifficultyLevelEffect();
            }

            string toReturn = difficultyLevel.GetLocalizedDifficultyLevelDescription(GetCurrentDifficultyLevel());

            if(affectedEffect != null)
            {
                toReturn = tintWordHandler.GetTintedDescriptionWithTags(toReturn, new Effect[] { affectedEffect }, new Tag[] { }, false);
            }
            toReturn = tintWordHandler.GetTintedDescriptionPurifyCorrupt(toReturn);

            return toReturn;
        }

        private int GetUnlockedLevel()
        {
            var characterProgression = playerData.CurrentCharacter.CharacterProgression;
            if (!anomalyLevel)
            {
                return characterProgression.UnlockedAstreaLevel;
            }
            return characterProgression.UnlockedAnomalyLevel;

        }

        private void InitializeDifficultyLevelButtons()
        {
            // Previous is shown only above level 0, and next only below the unlocked level. For
            // example, with unlocked level 3 and current level 3, only previous is visible.
            previousDifficultyLevelButton.SetActive(GetCurrentDifficultyLevel() > 0);
            nextDifficultyLevelButton.SetActive(GetCurrentDifficultyLevel() < GetUnlockedLevel());
        }

        public void PreviousDifficultyLevelButtonPressed()
        {
            // The level drops by one before the checks, so the checks see the new value. For
            // example, going from 3 to 2 with unlocked level 3 brings the next button back.
            ModifyCurrentDifficultyLevel(-1);

            if (GetCurrentDifficultyLevel() == 0)
            {
                previousDifficultyLevelButton.SetActive(false);
            }
            if (GetCurrentDifficultyLevel() == GetUnlockedLevel() - 1)
            {
                nextDifficultyLevelButton.transform.localScale = Vector3.one; //because we need to invert the scale down below if we had invertex before
                nextDifficultyLevelButton.SetActive(true);
            }
            

            SetDifficultyLevelText();
        }

        public void NextDifficultyLevelButtonPressed()
        {
            // The level rises by one before the checks. Reaching the unlocked level hides next,
            // and reaching 1 from 0 shows previous again.
            ModifyCurrentDifficultyLevel(+1);

            if (GetCurrentDifficultyLevel() == GetUnlockedLevel())
            {
                nextDifficultyLevelButton.SetActive(false);
            }
            if(GetCurrentDifficultyLevel() == 1)
            {
                previousDifficultyLevelButton.transform.localScale = Vector3.one * -1;
                previousDifficultyLevelButton.SetActive(true);
            }

            SetDifficultyLevelText();
        }

        /// <summary>
        /// No range check is done here; the callers only run while the matching button is visible,
        /// and that visibility keeps the value in range. Each change is saved right away for the
        /// current character.
        /// </summary>
        private void ModifyCurrentDifficultyLevel(int amount)
        {
            var characterProgression = playerData.CurrentCharacter.CharacterProgression;

            if (anomalyLevel)
            {
                characterProgression.CurrentAnomalyLevel += amount;
                saveSystem.SaveCurrentAnomalyLevelCurrentCharacter();
            }
            else
            {
                characterProgression.CurrentAstreaLevel += amount;
                saveSystem.SaveCurrentAstreaLevelCurrentCharacter();
            }
        }

        /// <summary>
        /// For example, if DifficultyLevelDatas has 8 entries, level 7 is treated as the hidden
        /// level.
        /// </summary>
        private bool IsHiddenLevel()
        {
            return GetCurrentDifficultyLevel() == difficultyLevel.DifficultyLevelDatas.Length - 1;
        }
    }
}
