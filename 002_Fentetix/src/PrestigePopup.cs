using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

/// <summary>
/// Confirmation popup for restarting a shop. SetCity points every child widget at one shop.
/// </summary>
public class PrestigePopup : UIScreenManager.UIScreen
{
    public TransitionHelper transitionHelper;
    public Image cityIcon;
    public string targetCity;

    // We need to make sure all the elements display the current town's info instead of the current (if they aren't the same)
    public TextMeshProUGUI prestigeCityText;        // "Restart {city} Coffee Shop!"
    public Localize cityText;                       // "{current city}"

    #region Lifecycle
    public override void Show()
    {
        base.Show();
        // Show always targets the active shop first. Callers wanting another city call SetCity
        // after Show, as UIMapCity does.
        SetCity(SaveData.CurrentShop.ShopID);
        AudioController.Play("prestige_popup_open");
    }

    protected override void OnDestroy()
    {
        AudioController.Play("prestige_popup_close");
        base.OnDestroy();
    }
    #endregion
    #region Methods
    /// <summary>
    /// Forces certain elements built towards the default current city to instead
    /// display a desired city (usually the city we are attempting to restart).
    /// </summary>
    /// <param name="city"></param>
    public void SetCity(string city)
    {
        // Widgets are found with GetComponentsInChildren without inactive ones, so inactive
        // children keep their previous target.
        targetCity = city;

        // Cost Ts
        PrestigeCostWidget[] prestigeCostWidgets = GetComponentsInChildren<PrestigeCostWidget>();
        foreach (var item in prestigeCostWidgets)
        {
            item.targetShop = targetCity;
            item.UpdateView();
        }

        // Prestige level Ts
        PrestigeLevelWidget[] prestigeLevelWidgets = GetComponentsInChildren<PrestigeLevelWidget>();
        foreach (var item in prestigeLevelWidgets)
        {
            item.targetShop = targetCity;
            item.UpdateView();
        }

        // Prestige multiplier Ts
        PrestigeMultiplierWidget[] prestigeMultiplierWidgets = GetComponentsInChildren<PrestigeMultiplierWidget>();
        foreach (var item in prestigeMultiplierWidgets)
        {
            item.targetShop = targetCity;
            item.UpdateView();
        }

        // Cash Icons
        UICashIcon[] cashIcons = GetComponentsInChildren<UICashIcon>();
        foreach (var item in cashIcons)
        {
            item.overrideCurrency = ShopConfigManager.AllShopData[targetCity].moneyType;
            item.UpdateView();
        }

        // Other 
        cityIcon.sprite = ShopConfigManager.GetShopIcon(city);
        cityText.SetTerm("CITY/" + city);
        prestigeCityText.text = "Restart " + ScriptLocalization.Get("CITY/" + city) + " Coffee Shop!";
    }

    public void OnPrestigeButton()
    {
        // An empty targetCity falls back to the last shop ID. A shop missing from the save makes
        // the button do nothing.
        string targetCity = string.IsNullOrEmpty(this.targetCity) ? SaveData.Instance.lastShopID : this.targetCity;
        ShopData data = null;
        if (SaveData.Instance.shops.ContainsKey(targetCity))
        {
            data = SaveData.Instance.shops[targetCity];
        }

        if (data == null)
        {
            return;
        }

        // When PrestigeShop returns false, nothing else happens and the popup stays open.
        bool canPrestige = data.PrestigeShop();
        if (canPrestige)
        {
            // We need to disable the active game screen if it was being used
            if (null != GameScreen.Instance)
            {
                // The game screen is disabled before the animation screen is shown.
                GameScreen.Instance.enabled = false;
                var tutorial = GameScreen.Instance.GetComponentInChildren<TutorialBehaviour>();
                if (tutorial != null)
                    tutorial.CleanupAndKill();
            }
            PrestigeAnimation anim = UIScreenManager.Instance.Show<PrestigeAnimation>("PrestigeAnimation");
            // The animation starts one level below the saved level, and AdvanceNextView moves it
            // up to the saved level.
            anim.SetData(data.prestigeLevel - 1, data.ShopID);
            transitionHelper.TransitionOut();
        }

    }
    #endregion
}
