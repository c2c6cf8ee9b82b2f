/*
 * A country shape on the map. It instantiates a city prefab at CitySpawnLocation, sets it up from
 * the shop data, and swaps its outline to the selected sprite when that shop is the current one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
using TMPro;
using I2.Loc;
using Sirenix.OdinInspector;

public class UIMapCountry : MonoBehaviour
{
    [BoxGroup("Outline")]
    public Image CityImage;

    [BoxGroup("Outline")]
    public Sprite CitySprite;

    [BoxGroup("Outline")]
    public Sprite CitySpriteSelected;

    [BoxGroup("Ref")]
    public RectTransform CitySpawnLocation;

    [BoxGroup("Ref")]
    public RectTransform EnvironmentRoot;

    [BoxGroup("Runtime")]
    public UIMapCity CurrentCity;

    /// <summary>
    /// Editor Reset callback: fills CityImage from this object's own Image when it is unassigned.
    /// </summary>
    private void Reset()
    {
        if (CityImage == null)
        {
            CityImage = gameObject.GetComponent<Image>();
        }
    }

    public void SpawnCity(ShopGameBalanceData shopConfig, GameObject cityPrefab)
    {
        GameObject instantiatedCity = Instantiate(cityPrefab, CitySpawnLocation, false);
        if (instantiatedCity != null)
        {
            CurrentCity = instantiatedCity.GetComponent<UIMapCity>();
            // If the prefab has no UIMapCity, CurrentCity stays null and no setup runs, but the
            // border below is still set.
            if (CurrentCity != null)
            {
                CurrentCity.SetupCity(shopConfig);
            }
        }

        SetWhiteBorder(shopConfig.name == SaveData.CurrentShop.ShopID);
    }

    public void SetWhiteBorder(bool enabled)
    {
        // With no selected sprite assigned, the outline sprite is left unchanged for both true and
        // false.
        if (CitySpriteSelected != null)
        {
            CityImage.sprite = enabled ? CitySpriteSelected : CitySprite;
        }
    }
}
