// Stand-in for UnityEngine.ParticleSystem: play state and main-module settings kept as values; no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing = true;
        MinMaxGradient startColor = Color.white;
        float startRotationXMultiplier = 1f;

        public MainModule main => new MainModule(this);

        public bool isPlaying => playing;

        public void Play() => playing = true;

        public void Stop() => playing = false;

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }

            public float startRotationXMultiplier
            {
                get => system.startRotationXMultiplier;
                set => system.startRotationXMultiplier = value;
            }
        }

        /// <summary>
        /// This and MinMaxGradient keep only a constant, while Unity's versions also hold curves,
        /// gradients and two-value ranges, chosen by a mode.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constant { get; }

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color { get; }

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
