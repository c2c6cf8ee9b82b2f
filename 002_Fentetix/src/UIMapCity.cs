/*
 * One city marker on the map, set up from a shop's balance data. It sets the localized names and
 * icon, shows the locked or unlocked parts depending on whether the save holds that shop, and
 * shows the unlock price when locked. The icon effect stays on only for the current shop, and the
 * prestige badge appears when the shop is unlocked and its own currency covers the prestige cost.
 * Tapping unlock either switches to an owned shop or, if the current shop's currency covers the
 * price, pays it and adds a new ShopData entry stamped with the unbiased UTC time.
 */
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
using TMPro;
using I2.Loc;
using Sirenix.OdinInspector;

public class UIMapCity : MonoBehaviour
{
    [BoxGroup("Config")]
    public Color NormalFillColor;
    [BoxGroup("Config")]
    public Color LockedFillColor;

    [BoxGroup("Ref")]
    public GameObject UnlockedRoot;
    [BoxGroup("Ref")]
    public GameObject LockedRoot;
    [BoxGroup("Ref")]
    public GameObject LockedIcon;
    [BoxGroup("Ref")]
    public GameObject PrestigeRoot;

    [BoxGroup("Ref")]
    public Image CityIcon;

    [BoxGroup("Ref")]
    public TextMeshProUGUI[] CityNames;

    [BoxGroup("Ref")]
    public Localize[] CityNameLocs;

    [BoxGroup("Ref")]
    public TextMeshProUGUI UnlockCost;

    [BoxGroup("Ref")]
    public UIEffect CityIconEffect;

    [BoxGroup("Runtime")]
    public string ShopID;

    private ShopGameBalanceData m_data;

    public void SetupCity(ShopGameBalanceData shopConfig)
    {
        m_data = shopConfig;
        ShopID = shopConfig.name;
        // City names setup
        string cityName = shopConfig.GetShopNameLoc();
        for (int i = 0; i < CityNameLocs.Length; i++)
        {
            CityNameLocs[i].SetTerm(cityName);
        }

        // Setup city icon
        CityIcon.sprite = SpriteDataMapping<CityIcons>.Instance.GetIcon(m_data.name);

        bool isUnlocked = SaveData.Instance.shops.ContainsKey(ShopID);
        UnlockedRoot.SetActive(isUnlocked);
        LockedRoot.SetActive(!isUnlocked);
        LockedIcon.SetActive(!isUnlocked);

        CityIconEffect.effectColor = isUnlocked ? NormalFillColor : LockedFillColor;
        CityIconEffect.enabled = !isUnlocked || ShopID == SaveData.CurrentShop.ShopID;

        if (!isUnlocked)
        {
            UnlockCost.text = UIUtility.Suffixify(shopConfig.ShopCost);
        }


        // This is the final setting: only the current shop's icon keeps the effect, whether locked
        // or not.
        CityIconEffect.enabled = (ShopID == SaveData.CurrentShop.ShopID);

        // Cost icons setup
        double prestigeCost = ShopConfigManager.GetPrestigeCost(ShopID);
        // Affordability here uses the currency of this city's own money type, not the current
        // shop's currency.
        double currentCurrencyAmount = SaveData.Instance.GetCurrency(ShopConfigManager.AllShopData[ShopID].moneyType);
        bool canAfford = currentCurrencyAmount >= prestigeCost;
        PrestigeRoot.SetActive(canAfford && isUnlocked);
    }

    public void OnUnlockButton()
    {
        // An owned shop skips the purchase and behaves as a tap.
        if (SaveData.Instance.shops.ContainsKey(ShopID))
        {
            OnTap();
            return;
        }

        // The unlock price is paid from the current shop's currency, not from this city's money
        // type.
        var currCash = SaveData.Instance.currShopCurrency;
        if ((double)currCash >= m_data.ShopCost)
        {
            SaveData.Instance.currShopCurrency -= m_data.ShopCost;
            // Setup new city data
            var data = new ShopData(m_data.name);
            data.lastVisitTime = FentetixTime.ToUnixTime(FentetixTime.UnbiasedUtcNow());
            SaveData.Instance.shops.Add(m_data.name, data);

            // ShopID came from m_data.name in SetupCity, so this holds after the Add; LockedIcon
            // and PrestigeRoot are not refreshed here.
            bool isUnlocked = SaveData.Instance.shops.ContainsKey(ShopID);

            UnlockedRoot.SetActive(isUnlocked);
            LockedRoot.SetActive(!isUnlocked);

            //  Clear border if shop is finally unlocked
            CityIconEffect.enabled = (ShopID == SaveData.CurrentShop.ShopID);
        }
        else
        {
            AudioController.Play("error");
        }
    }

    public void ShowPrestigePopup()
    {
        var popup = UIScreenManager.Instance.Show<PrestigePopup>();
        // SetCity points the popup's cost, level, multiplier and cash widgets at this city instead
        // of the current one.
        popup.SetCity(ShopID);
    }

    public void OnTap()
    {
        // Already current city?
        if (SaveData.Instance.lastShopID == m_data.name)
        {
            // Tapping the current shop only closes the map and restores the normal menu; any other
            // shop goes through ChangeShop.
            var mapScreen = UIScreenManager.Instance.GetScreenComponent<MapScreen>();
            mapScreen.RemoveSelf();
            MainGUI.ShowMenu(MainGUIConfig.NormalConfig);
        }
        else
        {
            GameCore.instance.ChangeShop(m_data.name);
            
        }
    }
}
