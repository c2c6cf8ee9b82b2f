/*
 * Drives the game through scripted command lists with PlayerRun.Run and checks the text it
 * returns, the logged analytics and ad calls, and the newest save, read either as JSON or as typed
 * SaveData. Each script is a list of "call", "tap", "wait", "look" and "quit" commands. Most are
 * built by Play from a fixed opening plus reusable fragments such as ServeOnce and UpgradeBarista.
 * Many tests split the output at a "> called", "> tapped" or "> waited" marker so they can compare
 * what "look" showed before and after an action. One theory tests TaskModel directly, without
 * running the game.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class ServingTests
    {
        /// <summary>
        /// One serve: sign the marketing manager, tap the station, then start the conveyor, each
        /// followed by a wait. Run straight after Play's opening, it takes the cash from zero to
        /// 20.
        /// </summary>
        static readonly string[] ServeOnce =
        {
            "call MarketingManagerUnlockView.OnSignClick", "wait 3",
            "call CounterView.OnStationTapFTE", "wait 8",
            "call ConveyorView.OnConveyorClick", "wait 10",
        };

        /// <summary>
        /// Opens the barista's upgrade popup, buys one level and closes it. It is placed after a
        /// serve, which earns the 10 this level costs.
        /// </summary>
        static readonly string[] UpgradeBarista =
        {
            "call CounterView.UpgradeMachine", "wait 0.5",
            "call UpgradePopup.OnUpgradeClick", "call UpgradePopup.OnCloseButton", "wait 1.5",
        };

        /// <summary>
        /// The fragments go after the fixed opening in the order given. Because the parameter takes
        /// sequences, arrays and LINQ results can be mixed: Play(ServeOnce, new[] { "look", "quit"
        /// }) gives 3 + 6 + 2 = 11 commands.
        /// </summary>
        static string[] Play(params IEnumerable<string>[] parts)
        {
            return new[] { "wait 15", "call BarrierView.UnlockCash", "wait 2" }.Concat(parts.SelectMany(p => p)).ToArray();
        }

        [Fact]
        public void ServingACustomerEarnsCashAfterTapsAndWaiting()
        {
            // A fresh data folder and a single serve, so the 20 shown is the earnings of one
            // customer.
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), Play(ServeOnce, new[] { "look", "quit" }));

            Assert.Contains("UICanvas/MainGUI/cashText: 20", output);
            // An event with no value counts once.
            Assert.Contains("[Facebook] LogAppEvent FTE_FirstClick 1", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void UpgradingTheBaristaRaisesItsLevelAndSpendsCash()
        {
            string data = PlayerRun.NewDataFolder();
            // One serve earns 20 and the upgrade spends 10, which leaves the 10 checked below.
            string output = PlayerRun.Run(data, Play(ServeOnce, UpgradeBarista, new[] { "look", "quit" }));

            Assert.Contains("Station(Clone)/coffeeView/levelText: 2", output);
            Assert.Contains("UICanvas/MainGUI/cashText: 10", output);
            // The same level must reach the save; stations[0] is the shop's first station.
            Assert.Equal(2, (int)PlayerRun.NewestSave(data)["shops"]["youngstown"]["stations"][0]["coffeeMachineData"]["level"]);
        }

        [Fact]
        public void TenBaristaLevelsAtOnceCostWhatTheTenSingleLevelsCost()
        {
            // Levels 1 to 10 cross the scaling change levels 2 and 10; one at a time they cost 220 in all.
            // The 1,050 cash left keeps the zero of its first decimal.
            string data = PlayerRun.NewDataFolderWithSave(save => save._moneyTypes["continent1"] = 1280);
            // Written out without Play because no serve is needed. The first "look" comes after
            // On10xClick, so it shows the popup's ten-level cost. The second comes after the
            // purchase.
            string output = PlayerRun.Run(data, "wait 15", "call BarrierView.UnlockCash", "wait 2", "call CounterView.UpgradeMachine", "wait 0.5",
                "call UpgradePopup.On10xClick", "look", "call UpgradePopup.OnUpgradeClick", "call UpgradePopup.OnCloseButton", "wait 1.5", "look", "quit");

            Assert.Contains("UpgradePopup/upgradeCostText: 220", output);
            // Level 1 plus ten levels gives 11.
            Assert.Contains("Station(Clone)/coffeeView/levelText: 11", output);
            Assert.Contains("UICanvas/MainGUI/cashText: 1.05 K", output);
        }

        [Fact]
        public void TheConveyorUpgradePopupShowsEachStatWithTheNextLevelsGain()
        {
            // No barrier unlock or serve comes first: the conveyor's upgrade popup opens straight
            // from the start.
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15", "call ConveyorView.OnUpgradeButton", "wait 0.5", "look", "quit");

            // Each stat row shows its current value and, prefixed with "+", what the next level
            // adds.
            Assert.Contains("UpgradePopup/Rate/Line/currentValueText: 250/s", output);
            Assert.Contains("UpgradePopup/Rate/Line/nextValueText: +75/s", output);
            Assert.Contains("UpgradePopup/Value/Line/currentValueText: 1 K/s", output);
            Assert.Contains("UpgradePopup/Value/Line/nextValueText: +300/s", output);
            Assert.Contains("UpgradePopup/Speed/Line/currentValueText: 0.4m/s", output);
            Assert.Contains("UpgradePopup/Speed/Line/nextValueText: +0.1m/s", output);
            // Multiplier is checked only for its current value.
            Assert.Contains("UpgradePopup/Multiplier/Line/currentValueText: 1", output);
            // Upgrade is no row of its own.
            Assert.DoesNotContain("UpgradePopup/Upgrade/", output);
        }

        [Fact]
        public void PrestigeIsRefusedWhileItsCostIsNotMet()
        {
            string data = PlayerRun.NewDataFolder();
            // Nothing is served first, so the player never holds the prestige cost of 20 when the
            // prestige button is pressed.
            string output = PlayerRun.Run(data, "wait 15", "call MainGUI.ShowMap", "wait 1", "call UIMapCity.ShowPrestigePopup", "wait 1",
                "call PrestigePopup.OnPrestigeButton", "wait 2", "look", "quit");

            Assert.Contains("screen: PrestigePopup", output);
            // A refused prestige keeps the popup open and never starts the animation.
            Assert.DoesNotContain("screen: PrestigeAnimation", output);
            Assert.Contains("PrestigePopup/prestigeCityText: Restart CITY/youngstown Coffee Shop!", output);
            // The next prestige: level 1, for 20, at twice the earnings.
            Assert.Contains("PrestigePopup/Cost/targetText: 20\n", output);
            // The trailing "\n" pins each value exactly, so "20" cannot match "200" and "1" cannot
            // match "10".
            Assert.Contains("PrestigePopup/Level/targetText: 1\n", output);
            Assert.Contains("PrestigePopup/Multiplier/targetText: 2x\n", output);
            // The refusal leaves the saved prestige level at 0.
            Assert.Equal(0, (int)PlayerRun.NewestSave(data)["shops"]["youngstown"]["prestigeLevel"]);
        }

        [Fact]
        public void MapListsTheLockedShopsWithTheirCostsAndTappingTheCurrentShopClosesIt()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15", "call MainGUI.ShowMap", "wait 1", "look",
                "call UIMapCity.OnUnlockButton", "wait 1", "look", "quit");

            // parts[0] holds the output before the tap on the current shop and parts[1] the output
            // after it.
            string[] parts = output.Split("> called UIMapCity.OnUnlockButton");
            Assert.Contains("screen: MapScreen", parts[0]);
            Assert.Contains("Mid0/CitySpawnLocation/UIMapCity(Clone)/LockedRoot/UnlockCost: 20", parts[0]);
            // Costs use the game's suffix notation for large numbers.
            Assert.Contains("Mid1/CitySpawnLocation/UIMapCity(Clone)/LockedRoot/UnlockCost: 1 aa", parts[0]);
            Assert.DoesNotContain("screen: MapScreen", parts[1]);
        }

        [Theory]
        [InlineData("OnCollect", 20, 0)]
        [InlineData("OnWatchAd", 40, 1)]
        public void ReturningAfterMoreThanThirtySecondsOffersTheIdleRewardAndItsAdPaysDoubleOnce(string handler, int cash, int adViews)
        {
            // The save is hashed, so its timestamps cannot be rewritten: the test waits instead.
            string data = PlayerRun.NewDataFolder();
            // The first run stops after the barista tap, before the conveyor is clicked, and then
            // quits.
            PlayerRun.Run(data, "wait 15", "call BarrierView.UnlockCash", "wait 2", "call MarketingManagerUnlockView.OnSignClick", "wait 3",
                "call CounterView.OnStationTapFTE", "wait 8", "quit");
            // Real time, not game time: the absence must exceed thirty seconds, so each case of
            // this theory takes over half a minute.
            Thread.Sleep(31000);

            // A second run on the same data folder loads the earlier save and meets the idle
            // reward popup.
            string output = PlayerRun.Run(data, "wait 15", "look", "call IdleRewardPopup." + handler, "wait 2", "look", "quit");

            string[] parts = output.Split("> called IdleRewardPopup." + handler);
            Assert.Contains("screen: IdleRewardPopup", parts[0]);
            Assert.Contains("IdleRewardPopup/rewardAmountText: 20", parts[0]);
            // Collecting pays the offered 20. The ad pays 40, double the offer.
            Assert.Contains("UICanvas/MainGUI/cashText: " + cash, parts[1]);
            Assert.DoesNotContain("screen: IdleRewardPopup", parts[1]);
            // The rewarded video is shown only in the ad case.
            Assert.Equal(adViews == 1, output.Contains("[IronSource] showRewardedVideo DoubleIdleReward"));
            // The saved ad view count is 1 after the ad and stays 0 after a plain collect.
            Assert.Equal(adViews, (int)PlayerRun.NewestSave(data)["recordList"]["RewardedVideoAdViews"]);
        }

        [Theory]
        [InlineData(2f, 1.9f, TaskState.InProgress)]
        [InlineData(2f, 2.1f, TaskState.Complete)]
        public void TaskCompletesOnceItsTimeHasPassed(float totalTime, float elapsed, TaskState expected)
        {
            // TaskModel is used on its own here, with no game run.
            var task = new TaskModel { totalTimeRequired = totalTime };
            int completions = 0;
            task.OnComplete += () => completions++;

            task.StartTask();
            // With 2 s required, an update of 1.9 leaves the task in progress and an update of 2.1
            // completes it, firing OnComplete once.
            task.Update(elapsed);

            Assert.Equal(expected, task.taskState);
            Assert.Equal(expected == TaskState.Complete ? 1 : 0, completions);
            // For the finished task, Complete does not last past the next update. For the other,
            // 1.9 + 0.01 is still under 2.
            task.Update(0.01f);
            Assert.NotEqual(TaskState.Complete, task.taskState);
        }

        [Fact]
        public void PrestigeSpendsItsCostResetsTheShopAndRaisesTheLevel()
        {
            string data = PlayerRun.NewDataFolder();
            // The serve earns the 20 that the prestige costs.
            string output = PlayerRun.Run(data, Play(ServeOnce, new[]
            {
                "call MainGUI.ShowMap", "wait 1", "call UIMapCity.ShowPrestigePopup", "wait 1",
                "call PrestigePopup.OnPrestigeButton", "wait 2", "look",
                "call PrestigeAnimation.OnBackgroundClick", "wait 15", "look", "quit",
            }));

            string[] parts = output.Split("> called PrestigeAnimation.OnBackgroundClick");
            Assert.Contains("screen: PrestigeAnimation", parts[0]);
            Assert.DoesNotContain("screen: PrestigeAnimation", parts[1]);
            // After the reset the first station is locked again, so its lane number no longer
            // shows.
            Assert.DoesNotContain("Station(Clone)/laneNumberText", parts[1]);
            JObject save = PlayerRun.NewestSave(data);
            JObject shop = (JObject)save["shops"]["youngstown"];
            Assert.Equal(1, (int)shop["prestigeLevel"]);
            Assert.False((bool)shop["stations"][0]["isUnlocked"]);
        }

        [Fact]
        public void AfterAPrestigeTheOrderValueHoldsTheLevelsMultiplierAndTheServeTheShopsRate()
        {
            // The save is edited before the first run, so the shop starts already prestiged once.
            string data = PlayerRun.NewDataFolderWithSave(save => save.shops["youngstown"].prestigeLevel = 1);
            string output = PlayerRun.Run(data, Play(ServeOnce, new[] { "look", "quit" }));

            // The order is worth 40, twice the 20 of an unprestiged serve, matching the 2x the
            // prestige popup shows for level 1.
            Assert.Contains("Station(Clone)/counterOrderCostText: 40", output);
            Assert.Contains("UICanvas/MainGUI/cashText: 80", output);
        }

        [Fact]
        public void BuyingAShopOnTheMapAndTappingItMovesThePlayerThere()
        {
            string data = PlayerRun.NewDataFolder();
            // UIMapCity#1 is tapped twice. The first tap buys that shop with the 20 from the
            // serve; the second moves the player there. Then the new shop is opened and served.
            string output = PlayerRun.Run(data, Play(ServeOnce, new[]
            {
                "call MainGUI.ShowMap", "wait 1", "look", "call UIMapCity#1.OnUnlockButton", "wait 1", "look",
                "call UIMapCity#1.OnUnlockButton", "wait 15", "look", "call BarrierView.UnlockCash", "wait 2",
            }, ServeOnce, new[] { "look", "quit" }));

            // Three parts: before the first tap, between the two taps, and after the second.
            string[] parts = output.Split("> called UIMapCity#1.OnUnlockButton");
            Assert.Contains("Mid0/CitySpawnLocation/UIMapCity(Clone)/LockedRoot/UnlockCost: 20", parts[0]);
            // After the purchase, Mid0 no longer has a locked view.
            Assert.DoesNotContain("Mid0/CitySpawnLocation/UIMapCity(Clone)/LockedRoot", parts[1]);
            Assert.DoesNotContain("screen: MapScreen", parts[2]);
            // A serve in Paris pays its shop's value multiplier of 5; its skin tints the lane numbers.
            Assert.Contains("UICanvas/MainGUI/cashText: 100", parts[2]);
            Assert.Contains("tint: MainCanvas/GameScreen/stationLayoutRoot/Station(Clone)/laneNumberText (1, 0.9, 0.8, 1)", parts[2]);
            JObject save = PlayerRun.NewestSave(data);
            Assert.Equal("paris", (string)save["lastShopID"]);
            // LoadNewestSave returns typed SaveData, whereas NewestSave returns JSON.
            Assert.Equal(0, (double)PlayerRun.LoadNewestSave(data)._moneyTypes["continent1"]);
        }

        [Fact]
        public void NoTutorialStepThrowsWhenAPrestigeOrAMoveReloadsTheShop()
        {
            // Each reload comes while the tutorial waits for the barista tap: first the tutorial of a new shop,
            // then the lighter one of a prestiged shop.
            string[] signAndWait = { "call MarketingManagerUnlockView.OnSignClick", "wait 3", "call MainGUI.ShowMap", "wait 1" };
            // The first reload comes from the prestige and the second from the move to the bought
            // shop. The map is opened right after the sign click, so each reload lands before the
            // barista tap.
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, Play(ServeOnce, signAndWait, new[]
            {
                "call UIMapCity.ShowPrestigePopup", "wait 1", "call PrestigePopup.OnPrestigeButton", "wait 2",
                "call PrestigeAnimation.OnBackgroundClick", "wait 15", "call BarrierView.UnlockCash", "wait 2",
            }, ServeOnce, signAndWait, new[] { "call UIMapCity#1.OnUnlockButton", "wait 1", "call UIMapCity#1.OnUnlockButton", "wait 15", "quit" }));

            // Any exception thrown by a tutorial step during either reload would appear here.
            Assert.DoesNotContain("Exception", output);
            JObject save = PlayerRun.NewestSave(data);
            // Both reloads are reflected in the save: the player is in Paris and the first shop is
            // prestiged.
            Assert.Equal("paris", (string)save["lastShopID"]);
            Assert.Equal(1, (int)save["shops"]["youngstown"]["prestigeLevel"]);
        }

        [Fact]
        public void TheMoonAdvancesWithPlayAndItsGemDripUnlocksAStationWithGems()
        {
            // A new save has never been saved, so its first load counts a long absence: the moon has
            // gone round (a silver token for the craze) and the gem drip is full. The game's one-second
            // timer runs a frame or two over a second, so 70 s of play hold over a minute of its ticks.
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, "wait 15", "call MainGUI.ShowMap", "wait 1", "look", "wait 70", "look",
                "call MapScreen.RemoveSelf", "call MainGUI.ShowBoutique", "wait 1", "call UIMoonGemDripTimer.CollectMoonDrip",
                "wait 2", "look", "call BoutiqueScreen.RemoveSelf", "wait 1", "call BarrierView.UnlockGems", "wait 2", "look", "quit");

            // Both lines are taken from the "look" output on either side of the 70-second wait.
            string[] parts = output.Split("> waited 70 s");
            string before = parts[0].Split('\n').First(l => l.Contains("MoonTracker/NextBeaconTimerText"));
            string after = parts[1].Split('\n').First(l => l.Contains("MoonTracker/NextBeaconTimerText"));
            // A changed timer line shows the moon advanced during play.
            Assert.NotEqual(before, after);
            Assert.Contains("BoutiqueScreen/MoongemDrip/timerText: 3<size=70%>H </size>59<size=70%>M </size>", output);
            // Only the output after UnlockGems is searched, so the lane number appearing there
            // shows that station was just unlocked.
            Assert.Contains("Station(Clone)/laneNumberText: 1", output.Split("> called BarrierView.UnlockGems")[1]);
            SaveData save = PlayerRun.LoadNewestSave(data);
            Assert.Equal(5, (int)save._resourceCount[ResourceType.moongem]);
            Assert.Equal(1, (int)save._resourceCount[ResourceType.silvermoontoken]);
            // Checks the money left in the save after the unlocks.
            Assert.Equal(10, (double)save._moneyTypes["continent1"]);
        }

        [Theory]
        [InlineData(100, true)]
        [InlineData(5, false)]
        public void MovingTheMoonSpendsItsGemPriceAndBringsTheNextTickOrIsRefusedWhenShort(int gems, bool moved)
        {
            // Ten minutes before tick One, which grants a silver token: the price is 600 s at 97.28 s a gem.
            // The moved moon stands on the tick until the one-second timer, a frame or two over a second, has run.
            // Paris, owned too, is the shop whose tick is next, so the popup lists it.
            string data = PlayerRun.NewDataFolderWithSave(save =>
            {
                // The save's indexer sets a resource count directly.
                save[ResourceType.moongem] = gems;
                save.MapMoonSecondsIndex = 6600;
                save.shops.Add("paris", new ShopData("paris"));
            });
            string output = PlayerRun.Run(data, "wait 15", "call MainGUI.ShowMap", "wait 1",
                "tap UICanvas/ScreenRoot/MapScreen/MoonTracker/MoveMoonButton", "wait 1", "look",
                "tap UICanvas/ScreenRoot/MoveMoonPopup/UpgradeButton", "wait 2", "look", "quit");

            // 600 s / 97.28 s per gem is about 6.17, shown as 6.
            Assert.Contains("MoveMoonPopup/MoveGemCostTxt: 6", output);
            Assert.Contains("MoveMoonPopup/City0: CITY/paris", output);
            string after = output.Split("> tapped UICanvas/ScreenRoot/MoveMoonPopup/UpgradeButton")[1];
            // With 100 gems the move leaves 94. With 5 the move is refused and all 5 remain.
            Assert.Contains("UICanvas/MainGUI/dismissMoonGemText: " + (moved ? gems - 6 : gems), after);
            // A moved moon has passed tick One, so the next tick is hours away. A refused one
            // still shows the ten minutes, now just under.
            Assert.Contains("MoonTracker/NextBeaconTimerText: " + (moved ? "5h 59m" : "9m"), after);
            Assert.Equal(!moved, after.Contains("screen: SimplePopup"));
            // Both cases hold the token from the first load's long absence. Only the moved moon
            // adds tick One's token.
            Assert.Equal(moved ? 2 : 1, (int)PlayerRun.LoadNewestSave(data)._resourceCount[ResourceType.silvermoontoken]);
        }

        [Fact]
        public void HiringEveryManagerRunsTheShopWithoutTaps()
        {
            // Eight serves; the first five (i = 0 to 4) each also buy a barista level.
            var loops = Enumerable.Range(0, 8).SelectMany(i => i < 5 ? ServeOnce.Concat(UpgradeBarista) : ServeOnce);
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, Play(loops, new[]
            {
                "call AutomateStationWidget.OnCashierAutomateButton", "wait 1", "call UnlockManagerPopup.UnlockClick", "wait 2",
                "call CounterView.UnlockManagerClicked", "wait 1", "call UnlockManagerPopup.UnlockClick", "wait 2",
                // The tutorial shows the conveyor manager once the player starts the conveyor again holding half its cost.
                "wait 10", "call ConveyorView.OnConveyorClick", "wait 20", "call ConveyorView.OnConveyorClick", "wait 10",
                "call AutomateStationWidget.OnConveyorAutomateButton", "wait 1", "call UnlockManagerPopup.UnlockClick", "wait 2",
                "look", "wait 60", "look", "quit",
            }));

            string[] steps = { "FTE_FirstClick", "FTE_MarketingClick", "FTE_BaristaClick", "FTE_ConveyorClick", "FTE_UpgradeBarista",
                "FTE_AutomateCashier", "FTE_AutomateBarista", "FTE_AutomateConveyor" };
            // The trailing space after each name keeps a name from matching a longer one that
            // starts with it. IndexOf gives the first time each event was logged.
            int[] at = steps.Select(s => output.IndexOf("[Firebase] LogEvent " + s + " ")).ToArray();
            Assert.All(at, i => Assert.True(i >= 0));
            // Sorting the positions leaves them unchanged only if the events were logged in the
            // listed order.
            Assert.Equal(at.OrderBy(i => i), at);
            string[] parts = output.Split("> waited 60 s");
            Assert.Contains("UICanvas/MainGUI/idleCashText: 8/s", parts[0]);
            // Cash just before the idle minute; the next check is after it, when no taps are made.
            Assert.Contains("UICanvas/MainGUI/cashText: 287", parts[0]);
            Assert.Contains("UICanvas/MainGUI/cashText: 927", parts[1]);
            JObject shop = (JObject)PlayerRun.NewestSave(data)["shops"]["youngstown"];
            // All three automation flags must be saved: cashier, first station and conveyor.
            Assert.True((bool)shop["cashierAutomated"] && (bool)shop["stations"][0]["isAutomated"] && (bool)shop["conveyor"]["isAutomated"]);
        }
    }
}
