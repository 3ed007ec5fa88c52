/*
 * Base for omens that react when an enemy becomes over-corrupted. Initialize builds a callback
 * that plays feedback and activates the omen on that enemy, then adds it to the misc handler's
 * list. OmenRemoved removes the same delegate. Subclasses can assign their own omenAction and then
 * call SetMiscOmensHandlerOmenAction.
 */
using GalreNia.Variables;
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "OnEnemyOverCorruptedOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnEnemyOverCorrupted Omen Data")]
    public class OnEnemyOverCorruptedOmenData : OmenData
    {
        private const string overCorruptChantID = "OverCorruptChant";
        [Header("On Enemy Over Corrupted Omen")] [SerializeField] private MiscOmensHandler miscOmensHandler;

        /// <summary>
        /// Kept as a field so OmenRemoved can remove the exact delegate instance that was added; a
        /// freshly built lambda would not match it.
        /// </summary>
        protected Action<GameObject> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (overCorruptedEnemy) =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                ActivateOmen(overCorruptedEnemy);
            };
            SetMiscOmensHandlerOmenAction();
        }

        protected void SetMiscOmensHandlerOmenAction()
        {
            // Added to a collection rather than assigned, so several over-corrupted omens can be
            // registered at the same time.
            miscOmensHandler.OnEnemyOverCorruptedOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            miscOmensHandler.OnEnemyOverCorruptedOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            return GetOverCorruptChantDescription() + base.OmenConvertedDescription();
        }

        protected string GetOverCorruptChantDescription()
        {
            // The chant is followed by a localized space so the rest of the description can be
            // appended directly.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(overCorruptChantID) +
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace();
        }
    }
}
