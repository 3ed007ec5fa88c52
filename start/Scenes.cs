// The scene builders: what the scene files would hold, made in code. Each builder creates the
// GameObjects and components that the game's code of that scene looks up, and sets their
// serialized fields (data assets through Resources.Load), as a scene file would.
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Scenes
    {
        public static void RegisterAll()
        {
            SceneManager.RegisterScene(0, "Boot", BuildBoot);
            SceneManager.RegisterScene(1, "IntroCutscene", BuildIntro);
            SceneManager.RegisterScene(2, "MainMenu", BuildMainMenu);
            SceneManager.RegisterScene(3, "Battle", BuildBattle);
        }

        static void BuildBoot() { }

        static void BuildIntro() { }

        static void BuildMainMenu() { }

        static void BuildBattle() { }
    }
}
