using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReachesTheShopAndShowsTheHud()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15", "look", "quit");

            Assert.Contains("UICanvas/MainGUI/cashText: 10", output);
            Assert.Contains("UICanvas/MainGUI/moonBitText: 0", output);
            Assert.Contains("UICanvas/MainGUI/moonGemText: 0", output);
            Assert.Contains("Barrier(Clone)/unlockCostText: 10", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void SecondStartLoadsTheFirstStartsSave()
        {
            string data = PlayerRun.NewDataFolder();
            PlayerRun.Run(data, "wait 15", "call BarrierView.UnlockCash", "wait 1", "quit");

            string output = PlayerRun.Run(data, "wait 15", "look", "quit");

            Assert.Contains("Station(Clone)/laneNumberText: 1", output);
            Assert.Contains("UICanvas/MainGUI/cashText: 0", output);
        }
    }
}
