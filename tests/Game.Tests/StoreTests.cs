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
            Assert.Contains("StoreScreen/GoldTokensSmall/costText: 50", output);
            Assert.Contains("StoreScreen/GoldTokensSmall/itemText: 3", output);
            Assert.Contains("StoreScreen/GoldTokensMedium/costText: 150", output);
            Assert.Contains("StoreScreen/GoldTokensMedium/itemText: 10", output);
            Assert.Contains("StoreScreen/GoldTokensLarge/costText: 350", output);
            Assert.Contains("StoreScreen/GoldTokensLarge/itemText: 25", output);
            Assert.Contains("StoreScreen/Coin12Hour/moonGemCostText: 100", output);
            Assert.Contains("StoreScreen/Coin5Day/moonGemCostText: 500", output);
            Assert.Contains("StoreScreen/Coin30Day/moonGemCostText: 2000", output);
        }

        [Fact]
        public void BuyingAStoreItemWithMoongemsGrantsItAndSpendsTheGems()
        {
            string data = PlayerRun.NewDataFolder();
            PlayerRun.Run(data, "wait 15", "quit");
            PlayerRun.ChangeSave(data, save => save[ResourceType.moongem] = 500);
            string output = PlayerRun.Run(data, "wait 15",
                "call MainGUI.ShowStore", "wait 1",
                "call StoreBuyButton.OnBuyButton", "wait 1",
                "look", "wait 3", "look", "quit");

            Assert.Contains("ResourceGainPopup/countText: +3", output);
            // The gain popup closes by itself once its two seconds are up.
            Assert.DoesNotContain("screen: ResourceGainPopup", output.Substring(output.LastIndexOf("> waited 3 s")));
            Assert.Contains("UICanvas/MainGUI/dismissMoonGemText: 450", output);
            JObject save = PlayerRun.NewestSave(data);
            Assert.Equal(450, (int)save["_resourceCount"]["moongem"]);
            Assert.Equal(3, (int)save["_resourceCount"]["goldenmoontoken"]);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void CoinPackTheGemsCannotPayForSpendsNothing()
        {
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, "wait 15",
                "call CurrencyManager.Earn moongem 150 DailyReward",
                "call MainGUI.ShowStore", "wait 1",
                "call StoreCoinBuyButton.OnBuyButton", "call StoreCoinBuyButton.OnBuyButton", "wait 1",
                "look", "quit");

            // The second press cannot be paid and sends the player to the gem area instead.
            Assert.Contains("UICanvas/MainGUI/dismissMoonGemText: 50", output);
            JObject save = PlayerRun.NewestSave(data);
            Assert.Equal(50, (int)save["_resourceCount"]["moongem"]);
            // The paid press adds 12 hours of the idle rate, which is 0 until the conveyor is automated.
            Assert.Contains("StoreScreen/Coin12Hour/coinRewardAmountText: 0", output);
            Assert.Equal(10, (double)save["_moneyTypes"]["continent1"]);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void GemPurchaseFailsUnpaidAndGrantsNothing()
        {
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, "wait 15",
                "call MainGUI.ShowStore", "wait 1",
                "call StoreScreen.BuyXXSmallGems", "wait 3",
                "look", "quit");

            Assert.Contains("[Store] InitiatePurchase com.fentetix.idle.tycoon.coffeecraze.moongems_xxsmall", output);
            Assert.Contains("IAP Fail: PaymentDeclined", output);
            Assert.Contains("screen: StoreScreen", output);
            Assert.Contains("UICanvas/MainGUI/dismissMoonGemText: 0", output);
            JObject save = PlayerRun.NewestSave(data);
            Assert.Null(save["_resourceCount"]["moongem"]);
            Assert.Equal(0, (int)save["recordList"]["IAPsAwarded"]);
        }

        [Fact]
        public void IdleRewardAdPaysDoubleOnceAndClosesThePopup()
        {
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, "wait 15",
                "call UIScreenManager.Show IdleRewardPopup", "call IdleRewardPopup.SetData 1000 3600", "wait 1",
                "call IdleRewardPopup.OnWatchAd", "wait 2",
                "call UIScreenManager.ClickBlockSourceCount",
                "look", "quit");

            Assert.Contains("[IronSource] showRewardedVideo DoubleIdleReward", output);
            Assert.Contains("UIScreenManager.ClickBlockSourceCount = 0", output);
            Assert.DoesNotContain("screen: IdleRewardPopup", output.Substring(output.LastIndexOf("> waited")));
            JObject save = PlayerRun.NewestSave(data);
            Assert.Equal(10 + 2 * 1000, (double)save["_moneyTypes"]["continent1"]);
            Assert.Equal(1, (int)save["recordList"]["RewardedVideoAdViews"]);
        }

        [Fact]
        public void BarrierAdCutsTheUnlockTimeOncePerAd()
        {
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, "wait 15",
                "call BarrierView.OnUnlockAdButton", "wait 2",
                "call BarrierView.OnUnlockAdButton", "wait 2",
                "call UIScreenManager.ClickBlockSourceCount", "quit");

            Assert.Equal(1, output.Split("[IronSource] init").Length - 1);
            Assert.Contains("UIScreenManager.ClickBlockSourceCount = 0", output);
            JObject save = PlayerRun.NewestSave(data);
            Assert.Equal(-3600, (double)save["shops"]["youngstown"]["stations"][0]["unlockSecondsRemaining"]);
            Assert.Equal(2, (int)save["recordList"]["AdViews"]);
        }

        [Fact]
        public void AdCompletionWithAnUnknownPlacementAndNoPendingShowPaysNothing()
        {
            int completed = 0;
            Action<AdPlacements> listener = p => completed++;
            AdsController.AdCompletedEvent += listener;
            try
            {
                AdsController.AdCompleteSuccess("DefaultRewardedVideo");
            }
            finally
            {
                AdsController.AdCompletedEvent -= listener;
            }
            Assert.Equal(0, completed);
        }

        [Fact]
        public void UnknownStoreItemNameThrows()
        {
            Assert.Throws<KeyNotFoundException>(() => (StoreItem)"Coin1Year");
        }

        [Theory]
        [InlineData(1299, 12.99)]
        [InlineData(-499, 0.0)]
        public void IapCostInCentsConvertsToPrice(int cents, double price)
        {
            Assert.Equal(price, IAPSystem.PurchaseIntToDouble(cents), 6);
        }
    }
}
