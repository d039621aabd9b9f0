// Stands in for Unity's video, plainly: a VideoPlayer prepares its clip to a blank texture, plays it for
// the clip's length and sends its audio, a clip of the same length, to the target AudioSource.
using StandIn;

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip,
        Url
    }

    public enum VideoAudioOutputMode
    {
        None,
        AudioSource,
        Direct,
        APIOnly
    }

    public class VideoClip : Object
    {
        public readonly double length;

        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class VideoPlayer : Behaviour
    {
        public bool playOnAwake = true;
        public VideoSource source;
        public VideoAudioOutputMode audioOutputMode;
        public VideoClip clip;

        private AudioSource targetAudioSource;
        private double startTime = -1;

        public bool isPrepared { get; private set; }
        public Texture texture { get; private set; }

        public double time { get { return startTime < 0 ? 0 : Host.time - startTime; } }

        public bool isPlaying { get { return startTime >= 0 && time < clip.length; } }

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            targetAudioSource = source;
        }

        public void Prepare()
        {
            isPrepared = clip != null;
            texture = isPrepared ? new Texture(clip.name) : null;
        }

        public void Play()
        {
            startTime = Host.time;

            if (audioOutputMode == VideoAudioOutputMode.AudioSource && targetAudioSource != null)
            {
                targetAudioSource.clip = new AudioClip(clip.name, (float)clip.length);
            }
        }
    }
}
