using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by clip name on one source, so StopSoundClip stops whatever plays.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource source;
    public AudioClip[] clips;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A sound that is already playing is left to go on, so calling this every step does not
    /// restart it.
    /// </summary>
    public void PlaySound(string name)
    {
        PlaySoundClip(name, false);
    }

    public void PlaySoundClip(string name, bool loop)
    {
        if (source.isPlaying && source.clip != null && source.clip.name == name)
            return;
        source.clip = clips.First(clip => clip.name == name);
        source.loop = loop;
        source.Play();
    }

    public void StopSoundClip()
    {
        source.Stop();
    }
}
