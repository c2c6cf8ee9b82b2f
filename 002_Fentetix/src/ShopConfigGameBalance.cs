/*
 * Shared asset holding per-shop balance rows; CityIcons reads each row's name as an icon key.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentetix;


[CreateAssetMenu(menuName = "ScriptableObject/ShopConfigGameBalance", fileName = "ShopConfigGameBalance")]
public class ShopConfigGameBalance : ScriptableSingleton<ShopConfigGameBalance>
{
    [GameBalance("shopconfig_gamebalance")]
    public List<ShopGameBalanceData> shopConfigData;
}
