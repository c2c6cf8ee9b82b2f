// this manages all sound related stuff in the gameplay
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
public class SoundManager : SingletonBehaviour<SoundManager>
{
    /// <summary>
    /// Keys of the audio-source pools. Any type passed to GetFreeAudioSource or delayedSetInactive
    /// must appear in SoundPoolConfiguration, or the dictionary lookup throws KeyNotFoundException.
    /// </summary>
    public enum SoundType
    {
        Default,
        Music,
        VoiceOver,
        SoundEffect,
        Interruptable
    }
    
    [Serializable]
    public struct SoundTypePoolConfig
    {
        public SoundType soundTypeEnum;
        public int numberOfAudioSourcesPooled;
    }

    /// <summary>
    /// Holds the idle sources of one type. A source is removed when handed out and added back by
    /// delayedSetInactive when its clip ends.
    /// </summary>
    public class AudioSourceListDefinition
    {
        public List<AudioPoolChildScript> AudioSourceList = new List<AudioPoolChildScript>();
    }
    
    public List<SoundTypePoolConfig> SoundPoolConfiguration = new List<SoundTypePoolConfig>();

    /// <summary>
    /// Time.time of the last PlaySoundAtPoint start, used to detect a second start in the same
    /// frame.
    /// </summary>
    private float LastAudioPlayedTime = 1f;

    public float queueDelay = 0.5f;
    
    public AudioSource musicSource;
    public AudioSource cutoffSource;

    [ShowInInspector] float m_sfxVolume = 1;
    [ShowInInspector] float m_musicVolume = 1;
    [ShowInInspector] float m_voVolume = 1;

    public const string sfxKey = "SFX";
    public const string voKey = "AudioVoiceOverVolume";
    public const string musicKey = "Music";

    const float c_musicFadeTime = 1; //in seconds
    /// <summary>
    /// With a ratio of 1 the muffled music volume is simply musicVolume times the category ratio.
    /// </summary>
    const float c_musicMuffleRatio = 1; // x% of the actual value
    float m_categoryMuffleRatio = 1;
    bool m_mutedByAds = false;

    AudioClip m_nextAudioClip;

    /// <summary>
    /// Static, so the pitch is shared by every play and survives scene loads.
    /// </summary>
    static float m_globalPitchSetting = 1;

    public static SoundManager instance
    {
        get
        {
            return SoundManager.Instance;
        }
    }
    public static float GlobalPitchSetting
    {
        get
        {
            return m_globalPitchSetting;
        }

        set
        {
            // Listeners run before the field is stored, so they must use the passed value; reading
            // GlobalPitchSetting inside a handler still returns the old pitch.
            PitchChange?.Invoke(value);
            m_globalPitchSetting = value;
        }
    }

    public delegate void OnVolumeChange(float value);

    public static event Action<float> PitchChange;
    public static event Action<SoundType, float> VolumeChange;

    /// <summary>
    /// Maps each configured SoundType to its idle-source list; filled once in GeneratePool.
    /// </summary>
    private Dictionary<SoundType,AudioSourceListDefinition> SoundToListAudioSource = new Dictionary <SoundType, AudioSourceListDefinition>();
    
    AudioListener m_listener = null;    
    int m_cutoffPriority;

    bool m_isMusicPaused = false;
    public GameObject AudioSourcePoolChildPrefab;
    const int AUDIO_SOURCE_POOL_COUNT = 100;
    const int INTERRUPTABLE_AUDIO_SOURCE_POOL_COUNT = 10;


    public float sfxVolume {
        get{
            return m_sfxVolume;
        }
        set {
            // Clamps to 0..1 (1.4 becomes 1), persists to PlayerPrefs and notifies listeners of
            // both SoundEffect and Default. The music setter likewise covers Music and
            // Interruptable.
            m_sfxVolume = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(sfxKey, m_sfxVolume);

            if(VolumeChange != null)
            {
                VolumeChange.Invoke(SoundType.SoundEffect, m_sfxVolume);
                VolumeChange.Invoke(SoundType.Default, m_sfxVolume);
            }
        }
    }

    public float voVolume {
        get {
            return m_voVolume;
        }
        set {
            m_voVolume = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(voKey, m_voVolume);
            if(cutoffSource!=null)
                cutoffSource.volume = m_voVolume;

            if(VolumeChange != null)
            {
                VolumeChange.Invoke(SoundType.VoiceOver, m_voVolume);
            }
        }
    }

