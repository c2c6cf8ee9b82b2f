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
        public void AScreenshotIsSharedAsAnImageFileAndAMissingFileSharesNothing()
        {
            string missing = Path.Combine(PlayerRun.NewDataFolder(), "none.png");
            string prints = InProcessGame.Capture(() =>
            {
                SharingController.AndroidNativeShare(ScreenshotController.GetAppCapture_Sync(), "Subject", "Message", "com.standin.game");
                SharingController.AndroidNativeShare(missing, "Subject", "Message", true, "com.standin.game");
            });

            string share = Assert.Single(prints.Split('\n'), l => l.StartsWith("[Android] com.yasirkula.unity.NativeShare.Share("));
            string image = share.Split(", ")[1];
            Assert.Equal(UnityEngine.Application.persistentDataPath, Path.GetDirectoryName(image));
            Assert.True(File.Exists(image));
            Assert.EndsWith(", Subject, Message, com.standin.game, True)", share.TrimEnd());
        }

        [Fact]
        public void ExceptionPopupShowsALoggedExceptionOnlyOnceBugPopupsIsTurnedOnInSettings()
        {
            string off = InProcessGame.Capture(() =>
            {
                UnityEngine.Debug.LogException(new InvalidOperationException("FirstException"));
                InProcessGame.Wait(2);
            }) + InProcessGame.Run("look");
            string on = InProcessGame.Run("call UIScreenManager.Show SettingsScreen", "wait 1", "call SettingButton.OnButton",
                "call TransitionHelper.TransitionOut", "wait 2") + InProcessGame.Capture(() =>
            {
                UnityEngine.Debug.LogException(new InvalidOperationException("SecondException"));
                InProcessGame.Wait(2);
            }) + InProcessGame.Run("look");
            // Back to bug popups off for the other tests on this game.
            InProcessGame.Run("call ExceptionPopup.RemoveSelf", "call UIScreenManager.Show SettingsScreen", "wait 1",
                "call SettingButton.OnButton", "call TransitionHelper.TransitionOut", "wait 2");

            Assert.DoesNotContain("screen: ExceptionPopup", off);
            Assert.Contains("screen: ExceptionPopup", on);
            Assert.Contains("ExceptionPopup/ExceptionTextArea: InvalidOperationException: SecondException", on);
        }
    }
}
