/*
 * Fills two debug lists at start from pooled objects. One entry is made for each effect that has a
 * sprite. One 2D dice face is made for each battle action that is not flagged hidden and whose
 * base data exists, is not hidden and has a sprite.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
	public class EffectsAndActionsDescriptionDebug : MonoBehaviour
	{
		//ASSETS
		[Header("Effects")]
		[SerializeField] private EffectsList effectsList = default;
		[SerializeField] private Transform effectsHolder = default;
		[SerializeField] private GameObject effectInstancePrefab = default;
		[Header("Actions")]
		[SerializeField] private BattleActionsList battleActionsList = default;
		[SerializeField] private Transform battleActionsHolder = default;
		[SerializeField] private GameObject diceFaceInstance2DPrefab = default;

		private void Start()
		{
			// The pool is registered before the loop, and objects are then fetched by the prefab's
			// name, so that name serves as the pool key.
			ReferenceSingleton<PoolHandler>.Instance.AddPool(effectInstancePrefab);
			for (int i = 0; i < effectsList.effectsList.Count; i++)
			{
				if (effectsList.effectsList[i].EffectSprite != null)
				{
					// Each effect is initialized with 5 as its second argument, the same value the
					// dice faces below use.
					ReferenceSingleton<PoolHandler>.Instance.GetObject(effectInstancePrefab.name, effectsHolder).GetComponent<EffectInstance>().Initialize(effectsList.effectsList[i], 5, null, null, false, false, false);
				}
			}

			ReferenceSingleton<PoolHandler>.Instance.AddPool(diceFaceInstance2DPrefab);
			for (int i = 0; i < battleActionsList.battleActions.Count; i++)
			{
				var item = battleActionsList.battleActions[i];
				if (item.DontShowOnDebugList==false && item.BaseBattleActionData != null && item.BaseBattleActionData.DontShowOnDebugList == false && item.BaseBattleActionData.ActionSprite != null)
				{
					var diceFaceInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceFaceInstance2DPrefab.name, battleActionsHolder).GetComponent<DiceFaceInstance2D>();
					diceFaceInstance.Initialize(null, new DiceFace(item.name, 5, item), CompendiumItemState.Discovered);
					// Each face gets value 5 and the Discovered state, and its forge child object
					// is hidden.
					diceFaceInstance.ForgeDiceFace.gameObject.SetActive(false);
				}
			}
		}
	}
}