    public float musicVolume {
        get {
            return m_musicVolume;
        }
        set {
            m_musicVolume = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(musicKey, m_musicVolume);

            if(null != musicSource)
            {
                // The source gets the muffled volume (music times category ratio), while
                // PlayerPrefs keeps the raw setting.
                musicSource.volume = GetMuffledMusicVolume();
            }

            if(VolumeChange != null)
            {
                VolumeChange.Invoke(SoundType.Music, m_musicVolume);
                VolumeChange.Invoke(SoundType.Interruptable, m_musicVolume);
            }
        }
    }

    public float categoryMusicVolume
    {
        get
        {
            return m_categoryMuffleRatio;
        }
        set
        {
            m_categoryMuffleRatio = value;
            // Self-assignment reruns the musicVolume setter to push the new ratio to musicSource.
            // For example, music 0.8 with ratio 0.5 sets the source to 0.4. It also re-saves and
            // raises VolumeChange.
            this.musicVolume = this.musicVolume;
        }
    }

    protected override void Awake()
    {
        // The pool is built in Awake so it exists before other objects' Start methods try to play
        // sounds.
        DontDestroyOnLoad(this.gameObject);
        base.Awake();
        GeneratePool();
    }
    
    void Start()
    {
        initVolumes();
    }

    /// <summary>
    /// Pausing the app pauses playing music and remembers that it did. Resuming unpauses it, and
    /// calls Play whenever the source is still silent.
    /// </summary>
    void OnApplicationPause(bool isPaused) {
        if (null == musicSource) {
            return;
        }else if(isPaused) {
            if(musicSource.isPlaying) {
                musicSource.Pause();
                m_isMusicPaused = true;
            }
        }else{
            if(m_isMusicPaused) {
                musicSource.UnPause();
                m_isMusicPaused = false;
            }
            if(!musicSource.isPlaying ) {
                musicSource.Play();
            }
        }
    }

    /// <summary>
    /// Each value goes through its setter, so the loaded values are clamped, written back and
    /// broadcast; missing keys default to 1.
    /// </summary>
    public void initVolumes() {
        sfxVolume = PlayerPrefs.GetFloat(sfxKey, 1f);
        voVolume = PlayerPrefs.GetFloat(voKey, 1f);
        musicVolume = PlayerPrefs.GetFloat(musicKey, 1f);
    }
    
    /// <summary>
    /// Hands out a source from the Default pool without starting a timer, so nothing here returns
    /// it to the pool.
    /// </summary>
    public static AudioPoolChildScript GetInterruptableAudioSource()
    {
        return SoundManager.Instance.GetFreeAudioSource(true, SoundType.Default);
    }

    public static void AudioPlay(AudioClip audioClip)
    {
        if(audioClip != null)
        {
            SoundManager.Instance.playMain(audioClip);
        }
    }

    /// <summary>
    /// For each config entry, instantiates the given number of child sources under the manager,
    /// tags them with the type and parks them inactive. A type listed twice makes Add throw.
    /// </summary>
    private void GeneratePool()
    {
        foreach (var soundTypeConfiguration in SoundPoolConfiguration)
        {
            AudioSourceListDefinition audioSourceListDefinition = new AudioSourceListDefinition();
            for (int i = 0; i < soundTypeConfiguration.numberOfAudioSourcesPooled; i++)
            {
                GameObject audioSourceContainer = Instantiate(AudioSourcePoolChildPrefab);
                audioSourceContainer.transform.parent = transform;
                AudioPoolChildScript audioSource = audioSourceContainer.GetComponent<AudioPoolChildScript>();
                audioSource.SoundType = soundTypeConfiguration.soundTypeEnum;
                audioSourceListDefinition.AudioSourceList.Add(audioSource);
                audioSourceContainer.SetActive(false);
            }
            SoundToListAudioSource.Add(soundTypeConfiguration.soundTypeEnum, audioSourceListDefinition);
        }
    }

    /// <summary>
    /// Takes the first idle source of the type and activates it. Returns null when the pool is
    /// exhausted, and callers then drop the sound.
    /// </summary>
    private AudioPoolChildScript GetFreeAudioSource(bool interruptableAudioSource = false, SoundType soundType = SoundType.Default)
    {
        AudioSourceListDefinition audioSourceDefinition = SoundToListAudioSource[soundType];
        if (audioSourceDefinition.AudioSourceList.Count > 0)
        {
            AudioPoolChildScript audioSource = audioSourceDefinition.AudioSourceList.First();
            audioSourceDefinition.AudioSourceList.Remove(audioSource);
            audioSource.gameObject.SetActive(true);
            return audioSource;
        }

        return null;
    }
    /// <summary>
    /// Plays from the Default pool at the global pitch and releases the source after the clip's
    /// length. Unlike PlaySoundAtPoint, it does not set volume or spatial blend.
    /// </summary>
    private void playMain(AudioClip audioClip)
    {
        if (null != audioClip) {
            AudioPoolChildScript AudioSource = GetFreeAudioSource();
            if (AudioSource == null)
            {
                return;
            }
            AudioSource.AudioSourceInstance.pitch = GlobalPitchSetting;
            AudioSource.AudioSourceInstance.clip = audioClip;
            StartCoroutine(delayedSetInactive(AudioSource, audioClip.length));
            AudioSource.AudioSourceInstance.Play();
        }
    }

