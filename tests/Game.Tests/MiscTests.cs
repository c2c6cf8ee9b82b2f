/*
 * Tests the game's side services: reminders scheduled on quit, stats pushes, news, leaderboards,
 * segments, custom-ID linking, screenshot sharing, the exception popup and the call-to-action
 * prompts. Some tests run the player process on a data folder; others use the one game that
 * InProcessGame starts in this process. The in-process tests wait a second or more of game time
 * before calling a static entry point, then wait again so its callbacks arrive. A test that
 * changes a setting of the shared game sets it back, as the other tests run on that same game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using Xunit;

namespace Game.Tests
{
    public class MiscTests
    {
        static JObject[] Saves(string data)
        {
            // The saves are sorted by write time, oldest first, so Last() is the newest.
            return new DirectoryInfo(data).GetFiles("fentetix*.json").OrderBy(f => f.LastWriteTimeUtc)
                .Select(f => JObject.Parse(File.ReadAllText(f.FullName))).ToArray();
        }

        static long Now()
        {
            // Unix seconds bracket the time stamps a run writes into its save.
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        [Fact]
        public void QuittingClearsOldRemindersThenSchedulesTheComeBackReminders()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15", "quit");

            int cleared = output.IndexOf("[Notifications] cancelAll");
            int first = output.IndexOf("[Notifications] schedule #0 in 86400s: NOTIFICATIONS/TITLE - NOTIFICATIONS/COME_BACK_1DAY");
            // InRange from 0 to the first schedule's position fails when the cancel is missing
            // (-1) or comes after the schedule; 86400 s is one day, and 259200 s is three.
            Assert.InRange(cleared, 0, first);
            Assert.Contains("[Notifications] schedule #1 in 259200s: NOTIFICATIONS/TITLE - NOTIFICATIONS/COME_BACK_3DAYS", output);
        }

        [Fact]
        public void UserStatsArePushedEveryEightMinutesEvenThoughTheCloudScriptIsRefused()
        {
            string data = PlayerRun.NewDataFolder();
            long before = Now();
            // 500 seconds of game time is more than eight minutes (480 s), so at least one push
            // falls within the run.
            PlayerRun.Run(data, "wait 500", "quit");

            // The push time must lie between the run's start and its end, even though the
            // CloudScript call is refused.
            Assert.InRange((long)Saves(data).Last()["statsPushed"], before, Now());
        }

        [Fact]
        public void TheTitlesNewsIsFetchedAtLogin()
        {
            InProcessGame.Wait(1);

            Assert.True(PFNewsController.HasNews());
            Assert.Equal("The night market is open", PFNewsController.GetNews().Single().Title);
        }

        [Fact]
        public void LeaderboardsHandTheServedPlayersToTheirCaller()
        {
            List<PlayerLeaderboardEntry> global = null;
            InProcessGame.Wait(1);
            // The leaderboard arrives through the callback, which the second wait gives time to
            // run.
            PFUserData.GetLeaderboardGlobal("TotalMoneyEarned", 10, false, r => global = r.Leaderboard);
            InProcessGame.Wait(1);

            // The names are sorted, so the order the players were served in does not matter.
            Assert.Equal(new[] { "Cortado", "Latte", "Mocha", "Ristretto" }, global.Select(e => e.DisplayName).OrderBy(n => n));
        }

        [Fact]
        public void ThePlayersSegmentsReachTheSegmentController()
        {
            InProcessGame.Wait(1);
            long before = Now();
            // The segments arrive asynchronously; the wait lets them reach the controller before
            // the checks.
            PFUserData.CheckPFSegements();
            InProcessGame.Wait(1);

            Assert.Equal(new[] { "3CF1E3F5325E02CD", "6D0E2B9A41C7F358" }, SegmentController.GetAllSegmentIDs());
            Assert.Equal(SegmentStatus.PlayerInSegment, SegmentController.IsPlayerInSegment(SegmentController.SegmentEnum.NonSpender));
            Assert.InRange(SaveData.Instance.segmentsChecked, before, Now());
        }

        [Theory]
        [InlineData(new[] { "F99E17D91EE1545" }, SegmentController.SegmentEnum.HighSpender, SegmentStatus.PlayerInSegment)]
        [InlineData(new[] { "F99E17D91EE1545" }, SegmentController.SegmentEnum.NonSpender, SegmentStatus.PlayerNotInSegment)]
        [InlineData(new[] { "unknown", "C736CB155F19415A" }, SegmentController.SegmentEnum.NonSpender, SegmentStatus.PlayerInSegment)]
        public void SegmentIdsMapToTheirSpendingTier(string[] ids, SegmentController.SegmentEnum tier, SegmentStatus expected)
        {
            // The controller gets only these ids. The third row shows that an unknown id is passed
            // over while a known one still sets the tier.
            SegmentController.InitSegments(new List<string>(ids));

            Assert.Equal(expected, SegmentController.IsPlayerInSegment(tier));
        }

        [Fact]
        public void LinkingACustomIdKeepsItUntilTheAccountIsMovedToANewOne()
        {
            InProcessGame.Wait(1);
            // Creates a new custom ID and links it; the wait lets the link complete before the ID
            // is read.
            DeviceSync.CreateAndLinkCustomID();
            InProcessGame.Wait(2);
            string linked = SaveData.Instance.CustomID;
            // The move code only moves an account synced with Facebook; other codes are not the device's.
            Assert.True(AMPCodes.SpecialCodeCheck("syncdelink"));
            Assert.False(AMPCodes.SpecialCodeCheck("FREECOFFEE"));
            InProcessGame.Wait(2);
            // Checking the codes left the linked ID in place.
            Assert.Equal(linked, SaveData.Instance.CustomID);
            Assert.True(Guid.TryParse(linked, out _));

            // The next start on this device logs in with the linked ID.
            GameLogic.Instance.SaveLocal();
            InProcessGame.Wait(1);
            // The player process is started on the in-process game's own data folder, so it loads
            // the save just written.
            string data = UnityEngine.Application.persistentDataPath;
            string output = PlayerRun.Run(data, "wait 5", "quit");
            Assert.DoesNotContain("PFError", output);
            // The player's newest save keeps the same linked ID, and the login raised no PlayFab
            // error.
            Assert.Equal(linked, (string)PlayerRun.NewestSave(data)["CustomID"]);

            // Moving the account gives a new GUID that differs from the linked one.
            DeviceSync.DeLinkToNewCustomID(true);
            InProcessGame.Wait(3);
            string moved = SaveData.Instance.CustomID;
            Assert.NotEqual(linked, moved);
            Assert.True(Guid.TryParse(moved, out _));
        }

        [Fact]
        public void AScreenshotIsSharedAsAnImageFileAndAMissingFileSharesNothing()
        {
            string missing = Path.Combine(PlayerRun.NewDataFolder(), "none.png");
            string prints = InProcessGame.Capture(() =>
            {
                // The first share uses the app capture; the second names a file that does not
                // exist.
                SharingController.AndroidNativeShare(ScreenshotController.GetAppCapture_Sync(), "Subject", "Message", "com.standin.game");
                SharingController.AndroidNativeShare(missing, "Subject", "Message", true, "com.standin.game");
            });

            // Single fails unless exactly one NativeShare call was printed, so the missing file
            // must share nothing.
            string share = Assert.Single(prints.Split('\n'), l => l.StartsWith("[Android] com.yasirkula.unity.NativeShare.Share("));
            // The second comma-separated field is the image path, which must lie in the data
            // folder and exist.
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
                // With bug popups off, this logged exception must bring up no popup.
                UnityEngine.Debug.LogException(new InvalidOperationException("FirstException"));
                InProcessGame.Wait(2);
            }) + InProcessGame.Run("look");
            // The settings screen's button turns bug popups on, and TransitionOut leaves settings
            // before the second exception is logged.
            string on = InProcessGame.Run("call UIScreenManager.Show SettingsScreen", "wait 1", "call SettingButton.OnButton",
                "call TransitionHelper.TransitionOut", "wait 2") + InProcessGame.Capture(() =>
            {
                UnityEngine.Debug.LogException(new InvalidOperationException("SecondException"));
                InProcessGame.Wait(2);
            }) + InProcessGame.Run("look");
            // The mail button logs its link, a line of the game's own that is no exception to show.
            string mailed = InProcessGame.Run("call ExceptionPopup.OnEmail", "wait 2", "look");
            // Back to bug popups off for the other tests on this game.
            InProcessGame.Run("call ExceptionPopup.RemoveSelf", "wait 2", "call UIScreenManager.Show SettingsScreen", "wait 1",
                "call SettingButton.OnButton", "call TransitionHelper.TransitionOut", "wait 2");

            Assert.DoesNotContain("screen: ExceptionPopup", off);
            Assert.Contains("screen: ExceptionPopup", on);
            Assert.Contains("ExceptionPopup/ExceptionTextArea: InvalidOperationException: SecondException", on);
            // The mail button's own log line must not be shown as an exception.
            Assert.DoesNotContain("ExceptionTextArea: Application.OpenURL", mailed);
            Assert.Contains("Application.OpenURL: mailto:", mailed);
        }

        [Fact]
        public void PromptsShowWhileTheirConditionHoldsAndLeadToTheirScreens()
        {
            // The drip is full after the first start; it is prompted once a craze was played and a bit chest opened.
            // The daily reward is prompted once a captain is equipped and the third station is open, the
            // special offer the server granted once a captain's ability was used.
            string data = PlayerRun.NewDataFolderWithSave(save =>
            {
                RecordsController.SetRecord(CoffeeRecord.CaptainAbilitiesUses, 1);
                RecordsController.SetRecord(CoffeeRecord.CrazeEventsPlayed, 1);
                RecordsController.SetRecord(CoffeeRecord.BitChestsOpened, 1);
                save.shops["youngstown"].equippedCaptain = "captain_joe";
                save.shops["youngstown"].stations[2].isUnlocked = true;
            });

            // Each prompt is tapped in turn, with a look after each tap to print the screen it
            // opens.
            string output = PlayerRun.Run(data, "wait 15", "look", "tap UICanvas/CallsToAction/MoonGemDrip", "wait 1", "look",
                "tap UICanvas/CallsToAction/DailyReward", "wait 1", "look", "tap UICanvas/CallsToAction/SpecialOffer", "wait 2", "look", "quit");

            // The text before the first tap must list all three prompts.
            string[] parts = output.Split("> tapped UICanvas/CallsToAction/MoonGemDrip");
            Assert.Contains("button: UICanvas/CallsToAction/MoonGemDrip", parts[0]);
            Assert.Contains("button: UICanvas/CallsToAction/DailyReward", parts[0]);
            Assert.Contains("button: UICanvas/CallsToAction/SpecialOffer", parts[0]);
            // The boutique, where the drip is collected, hides its prompt.
            Assert.Contains("screen: BoutiqueScreen", parts[1]);
            Assert.DoesNotContain("CallsToAction/MoonGemDrip", parts[1]);
            // The daily reward prompt leads to its screen.
            Assert.Contains("screen: DailyRewardScreen", output.Split("> tapped UICanvas/CallsToAction/DailyReward")[1]);
            // The offer's prompt goes once it was seen.
            Assert.DoesNotContain("CallsToAction/SpecialOffer", output.Split("> tapped UICanvas/CallsToAction/SpecialOffer")[1]);
        }
    }
}
