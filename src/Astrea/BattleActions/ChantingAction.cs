/*
 * Base chanting action. It purifies the target by one plus the player's chanting-effect amount,
 * grants the player a configured amount of a chanting effect, and spawns VFX. Both the
 * single-target and the area cast go through the purify action's chanting variants, so the
 * player's chanting effect is not stripped by the purify itself. The area cast spawns VFX for each
 * target but grants chanting only once.
 */
using System.Collections.Generic;
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/Chanting Action")]
    public class ChantingAction : BattleAction
    {
        [Header("Chanting Action")]
        [SerializeField]
        private PurifyAction purifyAction;
        [SerializeField]
        private ChantingEffect chantingEffect;
        [SerializeField]
        protected DefaultEffectAction gainChantingEffectAction;
        [SerializeField]
        private int gainChantingEffectAmount;

        public ChantingEffect ChantingEffect
        {
            get => chantingEffect;
        }

        public DefaultEffectAction GainChantingEffectAction
        {
            get => gainChantingEffectAction;
        }

        public int GainChantingEffectAmount
        {
            get => gainChantingEffectAmount;
        }

        /// <summary>
        /// Reads the chanting-effect amount on the player, not on the target. For example, an
        /// amount of 3 purifies for 4.
        /// </summary>
        public int PurifyAmount()
        {
            int purifyAmount = 0;
            
            purifyAmount = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActiveGetAmount(chantingEffect);
            
            return 1 + purifyAmount;
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            purifyAction.CastTargetAmountChanting(target, PurifyAmount(), source);
            AddChantingToPlayer(source, gainChantingEffectAmount);
            SpawnVFX(GetVFXOwnerPosition(target));
        }

        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            purifyAction.AreaCastTargetAmountChanting(targets, PurifyAmount(), source);

            for (int i = 0; i < targets.Count; i++)
            {
                SpawnVFX(GetVFXOwnerPosition(targets[i]));
            }
            
            AddChantingToPlayer(source, gainChantingEffectAmount);
        }

        /// <summary>
        /// Always targets the battle handler's player object, whatever the cast target was.
        /// </summary>
        protected void AddChantingToPlayer(GameObject source, int amount)
        {
            gainChantingEffectAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, amount, source);
        }
    }
}