    /// <summary>
    /// Returns a source to its type's pool after the given seconds. The list is fetched before
    /// waiting. The source is reset (stopped, parent, pitch, loop, doppler) so the next user starts
    /// clean.
    /// </summary>
    private IEnumerator delayedSetInactive(AudioPoolChildScript audioSourceToSetInactive, float seconds, bool isInterruptible = false,
        SoundType soundType = SoundType.Default)
        {
            if (audioSourceToSetInactive == null)
            {
                //means quitting game or changing rooms
                yield break;
            }
            AudioSourceListDefinition AudioSourceDefinition = SoundToListAudioSource[soundType];
            yield return new WaitForSeconds(seconds);
            // If the source died with a parent it was attached to, for example through
            // PlaySoundOnTransform, a fresh one is built so the pool keeps its size.
            if (audioSourceToSetInactive == null)
            {
                // the source was destroyed together with the transform it was attached to
                GameObject replacementContainer = Instantiate(AudioSourcePoolChildPrefab);
                replacementContainer.transform.parent = transform;
                audioSourceToSetInactive = replacementContainer.GetComponent<AudioPoolChildScript>();
                audioSourceToSetInactive.SoundType = soundType;
            }
            audioSourceToSetInactive.transform.SetParent(transform);
            audioSourceToSetInactive.AudioSourceInstance.Stop();
            audioSourceToSetInactive.AudioSourceInstance.pitch = GlobalPitchSetting;
            audioSourceToSetInactive.AudioSourceInstance.loop = false;
            audioSourceToSetInactive.AudioSourceInstance.dopplerLevel = 1f;
            audioSourceToSetInactive.gameObject.SetActive(false);
            
            AudioSourceDefinition.AudioSourceList.Add(audioSourceToSetInactive);
        }

    void AdsOpened()
    {
        if (!m_mutedByAds)
        {
            m_mutedByAds = true;

            // Fades the global listener volume to 0 over half a second; the flag stops a second
            // call from restarting the fade. AdsClosed fades it back to 1 the same way.
            DOVirtual.Float(1, 0, 0.5f, (value) =>
            {
                AudioListener.volume = value;
            });
        }
    }

    void AdsClosed()
    {
        if (m_mutedByAds)
        {
            m_mutedByAds = false;

            DOVirtual.Float(0, 1, 0.5f, (value) =>
            {
                AudioListener.volume = value;
            });
        }
    }

    public AudioPoolChildScript PlaySound(AudioClip p_clip, SoundType soundType = SoundType.Default) {
        return PlaySoundAtPoint(p_clip, this.transform.position, soundType);
    }

    //not really used for 2D games: allows you to create bgm that is fixed to another gameObject (for panning so sound follows with the button/menu/guy/whatever)
    public AudioPoolChildScript PlaySoundOnTransform(AudioClip p_clip, Transform p_parent)
    {
        // PlaySound can return null (pool empty or a same-frame deferral), and then nothing is
        // reparented.
        AudioPoolChildScript AudioSource = PlaySound(p_clip);
        if (null != AudioSource && null != p_parent)
        {
            AudioSource.transform.SetParent(p_parent);
        }
        return AudioSource;
    }

    public AudioPoolChildScript PlaySoundAtPoint(AudioClip p_clip, Vector3 p_position, SoundType soundType = SoundType.Default) {
        if (null == p_clip) {
            return null;
        }
        // A second sound started in the same frame is retried 0.05 s later and this call returns
        // null. For example, two calls in one frame give one immediate sound and one delayed
        // sound.
        if (Time.time - LastAudioPlayedTime == 0)
        {
            CoroutineUtil.SimpleTimer(0.05f, () =>
            {
                PlaySoundAtPoint(p_clip, p_position, soundType);
            });
            return null;
        }
            
        AudioPoolChildScript AudioSource = GetFreeAudioSource(false, soundType);
        if (AudioSource == null)
        {
            return null;
        }
        AudioSource.AudioSourceInstance.clip = p_clip;
        AudioSource.transform.position = p_position;
        // Every pool type uses the sfx volume here. spatialBlend 1 makes the sound fully 3D at
        // p_position.
        AudioSource.AudioSourceInstance.volume = m_sfxVolume;
        AudioSource.AudioSourceInstance.spatialBlend = 1;
            
        StartCoroutine(delayedSetInactive(AudioSource, p_clip.length, false, soundType));
        AudioSource.AudioSourceInstance.Play();

        LastAudioPlayedTime = Time.time;
        return AudioSource;
    }

