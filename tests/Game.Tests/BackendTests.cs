using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentetix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class BackendTests
    {
        static string[] SaveFiles(string data)
        {
            return Directory.GetFiles(data, "fentetix*.json").OrderBy(File.GetLastWriteTimeUtc).ToArray();
        }

        [Fact]
        public void VolumeAndToggleSettingsPersistAcrossARestart()
        {
            string data = PlayerRun.NewDataFolder();
            PlayerRun.Run(data, "wait 30", "call UIScreenManager.Show SettingsScreen", "wait 1",
                "call Slider.set_value 0.25", "call SettingButton.OnButton", "call SettingButton.OnSliderRelease",
                "call TransitionHelper.TransitionOut", "wait 2", "quit");

            string output = PlayerRun.Run(data, "wait 30", "call AudioController.GetCategoryVolume Music",
                "call SoundManager.get_musicVolume", "call UIScreenManager.Show SettingsScreen", "wait 1", "look", "quit");

            Assert.Contains("GetCategoryVolume = 0.25", output);
            Assert.Contains("get_musicVolume = 0.25", output);
            Assert.Contains("SettingsScreen/BugPopupsSetting/On/Label: ON", output);
        }

        [Fact]
        public void QualityChosenByItsButtonIsKeptAfterARestart()
        {
            string data = PlayerRun.NewDataFolder();
            PlayerRun.Run(data, "wait 15", "call UIScreenManager.Show SettingsScreen", "wait 1",
                "tap UICanvas/ScreenRoot/SettingsScreen/HighQuality/UnPressed", "wait 1", "quit");

            string output = PlayerRun.Run(data, "wait 15", "call UIScreenManager.Show SettingsScreen", "wait 1", "look", "quit");

            // The chosen level shows pressed; the others can still be tapped.
            Assert.Contains("button: UICanvas/ScreenRoot/SettingsScreen/LowQuality/UnPressed", output);
            Assert.Contains("button: UICanvas/ScreenRoot/SettingsScreen/MediumQuality/UnPressed", output);
            Assert.DoesNotContain("HighQuality/UnPressed", output);
            Assert.Equal(60, (int)JObject.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")))["ints"]["targetFrameRate"]);
        }

        [Fact]
        public void EarlyAccessOpensItsPopupFromTheSettingsAndItsCloseButtonShutsIt()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15", "call UIScreenManager.Show SettingsScreen", "wait 1",
                "call SettingsScreen.OnEarlyAccessClick", "wait 1", "look",
                "tap UICanvas/ScreenRoot/EarlyAccessPopup/Close", "wait 1", "look", "quit");

            string[] parts = output.Split("> tapped UICanvas/ScreenRoot/EarlyAccessPopup/Close");
            Assert.Contains("screen: EarlyAccessPopup", parts[0]);
            Assert.DoesNotContain("screen: EarlyAccessPopup", parts[1]);
            Assert.DoesNotContain("> error", output);
        }

        [Fact]
        public void SavesEvery31SecondsAndOnQuitAndTheNextStartLoadsTheNewest()
        {
            string data = PlayerRun.NewDataFolder();
            PlayerRun.Run(data, "wait 95", "call BarrierView.UnlockCash", "wait 20", "quit");

            // 31, 62 and 93 s, then pause and quit (the saves before the unlock are older).
            Assert.Equal(5, SaveFiles(data).Length);

            string output = PlayerRun.Run(data, "wait 30", "look", "quit");
            Assert.Contains("Station(Clone)/laneNumberText: 1", output);
            Assert.Contains("UICanvas/MainGUI/cashText: 0", output);
        }

        [Fact]
        public void TamperedNewestSaveFailsTheHashCheckAndTheOlderSaveIsLoaded()
        {
            string data = PlayerRun.NewDataFolder();
            PlayerRun.Run(data, "wait 30", "call BarrierView.UnlockCash", "wait 1", "quit");
            string newest = SaveFiles(data).Last();
            JObject save = JObject.Parse(File.ReadAllText(newest));
            save["_moneyTypes"]["continent1"] = 123456.0;
            File.WriteAllText(newest, save.ToString(Formatting.None));

            string output = PlayerRun.Run(data, "wait 30", "look", "quit");

            Assert.Contains("LogEvent HashFailure", output);
            Assert.DoesNotContain("cashText: 123 K", output);
            Assert.Contains("UICanvas/MainGUI/cashText: 0", output);
            Assert.Contains("Station(Clone)/laneNumberText: 1", output);
        }

        [Fact]
        public void CloudSaveEveryFiveMinutesReachesPlayFabAndCanBeLoadedBack()
        {
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, "wait 310", "call BarrierView.UnlockCash", "wait 1",
                "call PFCloudSave.DangerousForceLoad", "wait 3", "look", "quit");

            // The cloud copy was taken before the unlock spent the 10 cash.
            string afterLoad = output.Substring(output.IndexOf("called PFCloudSave.DangerousForceLoad"));
            Assert.Contains("UICanvas/MainGUI/cashText: 10", afterLoad);
            Assert.Equal(10.0, (double)PlayerRun.NewestSave(data)["_moneyTypes"]["continent1"]);
        }

        [Fact]
        public void InventoryAndCodeRedemptionAnswerAsTheEmptyServerDoes()
        {
            string data = PlayerRun.NewDataFolder();
            string output = PlayerRun.Run(data, "wait 30", "call PFInventoryHandler.CheckPFInventory", "wait 2",
                "call AMPCodes.SpecialCodeCheck FREECOFFEE", "look", "quit");

            Assert.Contains("SpecialCodeCheck = False", output);
            Assert.DoesNotContain("GetInventory", output);
            Assert.DoesNotContain("screen: PFRedeemPopup", output);
            Assert.Contains("> quit", output);
            Assert.Empty(PlayerRun.NewestSave(data)["RedemptionBundles"]);
        }

        [Theory]
        [InlineData("none", true)]
        [InlineData("value", false)]
        [InlineData("empty", false)]
        [InlineData("notjson", false)]
        public void HashCheckAcceptsOnlyTheSavedTextUnchanged(string change, bool accepted)
        {
            var prefs = new FentetixCoreEncryptPrefs();
            prefs.NumDailyRewardCollected = 3;
            string text = prefs.PrepareSaveData();
            switch (change)
            {
                case "value": text = text.Replace("\"NumDailyRewardCollected\":3", "\"NumDailyRewardCollected\":9"); break;
                case "empty": text = ""; break;
                case "notjson": text = text.Substring(0, text.Length / 2); break;
            }
            string file = Path.Combine(PlayerRun.NewDataFolder(), "fentetix1.json");
            File.WriteAllText(file, text);

            Assert.Equal(accepted, FentetixCoreEncryptPrefs.CheckHashMatch(text));
            Assert.Equal(accepted, FentetixCoreEncryptPrefs.LoadSingleFileFromDisk(file) != null);
        }

        [Theory]
        [InlineData(-30, 130)]
        [InlineData(3600, 100)]
        public void PlayTimeCountsFromTheSessionStartAndNeverGoesBack(int startOffsetSeconds, long expected)
        {
            var prefs = new FentetixCoreEncryptPrefs();
            prefs.totalPlayTimeTicks = 100;
            prefs.sessionStartTime = DateTime.UtcNow.AddSeconds(startOffsetSeconds);

            Assert.InRange(prefs.currentPlayTimeTicks, expected, expected + 10);
            prefs.PrepareSaveData();
            Assert.InRange(prefs.totalPlayTimeTicks, expected, expected + 10);
        }

        [Theory]
        [InlineData("2024-01-07T23:00:00Z", 3600)]
        [InlineData("2024-01-08T00:00:00Z", 7 * 86400)]
        [InlineData("2024-01-10T12:00:00Z", 4.5 * 86400)]
        public void WeeklyLeaderboardResetsAtMondayMidnightUtcByServerTime(string serverTime, double expectedSeconds)
        {
            DateTime server = DateTime.Parse(serverTime, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
            PFServerTime.SetupServerTime(FentetixTime.ToUnixTime(server));

            Assert.Equal(expectedSeconds, PFServerTime.SecondsUntilWeeklyLeaderboardReset());
        }
    }
}
