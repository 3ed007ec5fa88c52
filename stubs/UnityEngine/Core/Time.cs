// Stand-in for UnityEngine.Time: simulated time, a fixed 0.02 s step per frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        public static float time => (float)Engine.time;
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static int frameCount => Engine.frame;
    }
}
