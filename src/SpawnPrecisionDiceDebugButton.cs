/*
 * Debug button handler that spawns one configured die through the InvokeAction's 3D dice spawn.
 */
using Astrea.BattleActions;
using UnityEngine;

public class SpawnPrecisionDiceDebugButton : MonoBehaviour
{
	[SerializeField] private InvokeAction invokeAction;
	[SerializeField] private Astrea.Dice precisionDebugDie;

	public void SpawnPrecisionDiceDebugButtonPressed()
	{
		invokeAction.Spawn3DDice(precisionDebugDie, 1, false);
	}
}
