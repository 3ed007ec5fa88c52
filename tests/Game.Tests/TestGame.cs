using System;
using System.IO;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    // Starts the program as `dotnet run --project start` does, and types the player's commands.
    public static class TestGame
    {
        public static string NewDataPath() => Directory.CreateTempSubdirectory("astrea-test").FullName;

        // The start program's scenes and first scene, with the given save folder (a new one if none).
        public static string Start(string dataPath = null)
        {
            dataPath ??= NewDataPath();
            Environment.SetEnvironmentVariable("ASTREA_DATA_PATH", dataPath);
            EngineHost.Reset();
            // A launch starts with the game not yet initialized (a static, kept between tests).
            Astrea.GameInitializer.ResetInitialize();
            Scenes.RegisterAll();
            SceneManager.LoadScene(0);
            EngineHost.RunUntilIdle();
            return dataPath;
        }

        // A first launch past the consent and the intro, the tutorial marked played, and New Game
        // with Moonie: the run's map. A seed makes the run's rolls repeat.
        public static string StartRun(int? seed = null)
        {
            string dataPath = Start();
            if (seed != null) RandomUtilities.RNGSingleton = new System.Random(seed.Value);
            Type("click Yes", "click Skip");
            SceneParts.SaveSystem.SetPlayedTutorial();
            Type("click Title", "click NewGame", "click Moonie", "click Play");
            return dataPath;
        }

        public static void Type(params string[] commands)
        {
            foreach (string command in commands) Commands.Execute(command, TextWriter.Null);
        }

        public static int SceneIndex => SceneManager.GetActiveScene().buildIndex;
    }
}
