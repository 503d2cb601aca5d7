using UnityEngine;

/// <summary>
/// Plays the scripts' sound effects once each on its GameObject's AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private AudioSource source;

    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    public void PlayOneShot(AudioClip clip)
    {
        source.PlayOneShot(clip);
    }
}
