/*
 * Applies the quality level and target frame rate and persists both through PlayerPrefs. Init runs
 * the startup order: a first launch with no saved level stores Low and uses 30 fps, then any saved
 * frame rate and saved level are applied. Changing the level raises OnQualityChanged after
 * CurrentQualityLevel is updated.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class QualityController
{

    private const string targetFrameRate = "targetFrameRate";
    private const string currentQualityLevel = "currentQualityLevel";

    public static Action<QualityLevel> OnQualityChanged;
    public static QualityLevel CurrentQualityLevel;

    public static void Init()
    {
        CheckQualitySettingSet();

        InitFrameRate();
        InitQualityLevel();
    }

    public static void SetFrameRate(int framesPerSecond)
    {
        Application.targetFrameRate = framesPerSecond;
        PlayerPrefs.SetInt(targetFrameRate, framesPerSecond);
    }

    public static void SetQualityLevel(QualityLevel qualityLevel)
    {
        SetQuality(qualityLevel);
        PlayerPrefs.SetString(currentQualityLevel, CurrentQualityLevel.ToString());
    }

    static void CheckQualitySettingSet()
    {
        string checkVal = PlayerPrefs.GetString(currentQualityLevel);
        if (string.IsNullOrEmpty(checkVal))
        {
            // If this is the first time a user has opend the app, set low/30
            SetQualityLevel(QualityLevel.Low);
            // The 30 fps is not written to PlayerPrefs, so InitFrameRate, which then reads 0,
            // leaves it in place.
            Application.targetFrameRate = 30;
        }
    }

    static void InitFrameRate()
    {
        int frameRate = PlayerPrefs.GetInt(targetFrameRate);
        if (frameRate > 0)
        {
            Application.targetFrameRate = frameRate;
        }
    }

    static void InitQualityLevel()
    {
        string qualityLevel = PlayerPrefs.GetString(currentQualityLevel);
        if (!string.IsNullOrEmpty(currentQualityLevel) && Enum.IsDefined(typeof(QualityLevel), qualityLevel))
        {
            // Parse is reached only for a name Enum.IsDefined accepts, so it cannot throw here.
            CurrentQualityLevel = (QualityLevel)Enum.Parse(typeof(QualityLevel), qualityLevel);
            SetQuality(CurrentQualityLevel);
        }
    }

    /// <summary>
    /// Finds the enum name among QualitySettings.names; a name not present falls back to index 0,
    /// the first configured level.
    /// </summary>
    static int GetQualityIndex(string qualityString)
    {
        string[] qualityNames = QualitySettings.names;
        for (int i = 0; i < qualityNames.Length; i++)
        {
            if (qualityString == qualityNames[i])
                return i;
        }
        return 0;
    }

    static void SetQuality(QualityLevel qualityLevel)
    {
        string qualityString = qualityLevel.ToString();
        int qualityIndex = GetQualityIndex(qualityString);

        QualitySettings.SetQualityLevel(qualityIndex);
        CurrentQualityLevel = qualityLevel;
        if (OnQualityChanged != null)
            OnQualityChanged(qualityLevel);
    }

}

public enum QualityLevel
{
    Low, Medium, High
}
