// The scene builders: what the scene files would hold, made in code. Each builder creates the
// GameObjects and components that the game's code of that scene looks up, and sets their
// serialized fields (data assets through Resources.Load), as a scene file would.
using Astrea;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Scenes
    {
        public static void RegisterAll()
        {
            SceneManager.RegisterScene(0, "Boot", BootScene.Build);
            SceneManager.RegisterScene(GameScenesUtils.INTRO_CUTSCENE, "IntroCutscene", IntroScene.Build);
            SceneManager.RegisterScene(GameScenesUtils.MAIN_MENU, "MainMenu", MainMenuScene.Build);
            SceneManager.RegisterScene(GameScenesUtils.BATTLE_SCENE, "Battle", BattleScene.Build);
        }
    }
}
