/*
 * Shows a shop's prestige multiplier rate at its current level plus levelOffset, rounded to a
 * whole number with an x suffix, or MAX once that level reaches the shop's maximum. The level
 * comes from the named shop's save entry if present, otherwise from the current shop.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

public class PrestigeMultiplierWidget : MonoBehaviour
{
    public TextMeshProUGUI targetText;
    public int levelOffset;
    public string targetShop;

    #region Lifecycle
    private void OnEnable()
    {
        UpdateView();
    }
    #endregion
    #region Methods
    public void UpdateView()
    {
        // Get the shop this should target
        string shop = string.IsNullOrEmpty(targetShop) ? SaveData.CurrentShop.ShopID : targetShop;

        // Get a copy of the shop data.
        int currentLevel = 0;
        if (SaveData.Instance.shops.ContainsKey(shop))
        {
            currentLevel = SaveData.Instance.shops[shop].prestigeLevel;
        }
        else
        {
            currentLevel = SaveData.CurrentShop.prestigeLevel;
        }

        // Get multiplier
        double multiplierPct = 0;
        int maxPrestige = ShopConfigManager.GetMaxPrestige(shop);
        bool isMax = currentLevel + levelOffset >= maxPrestige;
        // isMax was computed before this add, so the offset is counted once there; the rate lookup
        // below uses the offset level.
        currentLevel += levelOffset;
        // Math.Round defaults to banker's rounding, so a rate of 2.5 shows as 2x and 3.5 as 4x.
        multiplierPct = ShopConfigManager.GetPrestigeMultiplierRate(shop, currentLevel);
        
        // Round the text to the nearest whole number
        int rounded = (int)System.Math.Round(multiplierPct);

        // Update text
        targetText.text = rounded + "x";
        if (isMax)
        {
            targetText.text = "MAX";
        }
    }
    #endregion
}
