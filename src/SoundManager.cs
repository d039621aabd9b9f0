using UnityEngine;

/// <summary>
/// Plays the race's shared sounds on its own AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    [SerializeField]
    private AudioClip audioCountdownTick;

    public void PlayCountdownTick()
    {
        GetComponent<AudioSource>().PlayOneShot(audioCountdownTick);
    }
}
