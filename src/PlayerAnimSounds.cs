/*
 * Animation event targets that stop the current clip and start the hydraulic clip, or only stop
 * it.
 */
using UnityEngine;

public class PlayerAnimSounds : MonoBehaviour
{
    public void PlayTowSound()
    {
        AudioManager.instance.StopSoundClip();
        AudioManager.instance.PlaySoundClip("hydraulic", true);
    }

    public void StopTowSound()
    {
       AudioManager.instance.StopSoundClip();
    }
}
