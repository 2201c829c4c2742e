// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener. Nothing is heard. Not Unity's code.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    /// <summary>Keeps its playing state until Stop or Pause, or until a clip that does not loop has played out.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;
        float started;

        public bool isPlaying => playing && (loop || clip == null || Time.unscaledTime - started < clip.length);
        public void Play()
        {
            playing = true;
            started = Time.unscaledTime;
        }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
