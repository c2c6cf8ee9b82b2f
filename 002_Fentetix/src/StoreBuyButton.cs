/*
 * A store button that pays for an item either with a free grant or with moongems, then gives its
 * reward. Free grants are counted per item name in SaveData.FreeStoreItems. Cost and reward come
 * from GameBalance's StoreItemCostRewards table. When the item's resourceValue names a
 * ResourceType, that resource is earned and a popup appears. Otherwise the shop's idle cash rate
 * times the item's time multiplier is added to shop currency, with a particle burst.
 */
using System;
using UnityEngine;
using TMPro;
using I2.Loc;
using Newtonsoft.Json;
using MoreMountains.NiceVibrations;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class StoreBuyButton : MonoBehaviour 
{
    public TextMeshProUGUI itemText;

    public TextMeshProUGUI costText;
    
    public StoreItemHolder storeItemHolder;

    private StoreItem buyType
    {
        // Read from the holder on every use, so a change to the holder's item takes effect at the
        // next click or enable.
        get { return storeItemHolder.GetStoreItem(); }
    }

    void OnEnable()
    {
        UpdateView();
    }

    public void OnBuyButton() 
    {
        // Check if we have free items
        ObscuredInt numFree = 0;
        SaveData.Instance.FreeStoreItems.TryGetValue(buyType.ToString(), out numFree);
        // A free grant is used up instead of gems and gives the same reward.
        if (numFree > 0)
        {
            SaveData.Instance.FreeStoreItems[buyType.ToString()] = numFree - 1;
        }
        {
            // Cost
            Structs.CostRewardStruct storeItemInfo = BuyTypeToGemInfo(buyType);
            // The || short-circuits: when a grant was just used, Spend is never called and no gems
            // are taken.
            bool gemsSpent = numFree > 0 || CurrencyManager.Spend(ResourceType.moongem, storeItemInfo.costValue, buyType.ToString(), true);

            if (gemsSpent) 
            {
                // The string must match an enum member name exactly; e.g. "moongem" matches
                // ResourceType.moongem and takes the resource branch.
                if (Enum.IsDefined(typeof(ResourceType), buyType.resourceValue)) 
                {
                    // Give reward
                    ResourceType resType = (ResourceType)Enum.Parse(typeof(ResourceType), buyType.resourceValue);
                    CurrencyManager.Earn(resType, storeItemInfo.rewardValue, buyType.ToString());

                    // Start pop
                    ResourceGainPopup.ShowResourceGain(storeItemInfo.rewardValue, resType, Rarity.common);
                }
                else
                {
                    // Give reward
                    double cashRate = GameCore.GetIdleCashRate(SaveData.CurrentShop.stations, SaveData.CurrentShop.conveyor);
                    double timeMult = buyType.timeMultiplier;
                    // Example: a rate of 50 and a multiplier of 3600 add 180000 to the current
                    // shop's currency.
                    SaveData.Instance.currShopCurrency += cashRate * timeMult;

                    // Spawn particles
                    Sprite shopIcon = UICommonSprites.Instance.GetSpriteForStringType(buyType.resourceValue);
                    FlowParticleManager.SpawnFlowParticleExplosion(
                        costText.transform as RectTransform, MainGUI.instance.dismissMoneyFlowTransform, shopIcon,
                        new FlowParticleOptions() {
                            sequenceNumber = 10,
                            size = 40.0f,
                            sequenceDelay = 0.0f
                        },
                        null
                    );
                }
            }
        }
    }

    /// <summary>
    /// The cost label first shows the gem price, then is replaced by the remaining grant count,
    /// e.g. 2 grants show "2x".
    /// </summary>
    void UpdateView()
    {
        Structs.CostRewardStruct info = BuyTypeToGemInfo(buyType);
        costText.text = info.costValue.ToString();
        itemText.text = info.rewardValue.ToString();

        // Check if we have free items
        ObscuredInt numFree = 0;
        SaveData.Instance.FreeStoreItems.TryGetValue(buyType.ToString(), out numFree);
        if (numFree > 0) {
            costText.text = numFree + "x";
        }
    }

    /// <summary>
    /// Scans every entry for the item; a later match overwrites an earlier one. With no match, the
    /// default struct is returned, so cost and reward are both zero.
    /// </summary>
    static Structs.CostRewardStruct BuyTypeToGemInfo(StoreItem t)
    {
        Structs.CostRewardStruct info = new Structs.CostRewardStruct();
        var dict = GameBalance.Instance.StoreItemCostRewards;
        foreach (var p in dict) {
            if (t == p.Key) {
                info = p.Value;
            }
        }
        return info;
    }
}
