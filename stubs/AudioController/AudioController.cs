// Stand-in for ClockStone Audio Toolkit's AudioController: a silent sound device that keeps category volumes and the current music.
using System.Collections.Generic;

public static class AudioController
{
    private static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    public static string CurrentMusic { get; private set; }

    public static void Play(string audioID) { }

    public static void Play(string audioID, float volume, float delay = 0f, float startTime = 0f) { }

    public static void PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        CurrentMusic = audioID;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        categoryVolumes[name] = volume;
    }

    public static float GetCategoryVolume(string name)
    {
        float volume;
        return categoryVolumes.TryGetValue(name, out volume) ? volume : 1f;
    }
}
