/*
 * Main menu debug hotkeys. Awake may remove a configured object using the same build-flag test as
 * the in-game handler. Update then checks the keys each frame: Ctrl+F3 toggles the console event.
 * With Ctrl+Shift, F4 to F7 change the tutorial and save state or open the SFX panel, and F11
 * opens the effects and actions list. F8 to F10 and the F12 achievement reset run only outside
 * demos, and F12 also toggles the Graphy event.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
	public class MainMenuDebugHandler : MonoBehaviour
	{
		[Header("Assets")]
		[SerializeField] private BoolEvent OnToggleInGameDebugConsole = default;
		[SerializeField] private BoolEvent OnToggleGraphy = default;
		[SerializeField] private SaveSystem saveSystem = default;
		[SerializeField] private GameController gameController = default;
		[SerializeField] private GameObject gameObjectToDestroyOnDemo = default;
		[SerializeField] private PlayerProgressionData playerProgressionData = default;
		[SerializeField] private Character cellariusCharacter = default;
		[SerializeField] private GameObject effectsAndActionsDescriptionDebugGameObject = default;
		[SerializeField] private GameObject sfxMixingDebugGameObject = default;
		[SerializeField] private GameObject runModifiersDebugGameObject = default;

		/// <summary>
		/// Both flags start false and track the value last raised, so each press alternates between
		/// true and false.
		/// </summary>
		bool inGameDebugConsoleOpened;
		bool graphyOpened;

		private void Awake()
		{

			// The object is destroyed only when this is not a release build with debug, is either
			// a demo or a non-debug build, and is not an event demo.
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
			// Unlike the other hotkeys, this one needs only Left Ctrl, not Shift.
			if (Input.GetKeyDown(KeyCode.F3) && Input.GetKey(KeyCode.LeftControl))
			{
				inGameDebugConsoleOpened = !inGameDebugConsoleOpened;
				OnToggleInGameDebugConsole.Raise(inGameDebugConsoleOpened);
			}
			//---------------1
			if (Input.GetKeyDown(KeyCode.F4) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
			{
				saveSystem.DeletePlayedTutorial();
			}
			//---------------2
			if (Input.GetKeyDown(KeyCode.F5) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
			{
				saveSystem.SetPlayedTutorial();
			}
			//---------------3
			if (Input.GetKeyDown(KeyCode.F6) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
			{
				saveSystem.DeleteFile();
			}
			//---------------4
			if (Input.GetKeyDown(KeyCode.F7) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
			{
				sfxMixingDebugGameObject.SetActive(true);
			}
			// Progression and achievement hotkeys are ignored while IsDemo is true.
			if (gameController.IsDemo==false)
			{
				if (Input.GetKeyDown(KeyCode.F8) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
				{
					playerProgressionData.EraseStatistics();
					// After progression data changes, the main menu is reloaded through
					// GameController.
					gameController.GoToMainMenu();
				}
				if (Input.GetKeyDown(KeyCode.F9) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
				{
					playerProgressionData.UnlockAllProgression();
					gameController.GoToMainMenu();
				}
				if (Input.GetKeyDown(KeyCode.F10) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
				{
					playerProgressionData.EraseAllProgression();
					gameController.GoToMainMenu();
				}
				// Outside demos, this same F12 press also reaches the Graphy toggle below, so one
				// press does both.
				if (Input.GetKeyDown(KeyCode.F12) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
				{
					playerProgressionData.AchievementsList.LockAllAchievementsNoSteam();
					// Steam-side achievements are locked only when SteamManager reports it is
					// initialized; the local lock above always runs.
					if (SteamManager.Initialized)
					{
						playerProgressionData.AchievementsList.LockAllAchievementsSteam();
					}
				}
			}
			if (Input.GetKeyDown(KeyCode.F11) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
			{
				effectsAndActionsDescriptionDebugGameObject.SetActive(true);
			}
			if (Input.GetKeyDown(KeyCode.F12) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
			{
				graphyOpened = !graphyOpened;
				OnToggleGraphy.Raise(graphyOpened);
			}
		}
	}
}
