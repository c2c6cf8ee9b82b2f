using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

/// <summary>
/// Popup listing cities for a moon move, with a gem cost that updates every frame.
/// </summary>
public class MoveMoonPopup : UIScreenManager.UIScreen
{
    public Button UpgradeButton;
    public TextMeshProUGUI MoveGemCostTxt;
    public GameObject NoShopsPresentGameObject;
    public GameObject MainLayoutPanel;

    public List<MoveMoonCityPanel> MoonPanelInstances = new List<MoveMoonCityPanel>();

    private List<string> shopsToRefreshed = new List<string>();

    [System.Serializable]
    public class MoveMoonCityPanel
    {
        public GameObject Root;
        public Localize CityNameLoc;
    }

    public override void Show()
    {
        base.Show();

        PopulateShopPanels();
        CheckButtonState();

        // Removing the handler before adding it keeps a single subscription when Show runs more
        // than once.
        MoonManager.OnMoonTickRefresh -= PopulateShopPanels;
        MoonManager.OnMoonTickRefresh += PopulateShopPanels;
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The static event must not keep calling into a destroyed popup.
        MoonManager.OnMoonTickRefresh -= PopulateShopPanels;
    }

    private void CheckButtonState()
    {
        // With no shops listed, only the empty-state object is shown.
        bool canRefresh = shopsToRefreshed.Count > 0;
        NoShopsPresentGameObject.SetActive(!canRefresh);
        MainLayoutPanel.SetActive(canRefresh);
    }

    private void PopulateShopPanels()
    {
        shopsToRefreshed.Clear();
        // The owned shops whose moon tick comes next are the ones a move refreshes.
        foreach (ShopGameBalanceData shopData in ShopConfigManager.AllShopData.Values)
        {
            if (SaveData.Instance.shops.ContainsKey(shopData.name) && shopData.moonTickLocation == MoonManager.NextMoonInterval())
            {
                shopsToRefreshed.Add(shopData.name);
            }
        }

        // Each listed shop fills one panel with the term "CITY/" plus its ID. Panels beyond the
        // listed count are hidden.
        for (int i = 0; i < MoonPanelInstances.Count; i++)
        {
            // The tick has logged them for refresh, show this panel instance information
            if (shopsToRefreshed.Count > i)
            {
                MoonPanelInstances[i].CityNameLoc.SetTerm("CITY/" + shopsToRefreshed[i]);
                MoonPanelInstances[i].Root.SetActive(true);
                continue;
            }

            // Hide panel instances that do not have information
            MoonPanelInstances[i].Root.SetActive(false);
        }
    }

    private void Update()
    {
        // The cost depends on the seconds left to the next tick, so it is recomputed every frame.
        MoveGemCostTxt.text = CurrencyManager.GetInstantUnlockGemCost(MoonManager.SecondsToNextMoonTick()).ToString();
    }

    public void OnPurchaseClick()
    {
        // The price is taken at the tap, as shown; the moon moves only when the gems are spent.
        int seconds = MoonManager.SecondsToNextMoonTick();
        if (CurrencyManager.Spend(ResourceType.moongem, CurrencyManager.GetInstantUnlockGemCost(seconds), "move_moon"))
        {
            MoonManager.HandleIdleTime(seconds);
        }
    }
}
