// Stands in for Unity's audio: an AudioSource plays its clip for the clip's length (or while looping),
// with its volume held to 0..1; what is heard goes to Host.Sounds, none of it while AudioListener.pause.
using StandIn;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float pitch = 1f;
        public float spatialBlend;

        [SerializeField]
        private float sourceVolume = 1f;
        private bool playing;
        private double startTime;

        public float volume { get { return sourceVolume; } set { sourceVolume = Mathf.Clamp01(value); } }

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Host.time - startTime < clip.length); }
        }

        /// <summary>
        /// A disabled source plays nothing, as in Unity.
        /// </summary>
        public void Play()
        {
            if (enabled)
            {
                playing = true;
                startTime = Host.time;
                Host.Heard(clip);
            }
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (enabled)
            {
                Host.Heard(oneShot);
            }
        }
    }
}
