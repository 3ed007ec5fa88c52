/*
 * Picks one of two effect actions from the player's brilliance. Below 50 it applies the normal
 * effect with the cast amount; at 50 or more it applies the critical confuse multiplier effect
 * with a fixed amount of 1.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
	[CreateAssetMenu(fileName = "CheckBrillianceAction", menuName = "Data/Battle/Battle Actions/Austra/CheckBrillianceAction Action")]
    public class CheckBrillianceAction : BattleAction
	{
		[Header("Effect")]
		[SerializeField]
		protected DefaultEffectAction applyEffectAction;
		public DefaultEffectAction ApplyEffectAction => applyEffectAction;
		
		[SerializeField]
		protected DefaultEffectAction criticalConfuseMultiplierEffectAction;
		public DefaultEffectAction CriticalConfuseMultiplierEffectAction => criticalConfuseMultiplierEffectAction;
		
		public override void CastTargetAmount(GameObject target,int amount, GameObject source)
		{
			// Brilliance is always read from the battle's player, whoever the source is. For
			// example, 49 uses applyEffectAction and 50 uses the multiplier effect.
			if (ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerBrillianceGetAmount() <50)
			{
				applyEffectAction.CastTargetAmount(target, amount, source);
			}
			else
			{
				criticalConfuseMultiplierEffectAction.CastTargetAmount(target, 1, source);
			}
		}
		
	}
}
