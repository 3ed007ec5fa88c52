// Stand-in for UnityEngine.ParticleSystem: play state and module settings are kept (modules write through, as in Unity); no particles.
namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0 }
    public enum ParticleSystemStopBehavior { StopEmitting = 1 }

    public class ParticleSystem : Component
    {
        bool playing;
        float radialMultiplier, radius = 1f, radiusThickness = 1f;
        bool emissionEnabled = true, velocityEnabled;
        MinMaxCurve startLifetime = 5f, rateOverTime = 10f;
        MinMaxGradient startColor = Color.white;

        public bool isPlaying => playing;
        public void Play() => Play(true);
        /// <summary>
        /// withChildren is ignored and only this system's flag is set, whereas Unity also plays
        /// child particle systems when it is true.
        /// </summary>
        public void Play(bool withChildren) { playing = true; }
        public void Stop() => Stop(true);
        /// <summary>
        /// withChildren and stopBehavior are ignored here, whereas Unity also stops child systems
        /// when withChildren is true.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { playing = false; }
        public void Clear() { }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem s;
            internal ShapeModule(ParticleSystem s) { this.s = s; }
            public float radius { get => s.radius; set => s.radius = value; }
            public float radiusThickness { get => s.radiusThickness; set => s.radiusThickness = value; }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem s;
            internal VelocityOverLifetimeModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.velocityEnabled; set => s.velocityEnabled = value; }
            public float radialMultiplier { get => s.radialMultiplier; set => s.radialMultiplier = value; }
        }

        [System.Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin, constantMax;
            public AnimationCurve curve;

            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; curve = null; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curve = null; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [System.Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin, colorMax;

            public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
