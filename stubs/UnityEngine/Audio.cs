// Stand-in for Unity's audio (plain: AudioSource keeps its state and plays nothing).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip shot)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}