    public AudioSource PlayMusic(AudioClip p_music, float p_fadeTime = -1) {
        // Requesting the clip already loaded does nothing, so repeated calls don't restart the
        // track.
        if(null != musicSource && musicSource.clip == p_music) {
            return musicSource;
        }

        //We will switch when the fade is complete
        var fadeTime = p_fadeTime == -1 ? c_musicFadeTime : p_fadeTime;

        // While music plays, the source fades down to 0.01 and finishMusicFade swaps in the new
        // clip once fadeTime has passed. CancelInvoke keeps only the latest requested switch
        // pending.
        if (null != musicSource && musicSource.isPlaying) {
            DOVirtual.Float(musicSource.volume, 0.01f, fadeTime, (value) =>
            {
                musicSource.volume = value;
            });
            
            CancelInvoke("finishMusicFade");
            Invoke("finishMusicFade", fadeTime);
            m_nextAudioClip = p_music;
        }else if(null != musicSource && !musicSource.isPlaying) {
            musicSource.clip = p_music;

            // When silent, the new clip starts at once and fades in over the default time,
            // ignoring p_fadeTime.
            DOVirtual.Float(musicSource.volume, GetMuffledMusicVolume(), c_musicFadeTime, (value) =>
            {
                musicSource.volume = value;
            });

            musicSource.enabled = true;
            musicSource.mute = false;
            musicSource.Play();
        }
        return musicSource;
    }

    public void fadeMusic(float p_fadeTime = -1, float p_value = -0.1f) {

        var fadeTime = p_fadeTime == -1 ? c_musicFadeTime : p_fadeTime;
        // Negative targets (the default -0.1) become 0.01. Any target of 0 or below also stops the
        // music after the fade. For example, fadeMusic(2) fades to 0.01 over 2 s and then stops,
        // while fadeMusic(1, 0.3) keeps playing at 0.3.
        var targetValue = p_value < 0 ? 0.01f : p_value;
        DOVirtual.Float(musicSource.volume, targetValue, fadeTime, (value) =>
        {
            musicSource.volume = value;
        });

        if(p_value <= 0) {
            CancelInvoke("stopMusic");
            Invoke("stopMusic", fadeTime);
        }
    }
    public void muffleMusic(float p_ratio) {
        // Scales the current muffled volume by p_ratio over one second. For example, 0.8 with
        // ratio 0.5 gives 0.4. Nothing is saved, and unmuffleMusic fades back.
        DOVirtual.Float(musicSource.volume, GetMuffledMusicVolume() * p_ratio, c_musicFadeTime, (value) =>
        {
            musicSource.volume = value;
        });
    }
    public void unmuffleMusic() {
        if(null != musicSource) {
            DOVirtual.Float(musicSource.volume, GetMuffledMusicVolume(), c_musicFadeTime, (value) =>
            {
                musicSource.volume = value;
            });
            
            musicSource.enabled = true;
            musicSource.mute = false;
        }
    }

    void stopMusic() {
        if (null == musicSource) {
            return;
        }
        // Clearing the clip means a later PlayMusic with the same clip no longer matches the
        // equality check and will start playback.
        musicSource.clip = null;
        musicSource.Stop();
    }

    /// <summary>
    /// Invoked after the fade-out in PlayMusic. It swaps in m_nextAudioClip, fades up to the
    /// muffled volume, then clears the pending clip.
    /// </summary>
    void finishMusicFade() {
        if(null != musicSource) {
            DOVirtual.Float(musicSource.volume, GetMuffledMusicVolume(), c_musicFadeTime, (value) =>
            {
                musicSource.volume = value;
            });

            //fade in the music
            musicSource.enabled = true;
            musicSource.mute = false;

            musicSource.clip = m_nextAudioClip;
            musicSource.Play();
        }
        m_nextAudioClip = null;
    }

    float GetMuffledMusicVolume() {
        return m_musicVolume * c_musicMuffleRatio * m_categoryMuffleRatio;
    }
}
