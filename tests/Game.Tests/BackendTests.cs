/*
 * Tests saves, settings, cloud sync, gifts, the store and server time, mostly by starting the
 * built player as a child process through PlayerRun on a fresh data folder, typing scripted
 * commands and checking both the printed "look" output and the JSON saves left in that folder. A
 * second run on the same folder acts as a restart. Some tests instead drive the game started once
 * in this process through InProcessGame, or load saves on a save of their own so that the
 * process's shared save is put back. Output is often split on the echo of a tap to check the
 * screen before and after it.
 */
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
        /// <summary>
        /// Oldest first by last write time, so Last() is the newest save; unlike PlayerRun's
        /// newest-save lookup, ties keep the directory's order rather than being broken by name.
        /// </summary>
        static string[] SaveFiles(string data)
        {
            return Directory.GetFiles(data, "fentetix*.json").OrderBy(File.GetLastWriteTimeUtc).ToArray();
        }

        [Fact]
        public void VolumeAndToggleSettingsPersistAcrossARestart()
        {
            string data = PlayerRun.NewDataFolder();
            // The first run sets a slider to 0.25, presses a setting button, releases the slider
            // and transitions out of the screen before quitting; the second start on the same
            // folder must read the stored settings back.
            PlayerRun.Run(data, "wait 30", "call UIScreenManager.Show SettingsScreen", "wait 1",
                "call Slider.set_value 0.25", "call SettingButton.OnButton", "call SettingButton.OnSliderRelease",
                "call TransitionHelper.TransitionOut", "wait 2", "quit");

            // The SFX slider still showing its default 1 shows that only the music slider took the
            // new value.
            string output = PlayerRun.Run(data, "wait 30", "call UIScreenManager.Show SettingsScreen", "wait 1", "look", "quit");
            Assert.Contains("slider: UICanvas/ScreenRoot/SettingsScreen/MusicSetting = 0.25", output);
            Assert.Contains("slider: UICanvas/ScreenRoot/SettingsScreen/SFXSetting = 1", output);
            Assert.Contains("SettingsScreen/BugPopupsSetting/On/Label: ON", output);
        }

        [Fact]
        public void ResettingInSettingsTakesBothConfirmationsAndStartsAFreshGame()
        {
            // The first button of the simple popup is the confirmation, and the same tap answers
            // both prompts.
            const string yes = "tap UICanvas/ScreenRoot/SimplePopup/Button0/button";
            string data = PlayerRun.NewDataFolder();
            // Unlocking the station first makes a fresh game tell itself apart: the lane label
            // appears and the starting cash is spent.
            string output = PlayerRun.Run(data, "wait 15", "call BarrierView.UnlockCash", "wait 1", "call UIScreenManager.Show SettingsScreen",
                "wait 1", "call SettingsScreen.OnResetDataClick", "wait 1", yes, "wait 2", "look", yes, "wait 20", "look", "quit");

            // Splitting on the tap echoes gives three parts: before the first yes, between the two
            // yeses and after the second; after one yes the second prompt is up and the game is
            // unchanged.
            string[] parts = output.Split("> tapped");
            Assert.Contains("screen: SimplePopup", parts[1]);
            Assert.Contains("Station(Clone)/laneNumberText: 1", parts[1]);
            Assert.DoesNotContain("screen: SimplePopup", parts[2]);
            Assert.DoesNotContain("Station(Clone)/laneNumberText", parts[2]);
            Assert.Contains("UICanvas/MainGUI/cashText: 10", parts[2]);
            // The reset is also on disk: the newest save has the shop's first station locked
            // again.
            Assert.False((bool)PlayerRun.NewestSave(data)["shops"]["youngstown"]["stations"][0]["isUnlocked"]);
        }

        [Fact]
        public void QualityChosenByItsButtonIsKeptAfterARestart()
        {
            string data = PlayerRun.NewDataFolder();
            // Tapping the unpressed High button picks that level; the second start must show it
            // still picked.
            PlayerRun.Run(data, "wait 15", "call UIScreenManager.Show SettingsScreen", "wait 1",
                "tap UICanvas/ScreenRoot/SettingsScreen/HighQuality/UnPressed", "wait 1", "quit");

            string output = PlayerRun.Run(data, "wait 15", "call UIScreenManager.Show SettingsScreen", "wait 1", "look", "quit");

            // The chosen level shows pressed; the others can still be tapped.
            Assert.Contains("button: UICanvas/ScreenRoot/SettingsScreen/LowQuality/UnPressed", output);
            Assert.Contains("button: UICanvas/ScreenRoot/SettingsScreen/MediumQuality/UnPressed", output);
            Assert.DoesNotContain("HighQuality/UnPressed", output);
            // The picked level is also kept as a frame rate of 60 in the PlayerPrefs file under
            // its ints.
            Assert.Equal(60, (int)JObject.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")))["ints"]["targetFrameRate"]);
        }

        [Fact]
        public void EarlyAccessOpensItsPopupFromTheSettingsAndItsCloseButtonShutsIt()
        {
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15", "call UIScreenManager.Show SettingsScreen", "wait 1",
                "call SettingsScreen.OnEarlyAccessClick", "wait 1", "look",
                "tap UICanvas/ScreenRoot/EarlyAccessPopup/Close", "wait 1", "look", "quit");

            // parts[0] holds the look taken while the popup was open, parts[1] the one after Close
            // was tapped.
            string[] parts = output.Split("> tapped UICanvas/ScreenRoot/EarlyAccessPopup/Close");
            Assert.Contains("screen: EarlyAccessPopup", parts[0]);
            Assert.DoesNotContain("screen: EarlyAccessPopup", parts[1]);
            // No command in the run may have echoed an error.
            Assert.DoesNotContain("> error", output);
        }

        [Fact]
        public void SavesEvery31SecondsAndOnQuitAndTheNextStartLoadsTheNewest()
        {
            string data = PlayerRun.NewDataFolder();
            // The unlock at 95 s falls after the timed saves at 31, 62 and 93 s, so only the pause
            // and quit saves carry it.
            PlayerRun.Run(data, "wait 95", "call BarrierView.UnlockCash", "wait 20", "quit");

            // 31, 62 and 93 s, then pause and quit (the saves before the unlock are older).
            Assert.Equal(5, SaveFiles(data).Length);

            // The next start must load the newest save: station unlocked and the 10 cash spent.
            string output = PlayerRun.Run(data, "wait 30", "look", "quit");
            Assert.Contains("Station(Clone)/laneNumberText: 1", output);
            Assert.Contains("UICanvas/MainGUI/cashText: 0", output);
        }

        [Fact]
        public void TamperedNewestSaveFailsTheHashCheckAndTheOlderSaveIsLoaded()
        {
            string data = PlayerRun.NewDataFolder();
            // Waiting 30 s and quitting leaves saves written after the unlock, the last of which
            // is tampered with.
            PlayerRun.Run(data, "wait 30", "call BarrierView.UnlockCash", "wait 1", "quit");
            string newest = SaveFiles(data).Last();
            JObject save = JObject.Parse(File.ReadAllText(newest));
            // The cash is changed in the JSON without hashing again, so the stored hash no longer
            // matches the text.
            save["_moneyTypes"]["continent1"] = 123456.0;
            // Written back compactly so that only the changed value differs from what the game
            // wrote.
            File.WriteAllText(newest, save.ToString(Formatting.None));

            string output = PlayerRun.Run(data, "wait 30", "look", "quit");

            Assert.Contains("LogEvent HashFailure", output);
            // 123456 cash would be shown as "123 K", so its absence shows the tampered save did
            // not load.
            Assert.DoesNotContain("cashText: 123 K", output);
            Assert.Contains("UICanvas/MainGUI/cashText: 0", output);
            // Cash 0 with the station unlocked shows that the save that loaded instead was also
            // written after the unlock.
            Assert.Contains("Station(Clone)/laneNumberText: 1", output);
        }

        /// <summary>Another build's save, whose version is text: hashed by the game's own code, it cannot load as this build's save.</summary>
        class SaveOfAnotherBuild : SaveData
        {
            /// <summary>
            /// Hides SaveData's SAVE_VERSION with a field of the same name that holds text.
            /// </summary>
            public new string SAVE_VERSION = "early access";
        }

        [Fact]
        public void ASaveThatPassesItsHashButFailsToLoadStartsAFreshGameAndSaysSoInAPopupThatCloses()
        {
            string data = PlayerRun.NewDataFolder();
            // The first start gives the folder a save file to overwrite.
            PlayerRun.Run(data, "wait 15", "quit");
            string text = new SaveOfAnotherBuild().PrepareSaveData();
            // The text is hashed by the game's own code, so the hash check passes and only the
            // load itself can fail.
            Assert.True(FentetixCoreEncryptPrefs.CheckHashMatch(text));
            File.WriteAllText(SaveFiles(data).Last(), text);

            string output = PlayerRun.Run(data, "wait 15", "look", "tap UICanvas/ScreenRoot/EarlyAccessSaveWipePopup/Close", "wait 1", "look", "quit");

            string[] parts = output.Split("> tapped UICanvas/ScreenRoot/EarlyAccessSaveWipePopup/Close");
            // Cash 10 is the starting cash, so a fresh game was started while the popup is still
            // up.
            Assert.Contains("UICanvas/MainGUI/cashText: 10", parts[0]);
            Assert.Contains("screen: EarlyAccessSaveWipePopup", parts[0]);
            Assert.Contains("EarlyAccessSaveWipePopup/Message: Your saved game could not be loaded, so a new game has started.", parts[0]);
            Assert.DoesNotContain("screen: EarlyAccessSaveWipePopup", parts[1]);
        }

        [Fact]
        public void ObscuredValuesAreSavedEncryptedAndLoadBack()
        {
            // The first start's save is changed through the game's own classes to hold 80 moon
            // gems and hashed again for this start.
            string data = PlayerRun.NewDataFolderWithSave(save => save[ResourceType.moongem] = 80);
            string output = PlayerRun.Run(data, "wait 15", "look", "quit");

            Assert.Contains("UICanvas/MainGUI/moonGemText: 80", output);
            Assert.Contains("UICanvas/MainGUI/cashText: 10", output);
            JObject save = PlayerRun.NewestSave(data);
            // The raw JSON values differ from the shown 80 and 10, so these values are stored
            // encrypted and decrypted on load.
            Assert.NotEqual(80, (int)save["_resourceCount"]["moongem"]);
            Assert.NotEqual(10.0, (double)save["_moneyTypes"]["continent1"]);
        }

        /// <summary>The server's record of the player who made the newest save in that data folder.</summary>
        static JObject ServerPlayer(string data)
        {
            // The id of the account that made the newest save picks that player's record on the
            // server.
            string id = (string)PlayerRun.NewestSave(data)["playfabID"];
            // The server's players file is an array of player records; Single throws unless
            // exactly one record has that id.
            return JArray.Parse(File.ReadAllText(Path.Combine(data, "playfab-players.json"))).Children<JObject>().Single(p => (string)p["Id"] == id);
        }

        [Fact]
        public void CloudSaveEveryFiveMinutesReachesPlayFab()
        {
            string data = PlayerRun.NewDataFolder();
            // 310 s takes the game past its first five-minute cloud save before the unlock spends
            // the cash and the local saves record 0.
            PlayerRun.Run(data, "wait 310", "call BarrierView.UnlockCash", "wait 1", "quit");

            // The cloud copy was taken before the unlock spent the 10 cash.
            Assert.Equal(0.0, (double)PlayerRun.LoadNewestSave(data)._moneyTypes["continent1"]);
            // The cloud copy is loaded on a save of its own so that the process's shared save is
            // not replaced.
            SaveData cloud = InProcessGame.OnASaveOfItsOwn(() =>
            {
                // The cloud save text is held under the player's Data, at saveData's Value.
                SaveData.LoadData((string)ServerPlayer(data)["Data"]["saveData"]["Value"]);
                return SaveData.Instance;
            });
            Assert.Equal(10.0, (double)cloud._moneyTypes["continent1"]);
        }

        [Fact]
        public void TheForcedCloudLoadBringsBackTheCloudCopy()
        {
            // The in-process game runs a second before and after the forced upload so that it
            // completes before the local change.
            InProcessGame.Wait(1);
            PFCloudSave.ForceSave();
            InProcessGame.Wait(1);
            int collected = SaveData.Instance.NumDailyRewardCollected;
            // Raising the local count by 5 after the upload makes the local and cloud values
            // differ.
            SaveData.Instance.NumDailyRewardCollected = collected + 5;

            PFCloudSave.DangerousForceLoad();
            InProcessGame.Wait(3);

            // After the forced load and three seconds of frames the count is back to the uploaded
            // value, so the cloud copy replaced the local one.
            Assert.Equal(collected, SaveData.Instance.NumDailyRewardCollected);
        }

        [Fact]
        public void TheSameDeviceLogsInToTheSameAccountOnTheNextStart()
        {
            string data = PlayerRun.NewDataFolder();
            PlayerRun.Run(data, "wait 15", "quit");
            // The account id written by the first start.
            string id = (string)PlayerRun.NewestSave(data)["playfabID"];

            string output = PlayerRun.Run(data, "wait 15", "call UIScreenManager.Show SettingsScreen", "wait 1", "look", "quit");

            // The second start shows the same id in the settings, so the device logged in to the
            // same account and not a new one.
            Assert.Contains("SettingsScreen/PlayerIDText: Player ID: " + id, output);
            Assert.DoesNotContain("PFError", output);
            // The account's gift was opened on the first start and is not granted again.
            Assert.Single(PlayerRun.NewestSave(data)["RedemptionBundles"]);
        }

        [Fact]
        public void TheStartRegistersTheDeviceForPush()
        {
            string data = PlayerRun.NewDataFolder();
            PlayerRun.Run(data, "wait 15", "quit");

            // The player's server record holds a non-empty push token after one start.
            Assert.False(string.IsNullOrEmpty((string)ServerPlayer(data)["PushToken"]));
        }

        [Fact]
        public void TheNewPlayersGiftShowsInTheRedemptionPopupAndItsStoreGrantIsSpentWithoutGems()
        {
            string data = PlayerRun.NewDataFolder();
            // The run opens the gift, collects it, opens the store and buys the item the gift
            // granted for free.
            string output = PlayerRun.Run(data, "wait 15",
                "tap UICanvas/CallsToAction/Redemption", "wait 1", "look",
                "call PFRedeemPopup.OnCollectButton", "wait 2",
                "call MainGUI.ShowStore", "wait 1", "look",
                "call StoreBuyButton.OnBuyButton", "wait 1", "quit");

            // Texts are shown as their localization keys.
            Assert.Contains("PFRedeemPopup/titleText: POPUPS/WELCOME_GIFT_TITLE", output);
            Assert.Contains("PFRedeemPopup/Item0/itemText: CHEST/SMALL", output);
            Assert.Contains("PFRedeemPopup/Item0/countText: x1", output);
            // The part after the collect call's echo; Substring throws if that echo is missing.
            string afterCollect = output.Substring(output.IndexOf("called PFRedeemPopup.OnCollectButton"));
            Assert.DoesNotContain("screen: PFRedeemPopup", afterCollect);
            Assert.DoesNotContain("button: UICanvas/CallsToAction/Redemption", afterCollect);
            // The store item granted by the gift shows a count of 1 in place of a price.
            Assert.Contains("StoreScreen/GoldTokensSmall/costText: 1x", afterCollect);
            Assert.DoesNotContain("Exception", output);
            SaveData save = PlayerRun.LoadNewestSave(data);
            Assert.Empty(save.RedemptionBundles);
            Assert.Equal(1, (int)save.FreeChests[ChestSize.Small]);
            // The buy used up the free grant: its count went from 1 to 0.
            Assert.Equal(0, (int)save.FreeStoreItems["GoldTokensSmall"]);
            // The purchase gave 3 golden moon tokens, and no moon gem entry was ever made, so no
            // gems were spent.
            Assert.Equal(3, (int)save[ResourceType.goldenmoontoken]);
            Assert.False(save._resourceCount.ContainsKey(ResourceType.moongem));
        }

        [Fact]
        public void TwoGiftsGrantedTogetherAreBothQueuedAndGranted()
        {
            // The title's own data grants a second container beside the welcome gift.
            JObject title = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayFab", "TitleData.json")));
            // The added catalog entries define the second container's contents and usage counts:
            // each medium chest is worth one chest and the medium gold tokens item two uses.
            var catalog = (JArray)title["Catalog"];
            catalog.Add(JObject.FromObject(new { ItemId = "friend_gift", ItemClass = "container", DisplayName = "FRIEND_GIFT",
                Contents = new[] { "chest_medium", "chest_medium", "chest_small", "GoldTokensMedium" } }));
            catalog.Add(JObject.FromObject(new { ItemId = "chest_medium", ItemClass = "chest", UsageCount = 1 }));
            catalog.Add(JObject.FromObject(new { ItemId = "GoldTokensMedium", ItemClass = "storeitem", UsageCount = 2 }));
            ((JArray)title["NewPlayerItems"]).Add("friend_gift");
            string data = PlayerRun.NewDataFolder();
            string titleFile = Path.Combine(data, "title.json");
            File.WriteAllText(titleFile, title.ToString());
            string output;
            // The child process inherits this environment variable, so its PlayFab title data is
            // read from the changed file.
            Environment.SetEnvironmentVariable("PLAYFAB_TITLE_DATA", titleFile);
            try
            {
                // A second tap while the next gift fades in collects nothing.
                output = PlayerRun.Run(data, "wait 15", "tap UICanvas/CallsToAction/Redemption", "wait 1", "look",
                    "call PFRedeemPopup.OnCollectButton", "call PFRedeemPopup.OnCollectButton", "wait 2",
                    "call PFRedeemPopup.OnCollectButton", "wait 2", "quit");
            }
            finally
            {
                // Cleared even on failure so that later runs in this process use the default title
                // data.
                Environment.SetEnvironmentVariable("PLAYFAB_TITLE_DATA", null);
            }

            // The popup counts both containers while the first one is shown.
            Assert.Contains("PFRedeemPopup/containerCount/countText: 2", output);
            SaveData save = PlayerRun.LoadNewestSave(data);
            Assert.Empty(save.RedemptionBundles);
            // Small chests: one from the welcome gift plus one from the second container, giving
            // 2.
            Assert.Equal(2, (int)save.FreeChests[ChestSize.Small]);
            Assert.Equal(2, (int)save.FreeChests[ChestSize.Medium]);
            Assert.Equal(1, (int)save.FreeStoreItems["GoldTokensSmall"]);
            // Medium tokens: one GoldTokensMedium entry with a usage count of 2.
            Assert.Equal(2, (int)save.FreeStoreItems["GoldTokensMedium"]);
        }

        [Fact]
        public void TheSpecialOfferShowsInTheStoreWithItsContentsTimeLeftAndPrice()
        {
            // The run opens the store and then the special offer's info popup.
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15",
                "call MainGUI.ShowStore", "wait 1",
                "call UISpecialOfferIAPStoreWidget.SpecialOfferButtonPressed", "wait 1", "look", "quit");

            // The offer lasts three days from its grant at the first login.
            Assert.Contains("StoreScreen/specialOfferLayout/UISpecialOfferIAPStoreWidget(Clone)/expireText: 2d 23h", output);
            // The template line shows the first content and its clones show the rest, each with
            // its own count and description.
            Assert.Contains("UISpecialOfferInfoPopup/contentLineTemplate/countText: x1", output);
            Assert.Contains("UISpecialOfferInfoPopup/contentLineTemplate/descriptionText: CHEST/Large", output);
            Assert.Contains("UISpecialOfferInfoPopup/contentParentRect/contentLineTemplate(Clone)/countText: x2", output);
            Assert.Contains("UISpecialOfferInfoPopup/contentParentRect/contentLineTemplate(Clone)/descriptionText: CHEST/Medium", output);
            Assert.Contains("UISpecialOfferInfoPopup/contentParentRect/contentLineTemplate(Clone)/countText: 500", output);
            // The info popup shows the offer's price.
            Assert.Contains("UISpecialOfferInfoPopup/costText: $4.99", output);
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
            // The text is prepared with a known value so that the "value" case can change exactly
            // that field.
            string text = prefs.PrepareSaveData();
            switch (change)
            {
                // A changed value with the old hash, an empty text and JSON cut in half must all
                // be refused.
                case "value": text = text.Replace("\"NumDailyRewardCollected\":3", "\"NumDailyRewardCollected\":9"); break;
                case "empty": text = ""; break;
                case "notjson": text = text.Substring(0, text.Length / 2); break;
            }
            // The same text is written to a file with a save's name so that loading from disk is
            // tested on it too.
            string file = Path.Combine(PlayerRun.NewDataFolder(), "fentetix1.json");
            File.WriteAllText(file, text);

            Assert.Equal(accepted, FentetixCoreEncryptPrefs.CheckHashMatch(text));
            // The disk loader returns null exactly when the hash check refuses the text.
            Assert.Equal(accepted, FentetixCoreEncryptPrefs.LoadSingleFileFromDisk(file) != null);
        }

        [Theory]
        [InlineData(-30, 130)]
        [InlineData(3600, 100)]
        public void PlayTimeCountsFromTheSessionStartAndNeverGoesBack(int startOffsetSeconds, long expected)
        {
            var prefs = new FentetixCoreEncryptPrefs();
            prefs.totalPlayTimeTicks = 100;
            // With a total of 100, a session started 30 s ago gives 130; one starting an hour
            // ahead counts nothing, giving 100, not a negative time.
            prefs.sessionStartTime = DateTime.UtcNow.AddSeconds(startOffsetSeconds);

            // Ten units of slack allow for the time the test itself takes.
            Assert.InRange(prefs.currentPlayTimeTicks, expected, expected + 10);
            prefs.PrepareSaveData();
            // Saving folds the session's time into the total.
            Assert.InRange(prefs.totalPlayTimeTicks, expected, expected + 10);
            // A second save counts only the time since the first.
            prefs.PrepareSaveData();
            Assert.InRange(prefs.totalPlayTimeTicks, expected, expected + 10);
        }

        [Theory]
        [InlineData("2024-01-07T23:00:00Z", 3600)]
        [InlineData("2024-01-08T00:00:00Z", 7 * 86400)]
        public void WeeklyLeaderboardResetsAtMondayMidnightUtcByServerTime(string serverTime, double expectedSeconds)
        {
            // Parsed as UTC so the expected times do not depend on the local zone.
            DateTime server = DateTime.Parse(serverTime, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
            // The estimate the started game runs on, to be put back after this check.
            DateTime started = PFServerTime.CurrentEstimatedServerDateTime;
            // Sunday 23:00 UTC is one hour, 3600 s, before Monday midnight; at Monday midnight
            // itself the next reset is a full 7 days away.
            PFServerTime.SetupServerTime(FentetixTime.ToUnixTime(server));
            double seconds = PFServerTime.SecondsUntilWeeklyLeaderboardReset();
            // Back to the server time that the started game runs on.
            if (started != DateTime.MinValue)
                PFServerTime.SetupServerTime(FentetixTime.ToUnixTime(started));
            else
                PFServerTime.TimeInitalized = false;

            // Checked only after the server time is put back, so a failing assertion does not
            // leave it changed for other tests.
            Assert.Equal(expectedSeconds, seconds);
        }
    }
}
