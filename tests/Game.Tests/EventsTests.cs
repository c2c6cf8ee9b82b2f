/*
 * Tests the crane craze, mission goals and records in two ways. Most tests run the player as a
 * separate process on a data folder through PlayerRun, then search its printed output and newest
 * save. The output holds the command echoes and what each `look` prints about the screen. The goal
 * tests and the records test call the game's static classes directly, and the records test runs
 * through InProcessGame on a save of its own, so the shared game's records are put back
 * afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class EventsTests
    {
        [Fact]
        public void CraneCatchesAPrizeAndEachCrazeEndsPayingItOut()
        {
            // Two silver moon tokens pay for two crazes, so the final count of 0 shows that each
            // craze spent one.
            string data = PlayerRun.NewDataFolderWithSave(save => save[ResourceType.silvermoontoken] = 2);
            // One craze: open the claw popup, spend a token, tap the crane twice, look at the
            // prize, claim it and look again. The waits give each step game time to finish before
            // the next call.
            string[] craze = { "call MainGUI.ShowClawPopup", "wait 1", "call CraneGamePopup.SpendToken", "wait 3",
                "call CraneEventScript.OnCraneTapped", "call CraneEventScript.OnCraneTapped", "wait 4", "look",
                "call ClaimPopup.ClaimPrize", "wait 5", "look" };
            // The leading wait lets the game finish starting; the tap after both crazes checks
            // whether a crane is still live.
            string output = PlayerRun.Run(data, new[] { "wait 15" }.Concat(craze).Concat(craze)
                .Concat(new[] { "call CraneEventScript.OnCraneTapped", "quit" }).ToArray());

            Assert.Contains("ClaimPopup/Quantity: x3", output);
            // Splitting on the claim echo gives the text before the first claim, after the first
            // and after the second, so the balances 3 and then 6 show that each x3 prize was paid
            // once.
            string[] claims = output.Split("> called ClaimPopup.ClaimPrize");
            Assert.Contains("UICanvas/MainGUI/moonGemText: 3", claims[1]);
            Assert.Contains("UICanvas/MainGUI/moonGemText: 6", claims[2]);
            Assert.Contains("no live CraneEventScript", output);
            Assert.DoesNotContain("Exception", output);
            JObject save = PlayerRun.NewestSave(data);
            // The token count is read through the game's own classes, which load the save's
            // obscured values.
            Assert.Equal(0, (int)PlayerRun.LoadNewestSave(data)._resourceCount[ResourceType.silvermoontoken]);
            Assert.Equal(2.0, (double)save["recordList"]["CrazeEventsPlayed"]);
        }

        [Fact]
        public void MissedCatchOffersATryAgainThatNeedsATokenAndClosingEndsTheCraze()
        {
            // A fresh data folder is used. The script ends in a missed catch, spends on the
            // try-again popup, follows the upsell's first button to the store and back, then ends
            // the craze and taps once more to check that no crane is left.
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15", "call MainGUI.ShowClawPopup", "wait 1",
                "call CraneGamePopup.SpendToken", "wait 3",
                "call CraneEventScript.OnCraneTapped", "wait 1", "call CraneEventScript.OnCraneTapped", "wait 3",
                "look", "call CraneGamePopup.SpendToken", "wait 1", "look",
                // The upsell sends the player to the store; closing it comes back to the try-again popup.
                "tap UICanvas/ScreenRoot/SimplePopup/Button0/button", "wait 2", "look", "call StoreScreen.OnCloseButton", "wait 2",
                "call CraneGamePopup.CheckIfEndingCraze", "call CraneGamePopup.RemoveSelf", "wait 4",
                "call CraneEventScript.OnCraneTapped", "look", "quit");

            Assert.Contains("CraneGamePopup/SilverTokenQuantity: 0/3", output);
            Assert.Contains("screen: SimplePopup", output);
            // Only text after the tap is searched, so StoreScreen must come from the upsell
            // button.
            Assert.Contains("screen: StoreScreen", output.Split("> tapped")[1]);
            Assert.Contains("no live CraneEventScript", output);
            // No prize was paid, so the gem balance never shows 3.
            Assert.DoesNotContain("moonGemText: 3", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void PlayingACrazeProgressesItsMissionAndTheGoalsSurviveARestart()
        {
            string data = PlayerRun.NewDataFolder();
            // The first run plays one craze and quits; the second start only waits, so the goals
            // it saves come from the loaded save.
            PlayerRun.Run(data, "wait 15", "call MainGUI.ShowClawPopup", "wait 1", "call CraneGamePopup.SpendToken", "wait 3", "quit");
            string output = PlayerRun.Run(data, "wait 15", "quit");

            Assert.DoesNotContain("Exception", output);
            var goals = (JArray)PlayerRun.NewestSave(data)["missionGoals"];
            // The order is checked too, which makes goals[1] the craze goal.
            Assert.Equal(new[] { "TotalMoneyEarned", "CrazeEventsPlayed", "BitChestsOpened" }, goals.Select(g => (string)g["enumID"]));
            JToken craze = goals[1];
            Assert.Equal(1, (int)craze["progress"]);
            Assert.False((bool)craze["rewardCollected"]);
        }

        [Theory]
        [InlineData(0, 600, 600, false)]
        [InlineData(600, 1500, 1000, true)]
        public void MoneyGoalAccumulatesRecordGainsUpToItsRequirement(int previous, int current, int progress, bool complete)
        {
            CoffeeRecord.ListRecords();
            // Row two: a record gain from 600 to 1500 adds 900 to the starting 600, giving 1500,
            // which is held at the requirement of 1000 and completes the goal. Row one: 0 plus 600
            // stays below it.
            var goal = new MissionGoal("TotalMoneyEarned", 1) { progress = previous };
            goal.CheckProgress(previous, current);
            Assert.Equal(progress, goal.progress);
            Assert.Equal(complete, goal.IsComplete());
        }

        [Theory]
        [InlineData(0, 1000)]
        [InlineData(4, null)]
        public void DifficultyBelowTheLowestIsRaisedAndAboveTheHighestHasNoData(int level, int? required)
        {
            CoffeeRecord.ListRecords();
            // Level 0 is raised to the lowest level, whose requirement is 1000; level 4 returns
            // null, hence the ?. and the nullable expected value.
            GoalDifficultyData difficulty = GoalDataSO.Instance.GetDataForName("TotalMoneyEarned").GetDifficultyData(level);
            Assert.Equal(required, difficulty?.amountRequired);
        }

        [Fact]
        public void RecordsRoundTripThroughTheirSerialisedListAndUnknownNamesThrow()
        {
            InProcessGame.OnASaveOfItsOwn(RecordsRoundTrip);
        }

        static void RecordsRoundTrip()
        {
            RecordsController.SetRecord(CoffeeRecord.BitChestsOpened, 4, false);
            // The serialised list names every record, set or not, so AdViews is present.
            Dictionary<string, double> saved = RecordsController.GenerateSerializedLists(0);
            Assert.Equal(4, saved["BitChestsOpened"]);
            Assert.Contains("AdViews", saved.Keys);

            RecordsController.SetRecord(CoffeeRecord.BitChestsOpened, 9, false);
            // Deserialize resets any record missing from the dictionary to 0, which is why
            // BitChestsOpened, set to 9, reads 0.
            RecordsController.Deserialize(new Dictionary<string, double> { { "MoonDripsCollected", 2 } });
            Assert.Equal(0, RecordsController.GetRecord(CoffeeRecord.BitChestsOpened));
            Assert.Equal(2, RecordsController.GetRecordInt(CoffeeRecord.MoonDripsCollected));

            // Loading the earlier list brings back the 4 saved before.
            RecordsController.Deserialize(saved);
            Assert.Equal(4, RecordsController.GetRecordInt(CoffeeRecord.BitChestsOpened));
            // An unknown record name throws rather than being skipped.
            Assert.Throws<KeyNotFoundException>(() => RecordsController.Deserialize(new Dictionary<string, double> { { "NoSuchRecord", 1 } }));
        }
    }
}
