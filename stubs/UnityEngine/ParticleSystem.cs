// Stand-in for Unity's ParticleSystem: state only, no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public bool useAutoRandomSeed { get; set; } = true;

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
