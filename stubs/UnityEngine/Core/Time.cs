// Stand-in for UnityEngine.Time: simulated time, a fixed 0.02 s step per frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = EngineHost.FrameTime;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float time => (float)Engine.time;
        public static float fixedTime => (float)Engine.time;
        public static float unscaledTime => (float)Engine.unscaledTime;
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static double timeAsDouble => Engine.time;
        public static double realtimeSinceStartupAsDouble => Engine.unscaledTime;
        public static float timeSinceLevelLoad => (float)(Engine.time - SceneManagement.SceneManager.LoadTime);
        public static int frameCount => Engine.frame;
    }
}
