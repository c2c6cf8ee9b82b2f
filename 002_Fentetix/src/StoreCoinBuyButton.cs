/*
 * A store button that sells shop cash for moongems. The cash is the current idle cash rate times
 * the item's time multiplier, and the gem price is fixed per item. A free grant counted under the
 * item name in SaveData.FreeStoreItems is used up in place of gems and gives the same cash. After
 * every click the view is rebuilt, so the price label and the reward reflect the remaining grants
 * and the live cash rate.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using Newtonsoft.Json;
using MoreMountains.NiceVibrations;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class StoreCoinBuyButton : MonoBehaviour
{
    public TextMeshProUGUI coinRewardAmountText;

    public TextMeshProUGUI moonGemCostText;
    
    public StoreItemHolder storeItemHolder;

    private StoreItem buyType
    {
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
        // Free grants are used up before gems and give the same cash.
        if (numFree > 0) 
        {
            SaveData.Instance.FreeStoreItems[buyType.ToString()] = numFree - 1;
        }
        {
            int cost = CoinBuyTypeToGemCost(buyType);
            // When a grant was consumed, the || skips Spend, so no gems are charged.
            bool gemsSpent = numFree > 0 || CurrencyManager.Spend(ResourceType.moongem, cost, buyType.ToString(), true);

            if (gemsSpent) 
            {
                // Spawn particles
                FlowParticleManager.SpawnFlowParticleExplosion(
                    moonGemCostText.transform as RectTransform, MainGUI.instance.dismissMoneyFlowTransform, UICommonSprites.Instance.cashSprite,
                    new FlowParticleOptions() {
                        sequenceNumber = 10,
                        size = 40.0f,
                        sequenceDelay = 0.0f
                    },
                    null
                );

                // Give reward
                double cashRate = GameCore.GetIdleCashRate(SaveData.CurrentShop.stations, SaveData.CurrentShop.conveyor);
                double timeMult = buyType.timeMultiplier;
                // The reward is computed at click time, so it grows as the shop's stations and
                // conveyor improve.
                SaveData.Instance.currShopCurrency += cashRate * timeMult;
            }
        }

        // Rebuilds the label so it moves from "2x" to "1x", and back to the gem price once the
        // last grant is used.
        UpdateView();
    }

    void UpdateView() 
    {
        double cashRate = GameCore.GetIdleCashRate(SaveData.CurrentShop.stations, SaveData.CurrentShop.conveyor);
        double timeMult = buyType.timeMultiplier;
        int cost = CoinBuyTypeToGemCost(buyType);
        moonGemCostText.text = cost.ToString();

        // Check if we have free items
        ObscuredInt numFree = 0;
        SaveData.Instance.FreeStoreItems.TryGetValue(buyType.ToString(), out numFree);
        if (numFree > 0) 
        {
            cost = 0;
            // Example: 3 remaining grants replace the gem price with "3x".
            moonGemCostText.text = numFree + "x";
        }

        // Shows the same rate × multiplier product that a purchase adds.
        coinRewardAmountText.text = UIUtility.Suffixify(cashRate * timeMult);
    }

    /// <summary>
    /// Coin12Hour costs 100, Coin5Day 500, Coin30Day 2000; any other item costs 1.
    /// </summary>
    static int CoinBuyTypeToGemCost(StoreItem t)
    {
        int cost = 1;
        if (t == StoreItem.Coin12Hour) {
            cost = 100;
        } else if (t == StoreItem.Coin5Day) {
            cost = 500;
        } else if (t == StoreItem.Coin30Day) {
            cost = 2000;
        }
        return cost;
    }
}
