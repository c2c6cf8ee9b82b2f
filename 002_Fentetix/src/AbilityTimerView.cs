using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The equipped captain's ability button in the lobby. It shows the ability icon and the time left
/// while the ability runs or cools down, and fires it when tapped while ready.
/// </summary>
public class AbilityTimerView : MonoBehaviour
{
    public Image abilityIcon;
    public Image timerFill;
    public TextMeshProUGUI timerText;
    public Button abilityButton;
    /// <summary>
    /// Shown only while the ability can be fired.
    /// </summary>
    public GameObject readyRoot;

    AbilityEnum m_ability = AbilityEnum.none;
    bool m_wasActive;
    float m_timerTotal;

    public void UpdateAbilityStatus(AbilityEnum ability)
    {
        m_ability = ability;
        m_timerTotal = 0f;
        UpdateView();
    }

    public void UpdateAbilityIcon()
    {
        var icons = SpriteDataMapping<AbilityIcons>.Instance;
        if (null != abilityIcon && null != icons)
        {
            abilityIcon.sprite = icons.GetIcon(m_ability);
        }
    }

    /// <summary>
    /// Button handler: activates the captain's ability through GameScreen, only when it is neither
    /// running nor cooling down.
    /// </summary>
    public void OnAbilityButton()
    {
        if (IsReady())
        {
            GameScreen.Instance.OnAbilityActivate();
            UpdateView();
        }
    }

    void Update()
    {
        UpdateView();
    }

    bool IsReady()
    {
        AbilityManager manager = SingletonBehaviour<AbilityManager>.Instance;
        return m_ability != AbilityEnum.none
            && !manager.IsAbilityPassiveType(m_ability)
            && !manager.IsAbilityCurrentlyActive(m_ability)
            && !manager.IsAbilityOnCooldown(m_ability);
    }

    void UpdateView()
    {
        AbilityManager manager = SingletonBehaviour<AbilityManager>.Instance;
        bool active = manager.IsAbilityCurrentlyActive(m_ability);
        float remaining = 0f;
        if (active)
        {
            remaining = (float)manager.abilityDurations[m_ability];
        }
        else if (manager.IsAbilityOnCooldown(m_ability))
        {
            remaining = (float)SaveData.Instance.abilityCooldowns[m_ability];
        }

        // The fill runs from full to empty over each phase; the first value seen in a phase is
        // taken as its length.
        if (active != m_wasActive || remaining > m_timerTotal)
        {
            m_timerTotal = remaining;
        }
        m_wasActive = active;

        if (null != timerFill)
        {
            timerFill.fillAmount = m_timerTotal > 0f ? Mathf.Clamp01(remaining / m_timerTotal) : 0f;
        }
        if (null != timerText)
        {
            timerText.text = remaining > 0f ? UIUtility.SecondsToTimeCharString(Mathf.CeilToInt(remaining)) : string.Empty;
        }

        bool ready = IsReady();
        if (null != abilityButton)
        {
            abilityButton.interactable = ready;
        }
        if (null != readyRoot && readyRoot.activeSelf != ready)
        {
            readyRoot.SetActive(ready);
        }
    }
}
