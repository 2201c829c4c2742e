/*
 * Wraps an AudioSource that loops one clip and fades its volume toward a target instead of
 * jumping. Play and Stop only set the target. Update eases the volume toward it and stops the
 * source once a fade-out is nearly silent. The class is not a MonoBehaviour, so its owner must
 * call Update every frame.
 */
using UnityEngine;

namespace DigitalRuby.RainMaker
{
    public class LoopingAudioSource
    {
        public LoopingAudioSource(MonoBehaviour script, AudioClip clip)
        {
            // Each instance adds another AudioSource to the owning script's GameObject.
            AudioSource = script.gameObject.AddComponent<AudioSource>();
            AudioSource.loop = true;
            AudioSource.clip = clip;
            AudioSource.Stop();
            TargetVolume = 1.0f;
        }

        public AudioSource AudioSource { get; private set; }
        public float TargetVolume { get; private set; }

        public void Play(float targetVolume)
        {
            // A source that is already playing keeps its current volume, so calling Play again
            // only changes the target without an audible jump.
            if (!AudioSource.isPlaying)
            {
                AudioSource.volume = 0.0f;
                AudioSource.Play();
            }
            TargetVolume = targetVolume;
        }

        public void Stop()
        {
            // Only sets the target; Update fades out and stops the source once volume is all but
            // zero (the eased fade never reaches zero exactly).
            TargetVolume = 0.0f;
        }

        public void Update()
        {
            if (AudioSource.isPlaying)
            {
                // Each frame covers a deltaTime fraction of the remaining gap: with volume 0,
                // target 1 and deltaTime 0.02, the volume becomes 0.02 and then 0.0396.
                float newVolume = Mathf.Lerp(AudioSource.volume, TargetVolume, Time.deltaTime);
                AudioSource.volume = newVolume;
                if (TargetVolume == 0.0f && newVolume < 0.001f)
                {
                    AudioSource.Stop();
                }
            }
        }
    }
}
