/*
 * Base classes for the name and description objects BaseBattleActionData delegates to when its
 * custom flags are set. Descriptions receive the amount as text, possibly in the
 * "total(base+bonus)" form, and CustomBattleActionDescriptionSpecifics parses the numbers back out
 * of it.
 */
using UnityEngine;
using UnityEngine.Localization;
using NaughtyAttributes;

namespace Astrea
{
    public class CustomBattleActionDescriptionSpecifics : ScriptableObject
    {
        /// <summary>
        /// "5(3+2)" splits at '(' into 5; a plain "4" parses as 4. int.Parse throws on any
        /// non-integer text.
        /// </summary>
        protected int GetFinalAmountWithoutEquation(string modifiedAmount)
        {
            int amount;

            if (modifiedAmount.Contains("("))
            {
                amount = int.Parse(modifiedAmount.Split('(')[0]);
            }
            else
            {
                amount = int.Parse(modifiedAmount);
            }

            return amount;
        }
        /// <summary>
        /// Reads between '(' and '+': "5(3+2)" yields 3.
        /// </summary>
        protected int GetAmountWithoutEquation(string modifiedAmount)
        {
            int amount;

            if (modifiedAmount.Contains("("))
            {
                var firstIndex = modifiedAmount.IndexOf('(');
                var lastIndex = modifiedAmount.IndexOf('+');
                amount = int.Parse(modifiedAmount.Substring(firstIndex + 1, lastIndex - firstIndex - 1));
            }
            else
            {
                amount = int.Parse(modifiedAmount);
            }

            return amount;
        }
        /// <summary>
        /// Reads between '+' and ')': "5(3+2)" yields 2; text without '(' gives 0.
        /// </summary>
        protected int GetBonusAmountWithoutEquation(string modifiedAmount)
        {
            int bonusAmount = 0;

            if (modifiedAmount.Contains("("))
            {
                var firstIndex = modifiedAmount.IndexOf('+');
                var lastIndex = modifiedAmount.IndexOf(')');
                bonusAmount = int.Parse(modifiedAmount.Substring(firstIndex + 1, lastIndex - firstIndex - 1));
            }

            return bonusAmount;
        }
    }

    public abstract class CustomBattleActionName : ScriptableObject
    {
        [SerializeField]
        private bool enableCustomActionNameID;
        [SerializeField, ShowIf(nameof(enableCustomActionNameID))]
        private string customActionNameID;
        public string CustomActionNameID { 
            get { 
                return customActionNameID; 
            } 
        }
        /// <summary>
        /// Implementations return the complete name, since BaseBattleActionData adds no unforgeable
        /// or target wrapping around it.
        /// </summary>
        public abstract string GetActionName(BattleActions.BattleAction battleAction);
    }

    public class CustomBattleActionDescription : CustomBattleActionDescriptionSpecifics
    {
        [SerializeField]
        private bool enableCustomActionDescritionID;
        [SerializeField, ShowIf(nameof(enableCustomActionDescritionID))]
        private string customActionDescritionID;

        public string CustomActionDescritionID {
            get {
                return customActionDescritionID;
            }
        }

        protected bool isOnBattleScene { get 
            { return GameScenesUtils.IsBattleScene(); } }
        protected LocalizationManager localizationManager
        {
            get
            {
                return ReferenceSingleton<LocalizationManager>.Instance;
            }
        }
        /// <summary>
        /// The base returns empty text; subclasses override this to build the description from the
        /// amount string.
        /// </summary>
        public virtual string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
        {
            return "";
        }
        /// <summary>
        /// Goes through ActionIDDescription, so the action's custom "_D" key override applies here
        /// too.
        /// </summary>
        protected virtual string GetRawLocalizedDescription(BattleActions.BattleAction battleAction)
        {
            return localizationManager.GetLocalizedString(battleAction.BaseBattleActionData.ActionIDDescription);
        }
        /// <summary>
        /// Only an amount equal to the text form of EffectsValues.UNLOCKABLES_VALUE is shown as the
        /// localized X; any other amount is returned unchanged.
        /// </summary>
        protected string GetAmountWithUnlockablesModification(string amountModified)
        {
            if (amountModified == EffectsValues.UNLOCKABLES_VALUE.ToString())
                return localizationManager.GetLocalizedX();

            return amountModified;

        }
        protected int GetNumberToReplaceWithX()
        {
            return 9999999;
        }
    }

}
