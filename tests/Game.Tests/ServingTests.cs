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
        static readonly string[] ServeOnce =
        {
            "call MarketingManagerUnlockView.OnSignClick", "wait 3",
            "call CounterView.OnStationTapFTE", "wait 8",
            "call ConveyorView.OnConveyorClick", "wait 10",
        };

        static readonly string[] UpgradeBarista =
        {
            "call CounterView.UpgradeMachine", "wait 0.5",
            "call UpgradePopup.OnUpgradeClick", "call UpgradePopup.OnCloseButton", "wait 1.5",
        };

        static string[] Play(params IEnumerable<string>[] parts)
        {
            return new[] { "wait 15", "call BarrierView.UnlockCash", "wait 2" }.Concat(parts.SelectMany(p => p)).ToArray();
        }

        static JObject NewestSave(string data)
        {
            string file = new DirectoryInfo(data).GetFiles("fentetix*.json").OrderByDescending(f => f.LastWriteTimeUtc).First().FullName;
            return JObject.Parse(File.ReadAllText(file));
        }

        [Fact]
        public void UnlockingTheFirstStationSpendsItsCostAndShowsTheStation()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), Play(new[] { "look", "quit" }));

            Assert.Contains("Station(Clone)/laneNumberText: 1", output);
            Assert.Contains("UICanvas/MainGUI/cashText: 0", output);
        }

        [Fact]
        public void ServingACustomerEarnsCashAfterTapsAndWaiting()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), Play(ServeOnce, new[] { "look", "quit" }));

            Assert.Contains("UICanvas/MainGUI/cashText: 20", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void UpgradingTheBaristaRaisesItsLevelAndSpendsCash()
        {
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, Play(ServeOnce, UpgradeBarista, new[] { "look", "quit" }));

            Assert.Contains("Station(Clone)/coffeeView/levelText: 2", output);
            Assert.Contains("UICanvas/MainGUI/cashText: 10", output);
            Assert.Equal(2, (int)NewestSave(data)["shops"]["youngstown"]["stations"][0]["coffeeMachineData"]["level"]);
        }

        [Fact]
        public void HiringTheMarketingManagerAfterTheTutorialLoopAutomatesTheCashier()
        {
            // The tutorial shows the manager button only once the barista reached level 5 and the
            // player holds the manager cost.
            var loops = Enumerable.Range(0, 8).SelectMany(i => i < 5 ? ServeOnce.Concat(UpgradeBarista) : ServeOnce);
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, Play(loops, new[]
            {
                "call AutomateStationWidget.OnCashierAutomateButton", "wait 1",
                "call UnlockManagerPopup.UnlockClick", "wait 2", "look", "quit",
            }));

            Assert.Contains("UICanvas/MainGUI/cashText: 87", output);
            Assert.DoesNotContain("screen: UnlockManagerPopup", output);
            Assert.True((bool)NewestSave(data)["shops"]["youngstown"]["cashierAutomated"]);
        }

        [Fact]
        public void PrestigeIsRefusedWhileItsCostIsNotMet()
        {
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, "wait 15", "call MainGUI.ShowMap", "wait 1", "call UIMapCity.ShowPrestigePopup", "wait 1",
                "call PrestigePopup.OnPrestigeButton", "wait 2", "look", "quit");

            Assert.Contains("screen: PrestigePopup", output);
            Assert.DoesNotContain("screen: PrestigeAnimation", output);
            Assert.Contains("PrestigePopup/prestigeCityText: Restart CITY/youngstown Coffee Shop!", output);
            Assert.Equal(0, (int)NewestSave(data)["shops"]["youngstown"]["prestigeLevel"]);
        }

        [Fact]
        public void MapListsTheLockedShopsWithTheirCostsAndTappingTheCurrentShopClosesIt()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15", "call MainGUI.ShowMap", "wait 1", "look",
                "call UIMapCity.OnUnlockButton", "wait 1", "look", "quit");

            string[] parts = output.Split("> called UIMapCity.OnUnlockButton");
            Assert.Contains("screen: MapScreen", parts[0]);
            Assert.Contains("Mid0/CitySpawnLocation/UIMapCity(Clone)/LockedRoot/UnlockCost: 20", parts[0]);
            Assert.Contains("Mid1/CitySpawnLocation/UIMapCity(Clone)/LockedRoot/UnlockCost: 1 aa", parts[0]);
            Assert.DoesNotContain("screen: MapScreen", parts[1]);
        }

        [Fact]
        public void ReturningAfterMoreThanThirtySecondsOffersTheIdleReward()
        {
            // The save is hashed, so its timestamps cannot be rewritten: the test waits instead.
            string data = PlayerRun.NewDataFolder();
            PlayerRun.Run(data, "wait 15", "call BarrierView.UnlockCash", "wait 2", "call MarketingManagerUnlockView.OnSignClick", "wait 3",
                "call CounterView.OnStationTapFTE", "wait 8", "quit");
            Thread.Sleep(31000);

            string output = PlayerRun.Run(data, "wait 15", "look", "call IdleRewardPopup.OnCollect", "wait 2", "look", "quit");

            string[] parts = output.Split("> called IdleRewardPopup.OnCollect");
            Assert.Contains("screen: IdleRewardPopup", parts[0]);
            Assert.Contains("IdleRewardPopup/rewardAmountText: 20", parts[0]);
            Assert.Contains("UICanvas/MainGUI/cashText: 20", parts[1]);
            Assert.DoesNotContain("screen: IdleRewardPopup", parts[1]);
        }

        [Theory]
        [InlineData(2f, 1.9f, TaskState.InProgress)]
        [InlineData(2f, 2.1f, TaskState.Complete)]
        [InlineData(0f, 0.01f, TaskState.Complete)]
        public void TaskCompletesOnceItsTimeHasPassed(float totalTime, float elapsed, TaskState expected)
        {
            var task = new TaskModel { totalTimeRequired = totalTime };
            int completions = 0;
            task.OnComplete += () => completions++;

            task.StartTask();
            task.Update(elapsed);

            Assert.Equal(expected, task.taskState);
            Assert.Equal(expected == TaskState.Complete ? 1 : 0, completions);
            task.Update(0.01f);
            Assert.NotEqual(TaskState.Complete, task.taskState);
        }
    }
}
