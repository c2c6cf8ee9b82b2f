// Stand-in for ClockStone Audio Toolkit's AudioController: a silent sound device; sounds, music and category volumes are taken and not played.
public static class AudioController
{
    public static void Play(string audioID) { }

    public static void Play(string audioID, float volume, float delay = 0f, float startTime = 0f) { }

    public static void PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f) { }

    public static void SetCategoryVolume(string name, float volume) { }
}
