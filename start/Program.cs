// The start program: plays the Unity player's part. It registers the scene builders, loads the
// first scene, runs frames and reads the player's typed commands from standard input.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene(0);
            EngineHost.RunUntilIdle();
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!Commands.Execute(line, Console.Out)) break;
            }
            return 0;
        }
    }
}
