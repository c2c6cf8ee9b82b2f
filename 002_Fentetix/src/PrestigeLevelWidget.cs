/*
 * Shows a shop's prestige level as a number, or MAX. The level comes from the named shop's save
 * entry, or from the current shop when that entry is missing; levelOffset is added to it and
 * displayLevelOffset is added on top for display.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

public class PrestigeLevelWidget : MonoBehaviour
{
    public TextMeshProUGUI targetText;
    public int levelOffset;
    public string targetShop;
    public int displayLevelOffset = 1;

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

        int maxPrestige = ShopConfigManager.GetMaxPrestige(shop);
        // Example: level 4, levelOffset 1 and max 5 give 5 >= 5, so the text is MAX; with
        // levelOffset 0 it reads 4 + 0 + 1 = 5.
        bool isMax = currentLevel + levelOffset >= maxPrestige;

        // Update text
        targetText.text = (currentLevel + levelOffset + displayLevelOffset).ToString();
        if (isMax)
        {
            targetText.text = "MAX";
        }
    }
    #endregion
}
