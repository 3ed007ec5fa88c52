/*
 * Purifies the target and applies the Indigo Rite effect to it. After 0.4 seconds it checks the
 * current active units, and if every one carries the Indigo Rite effect it casts Indigo Soul on
 * the player. The delayed check runs on the shared coroutine handler, after this method has
 * returned.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "IndigoRiteAction", menuName = "Data/Battle/Battle Actions/Cellarius/IndigoRite Action")]
    /// <summary>
    /// Used by Cellarius
    /// Purifies and applies Indigo Rite effectAction to the target unit
    /// If every enemy has the effect Indigo Rite, apply Indigo soul to the player
    /// </summary>
    public class IndigoRiteAction : BattleAction
    {
        /// <summary>
        /// Only exposed through IndigoRiteBaseID; nothing else in this class reads it.
        /// </summary>
        private const string indigoRiteBaseID = "IndigoRiteBase";

        [Header("Purify Action")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private GalreNia.Variables.GameObjectReference playerGameObjectReference;
        [SerializeField] private DefaultEffectAction indigoRiteAction;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        [SerializeField] private Effect indigoRiteEffect;
        [SerializeField] private DefaultEffectAction indigoSoulAction;

        public string IndigoRiteBaseID { get => indigoRiteBaseID; }
        public PurifyAction PurifyAction { get => this.purifyAction; }
        public DefaultEffectAction IndigoRiteEffectAction { get => this.indigoRiteAction; }

        public override void CastTargetAmount(
            GameObject target, 
            int purifyAmount,
            GameObject source
        )
        {
            this.purifyAction.CastTargetAmount(target, purifyAmount, source);

            // The rite effect gets EffectsValues.NO_VALUE instead of the purify amount, so the
            // amount passed in only drives the purify.
            this.indigoRiteAction.CastTargetAmount(target, EffectsValues.NO_VALUE, source);

            InvokeAlternatives.Invoke(
                ReferenceSingleton<GalreNia.CoroutineHandler>.Instance,
                0.4f,
                () =>
                {
                    // Both the unit list and the player reference are read when the delay ends, so
                    // any change to them during the 0.4 seconds affects the outcome.
                    if (this.currentActiveUnits.EveryTargetHasIndigoRite(this.indigoRiteEffect))
                    {
                        this.indigoSoulAction.CastTarget(
                            playerGameObjectReference.value,
                            source
                        );
                    }
                }
            );
        }
    }
}
