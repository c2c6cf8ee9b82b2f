/*
 * Exposes QualityController's level and frame-rate setters as component methods that also save
 * each choice.
 */
using UnityEngine;

public class QualitySettingsHelper : MonoBehaviour
{

    public void SetQuality(QualityLevel qualityLevel)
    {
        QualityController.SetQualityLevel(qualityLevel);
    }

    public void SetFrameRate(int frames)
    {
        QualityController.SetFrameRate(frames);
    }

}
