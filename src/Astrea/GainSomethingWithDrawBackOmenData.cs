/*
 * Applies a configured good effect and a configured bad effect together at the start of each
 * battle. Initialize builds the start-of-battle action and registers it through
 * AddToStartOfBattleOmenActions. The action plays the activation feedback, then waits 0.6 seconds
 * on the shared coroutine handler and runs each effect through its own OmenLogic with its own
 * value. The description joins the start-of-battle phrase with both action descriptions, inserted
 * into a localized gain-with-drawback pattern.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using GalreNia;
    using UnityEngine;
    using UnityEngine.Events;

    [CreateAssetMenu(fileName = "GainSomethingWithDrawBackOmenData", menuName = "Data/Battle/Omens System/Omen Data/Cellarius/GainSomethingWithDrawBackOmenData")]
    public class GainSomethingWithDrawBackOmenData : OnStartOfBattleOmenData
    {
        [Header("Good Effect")]
        [SerializeField]
        private BattleAction goodEffectAction;

        [SerializeField]
        private int goodEffectValue;

        [SerializeField]
        private OmenLogic goodEffectOmenLogic;

        [Header("Bad Effect")]
        [SerializeField]
        private BattleAction badEffectAction;

        [SerializeField]
        private int badEffectValue;

        [SerializeField]
        private OmenLogic badEffectLogic;

        public BattleAction GoodEffectAction
        {
            get { return this.goodEffectAction; }
        }

        public BattleAction BadEffectAction
        {
            get { return this.badEffectAction; }
        }

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();
                // we wait a bit so everything looks good
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, new UnityAction(() =>
                {
                    this.goodEffectOmenLogic.ActivateOmen(this.goodEffectAction, this.goodEffectValue, null, null);
                    this.badEffectLogic.ActivateOmen(this.badEffectAction, this.badEffectValue, null, null);
                }));
            };
            AddToStartOfBattleOmenActions();
        }

        public override string OmenConvertedDescription()
        {
            var signText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedGainWithDrawBack();
            // The positive text goes through RemoveLast, and both texts have their first letter
            // lowercased, so they read as parts of one sentence.
            var positiveText = this.goodEffectAction.GetActionDescription(this.goodEffectValue).RemoveLast().LowercaseFirst();
            var negativeText = this.badEffectAction.GetActionDescription(this.badEffectValue).LowercaseFirst();
            // The pattern takes the positive text as {0} and the negative text as {1}.
            return $"{this.GetStartOfBattleLocalizedDescription()}{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()}{string.Format(signText, positiveText, negativeText)}";
        }
    }
}
