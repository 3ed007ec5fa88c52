/*
 * Adds a flat amount to the purification enemies receive, and serves as a base for omens that add
 * more on top. It has no asset-menu entry of its own. Initialize gets the modifier from the
 * virtual GetPurifyOmenAction, stores it and adds it to the enemy list of PurifyOmensHandler.
 * OmenRemoved removes that stored delegate.
 */
namespace Astrea
{
    using System;
    using UnityEngine;

    public class IncreasePurifyReceivedByEnemiesOmenData : OmenData
    {
        private const string IncreasePurifyReceivedByEnemiesID = "IncreasePurifyReceiveByEnemies";

        [Header("Increase Purify Received By Enemies")]
        [SerializeField]
        protected int additionalPurifyAmount;

        [SerializeField]
        protected PurifyOmensHandler purifyOmensHandler;

        private Func<int, int> purifyOmenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.purifyOmenAction = this.GetPurifyOmenAction(omenInstance);
            this.purifyOmensHandler.OnEnemyReceivePurifyModifierOmenActions.Add(this.purifyOmenAction);
        }

        /// <summary>
        /// Subclasses can override this to supply a different modifier. The default adds
        /// additionalPurifyAmount, so 5 becomes 8 with an amount of 3.
        /// </summary>
        public virtual Func<int, int> GetPurifyOmenAction(OmenInstance omenInstance)
        {
            return (purifyAmount) =>
            {
                purifyAmount += this.additionalPurifyAmount;
                return purifyAmount;
            };
        }

        public override void OmenRemoved()
        {
            this.purifyOmensHandler.OnEnemyReceivePurifyModifierOmenActions.Remove(this.purifyOmenAction);
        }

        protected string GetIncreasePurifyReceivedByEnemiesLocalizedString()
        {
            return this.GetIncreasePurifyReceivedByEnemiesLocalizedString(this.additionalPurifyAmount);
        }

        /// <summary>
        /// Returns the localized enemy-purify sentence with the given amount instead of this
        /// asset's own.
        /// </summary>
        public string GetIncreasePurifyReceivedByEnemiesLocalizedString(int externalAdditionalPurifyAmount)
        {
            return UnityEngine.Localization.SmartFormat.Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(IncreasePurifyReceivedByEnemiesID), externalAdditionalPurifyAmount);
        }
    }
}
