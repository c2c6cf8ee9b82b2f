/*
 * Shows a pressed or unpressed look for one quality preset and, when pressed, applies that
 * preset's quality level and frame rate. It listens to QualityController.OnQualityChanged, so
 * every enabled button refreshes when any of them changes the level.
 */
using UnityEngine;

public class QualityButton : MonoBehaviour
{
    public QualityLevel QualityLevelForButton;
    public int FrameRate;
    public GameObject PressedButton;
    public GameObject UnPressedButton;

    void OnEnable()
    {
        QualityController.OnQualityChanged -= InitButtonState;
        QualityController.OnQualityChanged += InitButtonState;
        InitButtonState(QualityLevelForButton);
    }

    /// <summary>
    /// The argument is ignored; the state always comes from CurrentQualityLevel.
    /// </summary>
    void InitButtonState(QualityLevel qualtiyLevel)
    {
        PressedButton.SetActive(QualityController.CurrentQualityLevel == QualityLevelForButton);
        UnPressedButton.SetActive(!(QualityController.CurrentQualityLevel == QualityLevelForButton));
    }

    public void OnPress()
    {
        QualityController.SetQualityLevel(QualityLevelForButton);
        QualityController.SetFrameRate(FrameRate);
        InitButtonState(QualityLevelForButton);
    }

    void OnDestroy()
    {
        QualityController.OnQualityChanged -= InitButtonState;
    }

}
