/*
 * Shows a model's upgrade cost, level and held cash as suffixed text, refreshing all of it on
 * level-up and only the cash on amount change.
 */
using TMPro;
using UnityEngine;

public class StationView : MonoBehaviour
{
    public TextMeshProUGUI upgradeCostText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI cashAmountText;

    protected BaseModel m_data;

    public void AssignData(BaseModel p_data)
    {
        UnregisterEvents(m_data);
        m_data = p_data;
        // Removing handlers from the new model first keeps it subscribed once, even if the same
        // model is assigned again.
        UnregisterEvents(m_data);
        RegisterEvents(m_data);

        UpdateText();
    }

    public virtual void UpdateText()
    {
        // Cost and level texts are optional; the cash text is required.
        if (null != upgradeCostText)
            upgradeCostText.text = UIUtility.Suffixify(m_data.upgradeCost);
        if (null != levelText)
            levelText.text = m_data.level + "";

        cashAmountText.text = UIUtility.Suffixify(m_data.containsAmount);
    }

    /// <summary>
    /// Both arguments are ignored; the model's current amount is shown.
    /// </summary>
    public virtual void UpdateCashAmount(double pAmount, double currAmount)
    {
        cashAmountText.text = UIUtility.Suffixify(m_data.containsAmount);
    }

    void UnregisterEvents(BaseModel p_data)
    {
        if (p_data == null) return;

        p_data.OnLevelUp -= UpdateText;
        p_data.OnAmountChange -= UpdateCashAmount;
    }

    void RegisterEvents(BaseModel p_data)
    {
        if (p_data == null) return;

        p_data.OnLevelUp += UpdateText;
        p_data.OnAmountChange += UpdateCashAmount;
    }
}
