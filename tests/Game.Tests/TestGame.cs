using System;
using System.IO;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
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
        // with the character (Moonie, else unlocked first): the run's map. A seed makes the run's
        // rolls repeat; a save folder may be given.
        public static string StartRun(int? seed = null, string dataPath = null, string character = "Moonie")
        {
            dataPath = Start(dataPath);
            if (seed != null) RandomUtilities.RNGSingleton = new System.Random(seed.Value);
            Type("click Yes", "click Skip");
            SceneParts.SaveSystem.SetPlayedTutorial();
            Resources.Load<PlayerProgressionData>("Player/PlayerProgressionData").UnlockCharacter(Resources.Load<Character>("Characters/" + character));
            Type("click Title", "click NewGame", "click " + character, "click Play");
            return dataPath;
        }

        // Plays each purifying die of the hand on the first enemy still corrupted, while the player may choose.
        public static void PlayPurifyDice()
        {
            GameStateManager states = ReferenceSingleton<GameStateManager>.Instance;
            CurrentCorruptedAnimals enemies = SceneKit.Asset<CurrentCorruptedAnimals>("Battle/CurrentCorruptedAnimals");
            foreach (DiceInstance die in ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand().Where(d => d.ActionFace.BattleAction is PurifyAction).ToList())
            {
                GameObject enemy = enemies.activeCorruptedAnimals.FirstOrDefault(e => e != null && e.activeInHierarchy && e.GetComponent<CorruptionStats>().CurrentCorruption > 0);
                if (enemy == null || states.CurrentState != states.ChooseActionState) break;
                Commands.Click(die.gameObject);
                EngineHost.RunUntilIdle();
                Type("click " + enemy.name + "/Target");
            }
        }

        // Turn after turn the purifying dice, then End Turn, until the battle is won or the turns run out.
        public static void WinBattle(int turns = 15)
        {
            GameStateManager states = ReferenceSingleton<GameStateManager>.Instance;
            for (int turn = 0; turn < turns && states.CurrentState != states.EndOfBattleState; turn++)
            {
                PlayPurifyDice();
                if (states.CurrentState == states.ChooseActionState) Type("click EndTurn");
            }
        }

        public static void Type(params string[] commands)
        {
            foreach (string command in commands) Commands.Execute(command, TextWriter.Null);
        }

        public static int SceneIndex => SceneManager.GetActiveScene().buildIndex;
    }
}
