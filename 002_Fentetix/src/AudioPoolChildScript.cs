using UnityEngine;

/// <summary>
/// One pooled audio source of SoundManager. It follows the volume of its sound type and the global
/// pitch while it lives.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioPoolChildScript : MonoBehaviour
{
    public AudioSource AudioSourceInstance;

    public SoundManager.SoundType SoundType { get; set; }

    void Awake()
    {
        if (AudioSourceInstance == null)
        {
            AudioSourceInstance = GetComponent<AudioSource>();
        }

        SoundManager.VolumeChange += OnVolumeChange;
        SoundManager.PitchChange += OnPitchChange;
    }

    void OnDestroy()
    {
        SoundManager.VolumeChange -= OnVolumeChange;
        SoundManager.PitchChange -= OnPitchChange;
    }

    void OnVolumeChange(SoundManager.SoundType soundType, float volume)
    {
        if (soundType == SoundType)
        {
            AudioSourceInstance.volume = volume;
        }
    }

    void OnPitchChange(float pitch)
    {
        AudioSourceInstance.pitch = pitch;
    }
}
