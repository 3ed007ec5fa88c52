/*
 * Handles in-game debug hotkeys while Left Ctrl and Left Shift are held. F1, F2 and F12 each flip
 * a local flag and raise the matching BoolEvent with the new value, and F3 logs the demo flag.
 * Before any of this, Awake may destroy a configured object, depending on the build flags in
 * GameController.
 */
using GalreNia.Events;
using TMPro;
using UnityEngine;

namespace Astrea
{
	public class DebugHandler : MonoBehaviour
	{
		//ASSETS
		[Header("Assets")]
		[SerializeField] private BoolEvent OnToggleDebug = default;
		[SerializeField] private BoolEvent OnToggleDebugState = default;
		[SerializeField] private BoolEvent OnToggleGraphy = default;
		[SerializeField] private GameController gameController = default;
		[SerializeField] private GameObject gameObjectToDestroyOnDemo = default;
		/// <summary>
		/// Each flag mirrors the value last raised on its event and starts false, so the first
		/// press raises true.
		/// </summary>
		private bool debugOpened;
		private bool debugStateOpened;
		private bool graphyOpened;

		private void Awake()
		{
			// The object is destroyed only when all three hold: this is not a release build with
			// debug, it is either a demo or a non-debug build, and it is not an event demo.
			if (gameController.IsReleaseBuildWithDebug == false)
			{
				if (gameController.IsDemo || Debug.isDebugBuild == false)
				{
					if (gameController.IsEventDemo == false)
					{
						Destroy(gameObjectToDestroyOnDemo);
					}
				}
			}
		}
		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.F3) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
			{
				Debug.Log(gameController.IsDemo);
			}

			if (Input.GetKeyDown(KeyCode.F1) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
			{
				debugOpened = !debugOpened;
				OnToggleDebug.Raise(debugOpened);
			}
			if (Input.GetKeyDown(KeyCode.F2) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
			{
				debugStateOpened = !debugStateOpened;
				OnToggleDebugState.Raise(debugStateOpened);
			}
			if (Input.GetKeyDown(KeyCode.F12) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
			{
				graphyOpened = !graphyOpened;
				OnToggleGraphy.Raise(graphyOpened);
			}
		}

	}
}
