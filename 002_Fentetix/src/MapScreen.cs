/*
 * Runs the world map screen. Each time it is shown, it sets the HUD to the header-with-dismiss
 * layout, plays the open sound, and places one city per shop into the country slot given by that
 * shop's continent and index. It records which country holds each shop's city in cityDict. The
 * zoom buttons step a uniform scale on the content between configured limits.
 */
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapScreen : UIScreenManager.UIScreen
{
    [BoxGroup("Config")]
    public float zoomIncrement;
    [BoxGroup("Config")]
    public float minContentScale;
    [BoxGroup("Config")]
    public float maxContentScale;
    [BoxGroup("Config")]
    public GameObject CityPrefab;

    [BoxGroup("Layout")]
    public RectTransform mainContentRect;

    [BoxGroup("Layout")]
    public UIMapCountry[] NorthContinentCountries;
    [BoxGroup("Layout")]
    public UIMapCountry[] MidContinentCountries;
    [BoxGroup("Layout")]
    public UIMapCountry[] SouthContinentCountries;
    [BoxGroup("Layout")]
    public UIMapCountry[] IslandCountries;

    [BoxGroup("Runtime")]
    public Dictionary<string, UIMapCountry> cityDict = new Dictionary<string, UIMapCountry>();

    public override void Show()
    {
        base.Show();
        MainGUI.ShowMenu(MainGUIConfig.HeaderWithDismiss);
        AudioController.Play("map_open");
        SpawnCities();
    }

    protected override void OnDestroy()
    {
        AudioController.Play("map_close");
        base.OnDestroy();
    }

    /// <summary>
    /// Another screen may change the HUD layout while the map is covered, so the layout is applied
    /// again whenever the map returns to the front or becomes active.
    /// </summary>
    public override void OnRegainFrontScreen()
    {
        base.OnRegainFrontScreen();
        MainGUI.ShowMenu(MainGUIConfig.HeaderWithDismiss);
    }

    public override void OnRegainActive()
    {
        base.OnRegainActive();
        MainGUI.ShowMenu(MainGUIConfig.HeaderWithDismiss);
    }

    private void SpawnCities()
    {
        foreach (ShopGameBalanceData shopData in ShopConfigManager.AllShopData.Values)
        {
            int contIndex = shopData.continentCountryIndex;
            UIMapCountry[] countryArr = GetCountryArray(shopData.continent);
            // A shop whose index falls past the end of its continent's array is skipped. Example:
            // with three countries, index 3 is skipped. A negative index is not filtered here.
            if (contIndex < countryArr.Length)
            {
                countryArr[contIndex].SpawnCity(shopData, CityPrefab);
                cityDict.Add(shopData.name, countryArr[contIndex]);
            }
        }
    }

    public void ZoomIn()
    {
        // Reads only the x scale and writes the result to all three axes. Example: scale 1.0,
        // increment 0.25 and max 1.2 give 1.2, not 1.25.
        float newContentScale = Mathf.Min(mainContentRect.localScale.x + zoomIncrement, maxContentScale);
        mainContentRect.localScale = new Vector3(newContentScale, newContentScale, newContentScale);
    }

    public void ZoomOut()
    {
        float newContentScale = Mathf.Max(mainContentRect.localScale.x - zoomIncrement, minContentScale);
        mainContentRect.localScale = new Vector3(newContentScale, newContentScale, newContentScale);
        CheckForMaxZoomedOut();
    }

    public void CheckForMaxZoomedOut()
    {
    }

    public UIMapCountry[] GetCountryArray(MapContinent cont)
    {
        switch (cont)
        {
            case MapContinent.North:
                return NorthContinentCountries;
            case MapContinent.Mid:
                return MidContinentCountries;
            case MapContinent.South:
                return SouthContinentCountries;
            case MapContinent.Island:
                return IslandCountries;
            default:
                // Any continent other than the four listed returns null.
                return null;
        }
    }
}
