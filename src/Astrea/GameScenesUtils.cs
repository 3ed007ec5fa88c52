using UnityEngine.SceneManagement;

namespace Astrea
{
    /// <summary>
    /// Build indexes of the game's scenes. Index 0 is the boot scene, which loads the intro.
    /// </summary>
    public static class GameScenesUtils
    {
        public const int INTRO_CUTSCENE = 1;
        public const int MAIN_MENU = 2;
        public const int BATTLE_SCENE = 3;

        public static bool IsBattleScene()
        {
            return SceneManager.GetActiveScene().buildIndex == BATTLE_SCENE;
        }

        public static bool IsMainMenu()
        {
            return SceneManager.GetActiveScene().buildIndex == MAIN_MENU;
        }
    }
}
