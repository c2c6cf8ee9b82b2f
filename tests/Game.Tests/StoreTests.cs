/*
 * Tests the store by running the game on scripts of commands (wait, call, look, quit), mostly
 * after a 15 second start. Results are read from the printed screen dump and from the newest save
 * the run wrote, either as a SaveData or as raw JSON. NewDataFolderWithSave seeds a starting save,
 * such as gems, cash or open counters, before the run. Two tests skip the game loop and call
 * static members directly: the ad completion event and the cents-to-price conversion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        [Fact]
        public void StoreShowsTheCostAndRewardOfEveryItem()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15", "call MainGUI.ShowStore", "wait 1", "look", "quit");

            Assert.Contains("screen: StoreScreen", output);
            // The loop below checks every item in the balance, so this count holds the store at
            // exactly three items.
            Assert.Equal(3, GameBalance.Instance.StoreItemCostRewards.Count);
            foreach (var item in GameBalance.Instance.StoreItemCostRewards)
            {
                // Each item key is also the name of its row under StoreScreen in the dump, so the
                // row texts can be matched from the balance alone.
                Assert.Contains("StoreScreen/" + item.Key + "/costText: " + item.Value.costValue, output);
                Assert.Contains("StoreScreen/" + item.Key + "/itemText: " + item.Value.rewardValue, output);
            }
            // The moongem prices of the three coin packs are checked as fixed numbers, not read
            // from the balance.
            Assert.Contains("StoreScreen/Coin12Hour/moonGemCostText: 100", output);
            Assert.Contains("StoreScreen/Coin5Day/moonGemCostText: 500", output);
            Assert.Contains("StoreScreen/Coin30Day/moonGemCostText: 2000", output);
        }

        [Fact]
        public void BuyingAStoreItemWithMoongemsGrantsItAndSpendsTheGems()
        {
            // Seeds 500 moongems. One buy press should leave 450 and add 3 golden moon tokens.
            string data = PlayerRun.NewDataFolderWithSave(save => save[ResourceType.moongem] = 500);
            // The first look comes one second after the buy, while the gain popup is still open.
            // The second look comes three seconds later.
            string output = PlayerRun.Run(data, "wait 15",
                "call MainGUI.ShowStore", "wait 1",
                "call StoreBuyButton.OnBuyButton", "wait 1",
                "look", "wait 3", "look", "quit");

            Assert.Contains("ResourceGainPopup/countText: +3", output);
            // The gain popup closes by itself once its two seconds are up.
            Assert.DoesNotContain("screen: ResourceGainPopup", output.Substring(output.LastIndexOf("> waited 3 s")));
            Assert.Contains("UICanvas/MainGUI/dismissMoonGemText: 450", output);
            // Reads the save written at the end of the run, so the gem spend is checked as stored
            // and not only as shown.
            SaveData save = PlayerRun.LoadNewestSave(data);
            Assert.Equal(450, (int)save._resourceCount[ResourceType.moongem]);
            Assert.Equal(3, (int)save._resourceCount[ResourceType.goldenmoontoken]);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void CoinPackTheGemsCannotPayForSpendsNothing()
        {
            // 150 gems pay for one 12 hour pack at 100 but not a second one: 150 - 100 = 50 left.
            string data = PlayerRun.NewDataFolderWithSave(save => save[ResourceType.moongem] = 150);
            string output = PlayerRun.Run(data, "wait 15",
                "call MainGUI.ShowStore", "wait 1",
                "call StoreCoinBuyButton.OnBuyButton", "call StoreCoinBuyButton.OnBuyButton", "wait 1",
                "look", "quit");

            // The second press cannot be paid and sends the player to the gem area instead.
            Assert.Contains("UICanvas/MainGUI/dismissMoonGemText: 50", output);
            SaveData save = PlayerRun.LoadNewestSave(data);
            Assert.Equal(50, (int)save._resourceCount[ResourceType.moongem]);
            // The paid press adds 12 hours of the idle rate, which is 0 until the conveyor is automated.
            Assert.Contains("StoreScreen/Coin12Hour/coinRewardAmountText: 0", output);
            // Cash stays at the starting 10 because the paid pack added 0 coins.
            Assert.Equal(10, (double)save._moneyTypes["continent1"]);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void GemPurchaseFailsUnpaidAndGrantsNothing()
        {
            // No seeded save, so the player starts with no moongems.
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, "wait 15",
                "call MainGUI.ShowStore", "wait 1",
                "call StoreScreen.BuyXXSmallGems", "wait 3",
                "look", "quit");

            // The log must show the purchase starting and then being declined, after which the
            // store is still on screen.
            Assert.Contains("[Store] InitiatePurchase com.fentetix.idle.tycoon.coffeecraze.moongems_xxsmall", output);
            Assert.Contains("IAP Fail: PaymentDeclined", output);
            Assert.Contains("screen: StoreScreen", output);
            Assert.Contains("UICanvas/MainGUI/dismissMoonGemText: 0", output);
            JObject save = PlayerRun.NewestSave(data);
            // A failed purchase writes no moongem entry at all, not even a 0, and the IAPsAwarded
            // record stays 0.
            Assert.False(PlayerRun.LoadNewestSave(data)._resourceCount.ContainsKey(ResourceType.moongem));
            Assert.Equal(0, (int)save["recordList"]["IAPsAwarded"]);
        }

        [Fact]
        public void BarrierAdCutsTheUnlockTimeOncePerAd()
        {
            // A later point of play: counters 1 to 5 open and cash for counter 6's timed barrier (240 M, 1 h).
            string data = PlayerRun.NewDataFolderWithSave(save =>
            {
                // Take(5) opens stations 0 to 4, so station 5 (counter 6) is the timed barrier
                // under test.
                save.shops["youngstown"].stations.Take(5).ToList().ForEach(counter => counter.isUnlocked = true);
                // 250 M is more than the barrier's 240 M cost.
                save._moneyTypes["continent1"] = 250e6;
            });
            // Ten seconds pass after the barrier starts, then two more after the first ad, before
            // the first look.
            string output = PlayerRun.Run(data, "wait 15", "call BarrierView.OnStartBarrier", "wait 10",
                "call BarrierView.OnUnlockAdButton", "wait 2", "look",
                "call BarrierView.OnUnlockAdButton", "wait 2", "quit");

            // 3600 s less 12 s played and one ad's 1800 s; the second ad ends the countdown.
            Assert.Contains("Barrier(Clone)/timerText: 29m", output);
            JObject save = PlayerRun.NewestSave(data);
            // Index 5 is counter 6. After the second ad, no unlock time remains.
            Assert.Equal(0, (double)save["shops"]["youngstown"]["stations"][5]["unlockSecondsRemaining"]);
            // Both ads count as views.
            Assert.Equal(2, (int)save["recordList"]["AdViews"]);
        }

        [Fact]
        public void AdCompletionWithAnUnknownPlacementAndNoPendingShowPaysNothing()
        {
            int completed = 0;
            Action<AdPlacements> listener = p => completed++;
            // The event is static, so the listener is removed in finally to keep it from counting
            // in other tests, even if the call throws.
            AdsController.AdCompletedEvent += listener;
            try
            {
                // The placement name matches no known placement and no ad show is pending.
                AdsController.AdCompleteSuccess("DefaultRewardedVideo");
            }
            finally
            {
                AdsController.AdCompletedEvent -= listener;
            }
            Assert.Equal(0, completed);
        }

        [Theory]
        [InlineData(1299, 12.99)]
        [InlineData(-499, 0.0)]
        public void IapCostInCentsConvertsToPrice(int cents, double price)
        {
            // Compared to 6 decimal places. 1299 cents gives 12.99, and a negative cost such as
            // -499 gives 0.
            Assert.Equal(price, IAPSystem.PurchaseIntToDouble(cents), 6);
        }
    }
}
