// Stand-in for Unity's AudioSource: state only, nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }

        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
