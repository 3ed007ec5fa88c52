// The battle scene (build index 3): the run's map and every node's scene (battles, events,
// rewards, shops) live here, as in the game. Each part of the scene is built by its own file
// under Battle/, in the order a scene file's objects would wake.
namespace Start
{
    public static class BattleScene
    {
        public static void Build()
        {
            SceneParts.MakeSceneSystems();
            RunPart.Build();
            BattlePart.Build();
            DialoguePart.Build();
            RewardsPart.Build();
            ShopsPart.Build();
            EventsPart.Build();
            PausePart.Build();
            DicePoolPart.Build();
            TutorialPart.Build();
            DebugPart.Build();
            StatsPart.Build();
            EndRunPart.Build();
            VictoryPart.Build();
            SceneKit.Wire();
        }
    }
}
