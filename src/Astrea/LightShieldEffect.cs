/*
 * Describes the shield with its amount, or with an X placeholder when no value is given, plus a
 * duration phrase. Initialize forwards to EffectIncreased, so both the first application and later
 * increases run the same check. When the owner is the player or a sentinel, the check activates
 * the charged-body effect on the player's own UnitEffects. The player object is found through the
 * serialized GameObjectReference, not through the owner. This means a sentinel receiving the
 * shield still grants the effect to the player.
 */
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
	[CreateAssetMenu(fileName = "LightShieldEffect", menuName = "Data/Battle/Effects/LightShield Effect")]
	public class LightShieldEffect : Effect
	{
		[Header("On Purified Armor Effects")]
		[SerializeField] private GameObjectReference playerGameObjectReference;
		//For UnitEffects component
		//For PlayerEffectsList
		[SerializeField] private PlayerEffectsList playerEffectsList;

		public override string GetEffectDescription(int amount, GameObject effectOwner = null)
		{
			string result = "";
			// NO_VALUE selects the X-placeholder path, used when no concrete amount is known.
			if (amount == EffectsValues.NO_VALUE)
			{
				result = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(),
					GetNumberToReplaceWithX(), localizationManager.GetLocalizedUntilStartOfYourNextTurn());
			}
			else
			{
				result = Smart.Format(GetLocalizedDescription(),
					amount, localizationManager.GetLocalizedUntilStartOfYourNextTurn());
			}
			
			return result + AppendedDescription();
		}

		public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
		{
			// Reuses the increase logic so a fresh shield and a stacked one behave the same.
			EffectIncreased(effectAmount, effectOwner, source);
		}

		public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
		{
			if (ReferenceSingleton<BattleHandler>.Instance.IsTargetPlayer(effectOwner) ||
			    ReferenceSingleton<BattleHandler>.Instance.IsTargetSentinel(effectOwner))
			{
				//To the player, if it receives light shield, it will get the charged body effect
				playerGameObjectReference.value.GetComponent<UnitEffects>()
					.IsEffectActiveWithActivation(playerEffectsList.ChargedBodyEffect);	
			}
		}
	}
}
