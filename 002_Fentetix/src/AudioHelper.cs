/*
 * Forwards sound requests from scene objects: a clip goes to SoundManager only when it is not
 * null, while sound and music IDs pass straight to AudioController.
 */
using UnityEngine;

public class AudioHelper : MonoBehaviour {

    public void AudioPlay(AudioClip audioClipToPlay)
    {
        if (audioClipToPlay != null)
        {
            SoundManager.AudioPlay(audioClipToPlay);
        }
    }
    
    public void AudioPlay(string audioID)
    {
        AudioController.Play(audioID);
    }

    public void PlayMusic(string musicID)
    {
        AudioController.PlayMusic(musicID);
    }
}
