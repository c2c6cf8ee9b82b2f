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
        public void NewsStatsLeaderboardsSegmentsAndNameAnswerAsTheEmptyServerDoes()
        {
            string data = PlayerRun.NewDataFolder();
            long before = Now();
            string output = PlayerRun.Run(data, "wait 30",
                "call PFNewsController.HasNews",
                "call GameLogic.UpdateUserStats", "call PFUserData.GetLeaderboardGlobal weekly",
                "call PFUserData.GetLeaderboardAroundPlayer weekly", "call PFUserData.CheckPFSegements",
                "call PFUserData.SetDisplayName Barista", "wait 2",
                "call SegmentController.IsPlayerInSegment NonSpender", "quit");

            Assert.Contains("HasNews = True", output);
            Assert.Contains("IsPlayerInSegment = SegmentsNotInitalized", output);
            Assert.DoesNotContain("PFError", output);
            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("> error", output);
            JObject save = Saves(data).Last();
            Assert.InRange((long)save["statsPushed"], before, Now());
            Assert.InRange((long)save["segmentsChecked"], before, Now());
        }

        [Theory]
        [InlineData(new[] { "F99E17D91EE1545" }, SegmentController.SegmentEnum.HighSpender, SegmentStatus.PlayerInSegment)]
        [InlineData(new[] { "F99E17D91EE1545" }, SegmentController.SegmentEnum.NonSpender, SegmentStatus.PlayerNotInSegment)]
        [InlineData(new[] { "unknown", "C736CB155F19415A" }, SegmentController.SegmentEnum.NonSpender, SegmentStatus.PlayerInSegment)]
        public void SegmentIdsMapToTheirSpendingTier(string[] ids, SegmentController.SegmentEnum tier, SegmentStatus expected)
        {
            SegmentController.InitSegments(new List<string>(ids));

            Assert.Equal(expected, SegmentController.IsPlayerInSegment(tier));
        }

        [Fact]
        public void LinkingACustomIdKeepsItUntilTheAccountIsMovedToANewOne()
        {
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, "wait 30", "call DeviceSync.CreateAndLinkCustomID", "wait 2", "call GameLogic.SaveLocal",
                "call AMPCodes.SpecialCodeCheck syncdelink", "wait 2", "call GameLogic.SaveLocal",
                "call DeviceSync.DeLinkToNewCustomID true", "wait 3", "quit");

            // Oldest first: the saves up to the code's hold the linked ID, the later ones only the new ID.
            string[] ids = Saves(data).Select(s => (string)s["CustomID"]).Where(id => !string.IsNullOrEmpty(id)).ToArray();
            string linked = ids.First();
            string moved = ids.Last();
            Assert.Equal(new[] { linked, moved }, ids.Distinct());
            Assert.True(Guid.TryParse(linked, out _));
            Assert.True(Guid.TryParse(moved, out _));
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

            Assert.Single(output.Split('\n'), l => l.StartsWith("[Android] com.yasirkula.unity.NativeShare.Share("));
            Assert.Contains("NativeShare.Share(java.lang.Object, " + image + ", Subject, Message, com.standin.game, True)", output);
            Assert.DoesNotContain("> error", output);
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

        [Fact]
        public void PromptsShowWhileTheirConditionHoldsAndLeadToTheirScreens()
        {
            string data = PlayerRun.NewDataFolder();
            PlayerRun.Run(data, "wait 15", "quit");
            // The drip is full after the first start; it is prompted once a craze was played and a bit chest opened.
            // The daily reward is prompted once a captain is equipped and the third station is open.
            PlayerRun.ChangeSave(data, save =>
            {
                RecordsController.SetRecord(CoffeeRecord.CrazeEventsPlayed, 1);
                RecordsController.SetRecord(CoffeeRecord.BitChestsOpened, 1);
                save.shops["youngstown"].equippedCaptain = "captain_joe";
                save.shops["youngstown"].stations[2].isUnlocked = true;
            });

            string output = PlayerRun.Run(data, "wait 15", "look", "tap UICanvas/CallsToAction/MoonGemDrip", "wait 1", "look",
                "tap UICanvas/CallsToAction/DailyReward", "wait 1", "look", "quit");

            string[] parts = output.Split("> tapped UICanvas/CallsToAction/MoonGemDrip");
            Assert.Contains("button: UICanvas/CallsToAction/MoonGemDrip", parts[0]);
            Assert.Contains("button: UICanvas/CallsToAction/DailyReward", parts[0]);
            // No special offer is in the empty inventory.
            Assert.DoesNotContain("CallsToAction/SpecialOffer", output);
            // The boutique, where the drip is collected, hides its prompt.
            Assert.Contains("screen: BoutiqueScreen", parts[1]);
            Assert.DoesNotContain("CallsToAction/MoonGemDrip", parts[1]);
            Assert.Contains("screen: DailyRewardScreen", output.Split("> tapped UICanvas/CallsToAction/DailyReward")[1]);
        }
    }
}
