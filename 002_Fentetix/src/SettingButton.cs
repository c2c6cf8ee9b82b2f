/*
 * A settings row that keeps one value under a PlayerPrefs key and shows it as toggle images, a
 * slider, or both. OnEnable reads the stored value into the view. OnButton flips a 0/1 int, swaps
 * the images, fires OnToggle, plays a tap sound and saves. OnSliderChange writes the float on
 * every drag step, pushes it to the audio categories for the "Music" and "SFX" keys, and refreshes
 * SoundManager. OnSliderRelease plays a slide sound and calls PlayerPrefs.Save.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using I2.Loc;

public class SettingButton : MonoBehaviour
{
    [BoxGroup("CONFIG")]
    public SettingsButtonType settingType;

    [BoxGroup("CONFIG")]
    public string playerPrefsKey;

    [ShowIf("ShowToggleCallback"), BoxGroup("CONFIG")]
    public UnityEvent OnToggle;

    [BoxGroup("Layout")]
    public Localize titleLoc;

    [BoxGroup("Layout")]
    public Localize descLoc;

    [BoxGroup("Layout")]
    public Image ToggleOnImage;
    [BoxGroup("Layout")]
    public Image ToggleOffImage;
    [BoxGroup("Layout")]
    public Slider Slider;

    void OnEnable()
    {
        UpdateView();
    }
    
    void UpdateView()
    {
        // Setup toggle
        bool active = PlayerPrefs.GetInt(playerPrefsKey, 0) == 1;
        if (null != ToggleOnImage) {
            ToggleOnImage.gameObject.SetActive(active);
        }
        if (null != ToggleOffImage) {
            ToggleOffImage.gameObject.SetActive(!active);
        }

        // Slider
        float sliderVal = PlayerPrefs.GetFloat(playerPrefsKey, 1.0f);
        if (null != Slider) {
            Slider.value = sliderVal;
        }
    }

    public void OnButton()
    {
        OnToggleChange();
    }

    public void OnSliderChange()
    {
        if (null != Slider) {
            OnFloatChange(Slider.value);
        }
    }

    public void OnSliderRelease()
    {
        AudioController.Play("button_slide");
        PlayerPrefs.Save();
    }

    void OnToggleChange()
    {
        // With an empty key nothing is written, so curr stays false and every press shows the on
        // state.
        bool curr = PlayerPrefs.GetInt(playerPrefsKey, 0) == 1;
        bool final = !curr;
        if (!string.IsNullOrEmpty(playerPrefsKey)) {
            PlayerPrefs.SetInt(playerPrefsKey, final ? 1 : 0);
        }

        if (null != ToggleOnImage) {
            ToggleOnImage.gameObject.SetActive(final);
        }
        if (null != ToggleOffImage) {
            ToggleOffImage.gameObject.SetActive(!final);
        }
        
        // The event fires after the new value is stored, so listeners that read the key see the
        // flipped value.
        OnToggle.Invoke();

        AudioController.Play("button_tap");
        PlayerPrefs.Save();
    }

    void OnFloatChange(float v)
    {
        if (!string.IsNullOrEmpty(playerPrefsKey)) {
            // Only stored in memory here. The slider saves to disk on release, so drag steps are
            // not each flushed.
            PlayerPrefs.SetFloat(playerPrefsKey, v);
        }

        // Only the keys "Music" and "SFX" reach the audio categories; SoundManager then re-reads
        // its volumes from those same keys.
        if (playerPrefsKey == "Music") {
            AudioController.SetCategoryVolume("Music", v);
        } else if (playerPrefsKey == "SFX") {
            AudioController.SetCategoryVolume("SFX", v);            
        }
        // This runs for every slider key, not only the two audio keys, and always after the new
        // value has been written.
        SoundManager.Instance.initVolumes();
    }

    // Odin
    bool ShowToggleCallback()
    {
        // Odin calls this by name through ShowIf, so OnToggle appears in the inspector only for
        // Button and Toggle types.
        return settingType == SettingsButtonType.Button || settingType == SettingsButtonType.Toggle;
    }
}
