/*
 * Works as a countdown: each activation lowers the amount by one and returns the new value. The
 * removal hook runs only when the result lands exactly on zero, so an activation at amount 1 gives
 * 0 and triggers it. An activation at 0 returns -1 without triggering it.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "FreezeEnemyEffect", menuName = "Data/Battle/Effects/Freeze Enemy Effect")]
	public class FreezeEnemyEffect : Effect
	{
		[Header("Freeze Color")]
		[SerializeField] private Color freezeColor = Color.blue;
		[SerializeField] private float freezeColorTransitionDuration;
		
		public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
		{
			CorruptedAnimalSpriteControl corruptedAnimalSpriteControl =
				effectOwner.GetComponent<CorruptedAnimalSpriteControl>();
		}
		
		public override int ActivateEffect(int effectAmount, GameObject effectOwner)
		{
			int finalAmount = effectAmount - 1;
			if (finalAmount == 0)
			{
				RemoveEffect(finalAmount, effectOwner);
			}
			return finalAmount;
		}

		public override void RemoveEffect(int effectAmount, GameObject effectOwner)
		{
			CorruptedAnimalSpriteControl corruptedAnimalSpriteControl =
				effectOwner.GetComponent<CorruptedAnimalSpriteControl>();
		}
	}
}
