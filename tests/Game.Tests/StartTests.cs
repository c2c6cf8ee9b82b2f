/*
 * Starts a fresh game in a new data folder, waits 15 seconds, then checks that the printed screen
 * shows the starting HUD values and the first barrier's cost, with no exception.
 */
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
    }
}
