using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class MiscTests
    {
        static JObject[] Saves(string data)
        {
            return new DirectoryInfo(data).GetFiles("fentetix*.json").OrderBy(f => f.LastWriteTimeUtc)
                .Select(f => JObject.Parse(File.ReadAllText(f.FullName))).ToArray();
        }

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        [Fact]
        public void QuittingClearsOldRemindersThenSchedulesTheComeBackReminders()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15", "quit");

            int cleared = output.IndexOf("[Notifications] cancelAll");
            int first = output.IndexOf("[Notifications] schedule #0 in 86400s: NOTIFICATIONS/TITLE - NOTIFICATIONS/COME_BACK_1DAY");
            Assert.InRange(cleared, 0, first);
            Assert.Contains("[Notifications] schedule #1 in 259200s: NOTIFICATIONS/TITLE - NOTIFICATIONS/COME_BACK_3DAYS", output);
        }

        [Fact]
        public void ServerTimeCatalogNewsStatsLeaderboardsSegmentsAndNameAnswerAsTheEmptyServerDoes()
        {
            string data = PlayerRun.NewDataFolder();
            long before = Now();
            string output = PlayerRun.Run(data, "wait 30",
                "call PFServerTime.get_PFUnixTime", "call PFCatalogData.get_catalogAvailable", "call PFNewsController.HasNews",
                "call GameLogic.UpdateUserStats", "call PFUserData.GetLeaderboardGlobal weekly",
                "call PFUserData.GetLeaderboardAroundPlayer weekly", "call PFUserData.CheckPFSegements",
                "call PFUserData.SetDisplayName Barista", "wait 2",
                "call SegmentController.IsPlayerInSegment NonSpender", "quit");

            string time = output.Split('\n').Single(l => l.StartsWith("> called PFServerTime.get_PFUnixTime = "));
            Assert.InRange(long.Parse(time.Split('=')[1].Trim()), before, Now());
            Assert.Contains("get_catalogAvailable = True", output);
            Assert.Contains("HasNews = True", output);
            Assert.Contains("No function named UpdateUserStatData", output);
            Assert.Contains("PF-NoAB-Segment-Found", output);
            Assert.Contains("IsPlayerInSegment = SegmentsNotInitalized", output);
            Assert.DoesNotContain("PFError", output);
            Assert.DoesNotContain("> error", output);
            JObject save = Saves(data).Last();
            Assert.InRange((long)save["statsPushed"], before, Now());
            Assert.InRange((long)save["segmentsChecked"], before, Now());
        }

        [Theory]
        [InlineData(new[] { "F99E17D91EE1545" }, SegmentController.SegmentEnum.HighSpender, SegmentStatus.PlayerInSegment)]
        [InlineData(new[] { "F99E17D91EE1545" }, SegmentController.SegmentEnum.NonSpender, SegmentStatus.PlayerNotInSegment)]
        [InlineData(new[] { "unknown", "C736CB155F19415A" }, SegmentController.SegmentEnum.NonSpender, SegmentStatus.PlayerInSegment)]
        [InlineData(new[] { "unknown" }, SegmentController.SegmentEnum.LowSpender, SegmentStatus.PlayerNotInSegment)]
        public void SegmentIdsMapToTheirSpendingTier(string[] ids, SegmentController.SegmentEnum tier, SegmentStatus expected)
        {
            SegmentController.InitSegments(new List<string>(ids));

            Assert.Equal(expected, SegmentController.IsPlayerInSegment(tier));
        }

        [Fact]
        public void LinkingACustomIdKeepsItUntilTheAccountIsMovedToANewOne()
        {
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, "wait 30", "call DeviceSync.FBLoginForSync", "call DeviceSync.FBLink",
                "call DeviceSync.CreateAndLinkCustomID", "wait 2", "call GameLogic.SaveLocal",
                "call AMPCodes.SpecialCodeCheck syncdelink", "wait 2", "call GameLogic.SaveLocal",
                "call DeviceSync.DeLinkToNewCustomID true", "wait 3", "quit");

            // Quitting saves twice (pause, then quit); the two saves before those are the taps' own.
            JObject[] saves = Saves(data);
            string linked = (string)saves[saves.Length - 4]["CustomID"];
            Assert.True(Guid.TryParse(linked, out _));
            Assert.Equal(linked, (string)saves[saves.Length - 3]["CustomID"]);
            string moved = (string)saves.Last()["CustomID"];
            Assert.True(Guid.TryParse(moved, out _));
            Assert.NotEqual(linked, moved);
            Assert.DoesNotContain("PFError", output);
            Assert.DoesNotContain("> error", output);
        }

        [Fact]
        public void SharingAnImageHandsItToTheShareSheetAndAMissingFileSharesNothing()
        {
            string data = PlayerRun.NewDataFolder();
            string image = Path.Combine(data, "shot.png");
            File.WriteAllBytes(image, new byte[] { 1 });
            string output = PlayerRun.Run(data, "wait 15", "call ScreenshotController.GetAppCapture_Sync",
                "call SharingController.AndroidNativeShare " + image + " Subject Message true com.standin.game",
                "call SharingController.AndroidNativeShare " + Path.Combine(data, "none.png") + " Subject Message true com.standin.game",
                "quit");

            Assert.Contains("GetAppCapture_Sync =", output);
            Assert.Single(output.Split('\n'), l => l.StartsWith("[Android] com.yasirkula.unity.NativeShare.Share("));
            Assert.Contains("NativeShare.Share(java.lang.Object, " + image + ", Subject, Message, com.standin.game, True)", output);
            Assert.DoesNotContain("> error", output);
        }

        [Fact]
        public void TutorialLeadsThroughTheThreeManagerUnlocks()
        {
            string[] serve = { "call MarketingManagerUnlockView.OnSignClick", "wait 3", "call CounterView.OnStationTapFTE", "wait 8", "call ConveyorView.OnConveyorClick", "wait 10" };
            string[] upgrade = { "call CounterView.UpgradeMachine", "wait 0.5", "call UpgradePopup.OnUpgradeClick", "call UpgradePopup.OnCloseButton", "wait 1.5" };
            var commands = new List<string> { "wait 15", "call BarrierView.UnlockCash", "wait 2" };
            commands.AddRange(Enumerable.Range(0, 8).SelectMany(i => i < 5 ? serve.Concat(upgrade) : serve));
            commands.AddRange(new[] { "call AutomateStationWidget.OnCashierAutomateButton", "wait 1", "call UnlockManagerPopup.UnlockClick", "wait 2" });
            commands.AddRange(new[] { "call CounterView.UnlockManagerClicked", "wait 1", "call UnlockManagerPopup.UnlockClick", "wait 2" });
            commands.AddRange(Enumerable.Repeat(new[] { "call ConveyorView.OnConveyorClick", "wait 10" }, 6).SelectMany(c => c));
            commands.AddRange(new[] { "call AutomateStationWidget.OnConveyorAutomateButton", "wait 1", "call UnlockManagerPopup.UnlockClick", "wait 3", "look", "quit" });
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, commands.ToArray());

            string[] steps = { "FTE_FirstClick", "FTE_MarketingClick", "FTE_BaristaClick", "FTE_ConveyorClick", "FTE_UpgradeBarista",
                "FTE_AutomateCashier", "FTE_AutomateBarista", "FTE_AutomateConveyor" };
            int[] at = steps.Select(s => output.IndexOf("[Firebase] LogEvent " + s + " ")).ToArray();
            Assert.All(at, i => Assert.True(i >= 0));
            Assert.Equal(at.OrderBy(i => i), at);
            Assert.Contains("UICanvas/MainGUI/idleCashText: 250/s", output);
            JObject shop = (JObject)Saves(data).Last()["shops"]["youngstown"];
            Assert.True((bool)shop["cashierAutomated"] && (bool)shop["stations"][0]["isAutomated"] && (bool)shop["conveyor"]["isAutomated"]);
        }

        [Fact]
        public void ExceptionPopupShowsTheLoggedExceptionOnlyOnceBugPopupsIsOnAtStart()
        {
            string data = PlayerRun.NewDataFolder();
            string off = PlayerRun.Run(data, "wait 20", "call Debug.LogError FirstException", "wait 2", "look",
                "call UIScreenManager.Show SettingsScreen", "wait 1", "call SettingButton.OnButton",
                "call TransitionHelper.TransitionOut", "wait 2", "quit");
            string on = PlayerRun.Run(data, "wait 20", "call Debug.LogError SecondException", "wait 2", "look", "quit");

            Assert.DoesNotContain("screen: ExceptionPopup", off);
            Assert.Contains("screen: ExceptionPopup", on);
            Assert.Contains("ExceptionPopup/ExceptionTextArea: SecondException", on);
        }
    }
}
