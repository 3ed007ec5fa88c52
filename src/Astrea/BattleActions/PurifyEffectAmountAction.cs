/*
 * Purify whose counter is the player's stack of a chosen effect. Depending on
 * modifyEffectsBeforePurify, ModifyEffects runs in BeforePurify or AfterPurify and may remove the
 * effect, cast gainEffectAction on the player and decrease the effect, in that order.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PurifyEffectAmountAction", menuName = "Data/Battle/Battle Actions/Purification Actions/PurifyEffectAmount Action")]
    public class PurifyEffectAmountAction : PurifyCorruptWithMultiplierActions
    {
        [Header("Effect")]
        [SerializeField] protected Effect effect;

        [SerializeField] bool removeEffectAfterUse;

        [SerializeField] bool gainEffect;
        [SerializeField, ShowIf("gainEffect")] BattleAction gainEffectAction;
        [SerializeField, ShowIf("gainEffect")] int gainEffectAmount;

        /// <summary>
        /// True runs ModifyEffects in BeforePurify, before PurifyAmount is computed on the target
        /// and area paths; false runs it in AfterPurify.
        /// </summary>
        [SerializeField] bool modifyEffectsBeforePurify;

        [SerializeField] bool spendEffect;
        [SerializeField, ShowIf("spendEffect")] int spendEffectAmount;

        public Effect Effect => effect;
        public bool GainEffect => gainEffect;
        public BattleAction GainEffectAction => gainEffectAction;
        public int GainEffectAmount => gainEffectAmount;
        public bool SpendEffect => spendEffect;
        public int SpendEffectAmount => spendEffectAmount;

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            if (!isOnBattleScene)
                return 0;

            int counter = 0;
            // For previews and cast checks with effects modified first, the gain has not happened
            // yet, so gainEffectAmount is added to predict it; example: 2 stacks and a gain of 3
            // preview as 5.
            if (gainEffect && modifyEffectsBeforePurify && checkConditionToBeCastedOrPreview)
            {
                counter = gainEffectAmount;
            }

            // Read from the player object, whatever the target is.
            return ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActiveGetAmount(effect, false) + counter;
        }

        protected override void BeforePurify(GameObject source)
        {
            if (modifyEffectsBeforePurify)
                ModifyEffects(source);
        }

        protected override void AfterPurify(GameObject source)
        {
            if (!modifyEffectsBeforePurify)
                ModifyEffects(source);
        }

        void ModifyEffects(GameObject source)
        {
            PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

            if (removeEffectAfterUse)
                playerEffects.RemoveEffect(effect, true);

            if (gainEffect)
                gainEffectAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, gainEffectAmount, source);

            if (spendEffect)
                playerEffects.DecreaseEffect(effect, spendEffectAmount, true);
        }
    }
}
