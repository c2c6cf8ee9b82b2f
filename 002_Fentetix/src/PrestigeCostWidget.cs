using DG.Tweening;
using UnityEngine;
using TMPro;

/// <summary>
/// Shows a shop's prestige cost, in red when the active shop's currency cannot cover it.
/// </summary>
public class PrestigeCostWidget : MonoBehaviour
{
    public TextMeshProUGUI targetText;
    public int levelOffset;
    public string targetShop;

    #region Lifecycle
    private void OnEnable()
    {
        UpdateView();
        // Colors refresh on every money change while the widget is enabled. OnDisable removes the
        // handler.
        CurrencyManager.OnMoneyChange += UpdateColors;
    }

    private void OnDisable()
    {
        CurrencyManager.OnMoneyChange -= UpdateColors;
    }
    #endregion
    #region Methods
    /// <summary>
    /// An empty targetShop means the active shop. A shop missing from the save falls back to the
    /// active shop's prestige level.
    /// </summary>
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

        // Get cost
        double cost = 0;
        int maxPrestige = ShopConfigManager.GetMaxPrestige(shop);
        // Counts levelOffset plus the next level. For example, level 4, offset 0 and max 5 gives
        // "-" instead of a cost.
        bool isMax = currentLevel + 1 + levelOffset >= maxPrestige;
        // The cost is looked up at the current level plus levelOffset.
        cost = ShopConfigManager.GetPrestigeCost(shop, currentLevel + levelOffset);

        // Update text
        targetText.text = UIUtility.Suffixify(cost);
        if (isMax)
        {
            targetText.text = "-";
        }

        // Update colors
        UpdateColors();
    }

    public void UpdateColors()
    {
        // Get cost
        double cost = 0;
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
        cost = ShopConfigManager.GetPrestigeCost(shop, currentLevel + levelOffset);

        // Update text colors
        bool canAfford = (double)SaveData.Instance.currShopCurrency >= cost;
        // Affordability is judged against the active shop's currency, whichever shop is targeted.
        targetText.color = canAfford ? Color.white : Color.red;
    }
    #endregion
}
