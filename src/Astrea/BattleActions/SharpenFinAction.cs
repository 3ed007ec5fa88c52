namespace Astrea.BattleActions
{
    using GalreNia;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SharpenFinAction", menuName = "Data/Battle/Battle Actions/Cellarius/SharpenFin Action")]
    /// <summary>
    /// Used by Cellarius
    /// If casted target's sharpen fin is zero, it applies the basic empower action
    /// and discards sharpen fin effect. Else, if casted target's sharpen fin effect is above zero, trigger
    /// the cast default with an amount for the basic Empower effect, discard sharpen fin effect.
    /// </summary>
    public class SharpenFinAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField] private PurifyAction purifyAction = default;
        [SerializeField] private DefaultEffectAction empowerAction = default;
        [SerializeField] private DefaultEffectAction sharpenFinEffectAction = default;
        [SerializeField] private SharpenFinEffect sharpenFinEffect = default;
        [SerializeField] private int sharpenFinAmountToTrigger = default;
        [SerializeField] private int effectAmount = default;
        [SerializeField] private GalreNia.Variables.GameObjectReference playerGameObjectReference = default;

        public PurifyAction PurifyAction { get => purifyAction; }
        public DefaultEffectAction EmpowerAction { get => empowerAction; }
        public DefaultEffectAction SharpenFinEffectAction { get => sharpenFinEffectAction; }
        public SharpenFinEffect SharpenFinEffect { get => sharpenFinEffect; }
        public int SharpenFinAmountToTrigger { get => sharpenFinAmountToTrigger; }
        public int EffectAmount { get => effectAmount; }

        public override void CastTargetAmount(
            GameObject target,
            int purifyAmount,
            GameObject source
        )
        {
            // The purify happens every cast, whichever Sharpen Fin branch follows.
            this.purifyAction.CastTargetAmount(target, purifyAmount, source);

            UnitEffects playerUnitEffects = this.playerGameObjectReference.value.GetComponent<UnitEffects>();
            // When the player holds one stack less than the trigger amount, this cast completes
            // the set: Empower is applied and Sharpen Fin is cleared. Otherwise one stack is
            // added.
            if (playerUnitEffects.IsEffectActiveGetAmount(this.sharpenFinEffect, true) == this.sharpenFinAmountToTrigger - 1)
            {
                this.empowerAction.CastTargetAmount(
                        this.playerGameObjectReference.value,
                        this.effectAmount,
                        source
                    );

                playerUnitEffects.IsEffectActiveRemoveEffect(this.sharpenFinEffect, true);
            }
            else
            {
                this.sharpenFinEffectAction.CastTargetAmount(
                    this.playerGameObjectReference.value,
                    1,
                    source
                );
            }
        }
    }
}
