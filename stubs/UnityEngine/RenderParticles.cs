// Stand-in for the Unity engine's ParticleSystem (UnityEngine), not the engine itself.
// Particles are only counted, never simulated or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private MinMaxGradient _startColor = new MinMaxGradient { color = Color.white };

        public MainModule main => new MainModule(this);

        public int particleCount { get; private set; }

        public void Emit(int count)
        {
            particleCount += count;
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxGradient startColor
            {
                get => _system._startColor;
                set => _system._startColor = value;
            }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
        }
    }
}
