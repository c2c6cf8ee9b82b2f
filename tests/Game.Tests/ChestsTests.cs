/*
 * Checks chest buying and opening, captain upgrades and abilities, deliveries, the daily reward,
 * and the drop and card-upgrade rules. Scenario tests give PlayerRun a data folder and a script of
 * wait, call, tap, look and quit commands, then check the printed output and the newest save in
 * that folder. A later run on the same folder continues from what the earlier run saved. The other
 * tests build drop and card objects directly and seed UnityEngine.Random with InitState so their
 * rolls repeat.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class ChestsTests
    {
        /// <summary>
        /// Shared opening: buys the large chest from the store, skips and closes its animation,
        /// then moves to the captain's corner, where the commands appended by RunAfterLargeChest
        /// act.
        /// </summary>
        static readonly string[] OpenLargeChest =
        {
            "wait 15", "call MainGUI.ShowStore", "wait 1", "tap UICanvas/ScreenRoot/StoreScreen/LargeChest", "wait 1",
            "call ChestInfoPopup.OnBuyButton", "wait 2", "call ChestAnimation.OnSkipButton", "wait 3",
            "call ChestAnimation.OnButtonTap", "wait 1", "call MainGUI.ShowCaptainCorner", "wait 2",
        };

        /// <summary>
        /// The caller's commands run in the same session right after the chest, and a quit is
        /// always appended so the run ends.
        /// </summary>
        static string RunAfterLargeChest(string data, params string[] commands)
        {
            return PlayerRun.Run(data, OpenLargeChest.Concat(commands).Concat(new[] { "quit" }).ToArray());
        }

        [Fact]
        public void OpeningASmallChestSpendsItsTokenAndGrantsItsDrops()
        {
            // The store's chest buttons open each chest's info; the small one is bought and its summary lists the drops.
            string data = PlayerRun.NewDataFolder();
            // Each chest's info is printed with look before its popup closes, giving one output
            // section per tap in the order large, medium, small.
            string output = PlayerRun.Run(data, "wait 15", "call MainGUI.ShowStore", "wait 1",
                "tap UICanvas/ScreenRoot/StoreScreen/LargeChest", "wait 1", "look", "call ChestInfoPopup.OnCloseButton", "wait 1",
                "tap UICanvas/ScreenRoot/StoreScreen/MediumChest", "wait 1", "look", "call ChestInfoPopup.OnCloseButton", "wait 1",
                "tap UICanvas/ScreenRoot/StoreScreen/SmallChest", "wait 1", "look", "call ChestInfoPopup.OnBuyButton", "wait 2",
                "call ChestAnimation.OnSkipButton", "wait 3", "look", "call ChestAnimation.OnButtonTap", "wait 1", "quit");

            // Split on the tap echo, infos[0] is what came before the first tap, and infos[1],
            // infos[2] and infos[3] hold the large, medium and small chest, each up to the next
            // tap or the end.
            string[] infos = output.Split("> tapped UICanvas/ScreenRoot/StoreScreen/");
            Assert.Contains("ChestInfoPopup/costText: 400", infos[1]);
            // Rarest last: the rare cards, then the common blueprints and cards.
            Assert.Contains("DropItems/Item2/rarityText: RARITY/rare\n", infos[1]);
            Assert.Contains("DropItems/Item2/countText: x2\n", infos[1]);
            Assert.Contains("DropItems/Item1/rarityText: RARITY/common\n", infos[1]);
            Assert.Contains("DropItems/Item1/countText: x20\n", infos[1]);
            Assert.Contains("DropItems/Item0/rarityText: RARITY/common\n", infos[1]);
            Assert.Contains("DropItems/Item0/countText: x3\n", infos[1]);
            Assert.Contains("ChestInfoPopup/costText: 150", infos[2]);
            Assert.Contains("ChestInfoPopup/costText: 1", infos[3]);
            JObject save = PlayerRun.NewestSave(data);
            // The same save is read twice: as raw JSON for the recordList counters and as SaveData
            // for the resource counts keyed by ResourceType.
            SaveData loaded = PlayerRun.LoadNewestSave(data);
            Assert.Equal(0, (int)loaded._resourceCount[ResourceType.silvermoontoken]);
            int moonbits = loaded._resourceCount[ResourceType.moonbit];
            Assert.InRange(moonbits, 50, 100);
            // Only the small chest's section after the skip is searched, so the full-loot view
            // must show exactly the saved amount: with 73 moonbits saved it must print +73
            // followed by a line break.
            Assert.Matches(@"ChestAnimation/FullLoot/Item\d/countText: \+" + moonbits + "\n", infos[3].Split("> called ChestAnimation.OnSkipButton")[1]);
            Assert.Equal(1.0, (double)save["recordList"]["SmallGiftsOpened"]);
        }

        [Fact]
        public void UpgradingACaptainSpendsItsCardsAndRaisesItsLevel()
        {
            // The save starts with 400 moongems, the large chest's cost that the first test reads
            // from its info popup.
            string data = PlayerRun.NewDataFolderWithSave(save => save[ResourceType.moongem] = 400);
            string output = RunAfterLargeChest(data, "call CaptainsCornerItemView.OnInfo", "wait 1",
                "call CaptainInfoScreen.OnUpgrade", "wait 1", "look");

            Assert.Contains("CaptainInfoScreen/BannerLevelText: Level 2", output);
            JToken ann = PlayerRun.NewestSave(data)["cardSaveData"]["captain_ann"];
            Assert.Equal(2, (int)ann["level"]);
            Assert.InRange((int)ann["count"], 3, 7); // 5..9 copies from the chest, 2 spent on rare level 1 -> 2
        }

        [Fact]
        public void TheEquippedCaptainsAbilityRunsOnceThenCoolsDownWithNoCaptainInTheLobby()
        {
            // The conveyor manager is not hired, so no captain stands in the lobby.
            string data = PlayerRun.NewDataFolderWithSave(save => save[ResourceType.moongem] = 400);
            RunAfterLargeChest(data, "call CaptainsCornerItemView.OnSelect", "call CaptainsCornerItemView.OnUse", "wait 1");
            JObject equipped = PlayerRun.NewestSave(data);
            Assert.Equal("captain_ann", (string)equipped["shops"][(string)equipped["lastShopID"]]["equippedCaptain"]);

            // A second tap while the ability runs must not start it again (the duration would restart at 25 s).
            // The game's one-second timer waits whole frames, so a round is a frame or two over a second
            // and 4 s hold 3 or 4 ticks.
            string output = PlayerRun.Run(data, "wait 15", "call AbilityTimerView.OnAbilityButton", "wait 3",
                "call AbilityTimerView.OnAbilityButton", "wait 1", "look", "wait 60", "look", "quit");

            // parts[0] ends with the look taken one second after the second tap, and parts[1]
            // holds the look taken after the 60 s wait.
            string[] parts = output.Split("> waited 60 s");
            // Three or four ticks after the first tap leave 21s or 22s of the 25 s; a restart at
            // the second tap would leave about 24s, which the pattern rejects.
            Assert.Matches(@"AbilityTimerView\(Clone\)/timerText: 2[0-2]s", parts[0]);
            // 25 s of ability, then the cooldown of 5 minutes runs.
            Assert.Contains("AbilityTimerView(Clone)/timerText: 4m", parts[1]);
            Assert.DoesNotContain("Exception", output);
            Assert.Equal(1.0, (double)PlayerRun.NewestSave(data)["recordList"]["CaptainAbilitiesUses"]);
        }

        [Fact]
        public void AStarterChestDeliveryArrivesAndOpens()
        {
            string data = PlayerRun.NewDataFolder();
            // The first run buys the starter chest and taps collect after only 5 s, before its 30
            // s delivery time is up, so no chest has been opened yet.
            string info = PlayerRun.Run(data, "wait 15", "call MainGUI.ShowBoutique", "wait 1", "call UIShowChestInfo.ShowChestInfo",
                "wait 1", "look", "call ChestInfoPopup.OnBuyButton", "wait 5", "call UIDeliveryPackageView.CollectClick",
                "wait 1", "quit");
            // The info borrows the Bit chest's drop list, but the delivery time is the starter chest's 30 s.
            Assert.Contains("ChestInfoPopup/craftResourcesText: 30s", info);
            Assert.Equal(0.0, (double)PlayerRun.NewestSave(data)["recordList"]["BitChestsOpened"]);

            PlayerRun.Run(data, "wait 15", "call MainGUI.ShowBoutique", "wait 30", "call UIDeliveryPackageView.CollectClick",
                "wait 2", "call ChestAnimation.OnSkipButton", "wait 3", "call ChestAnimation.OnButtonTap", "wait 1", "quit");

            JObject save = PlayerRun.NewestSave(data);
            Assert.Equal(1.0, (double)save["recordList"]["BitChestsOpened"]);
            Assert.All(save["deliverySlots"], slot => Assert.Equal(JTokenType.Null, slot.Type));
            Assert.InRange((int)PlayerRun.LoadNewestSave(data)._resourceCount[ResourceType.bow], 3, 5);
        }

        [Fact]
        public void ClaimingTheDailyRewardPaysDayOneOnce()
        {
            string data = PlayerRun.NewDataFolder();
            // ClaimReward is called twice, a second apart; only the first may pay.
            string output = PlayerRun.Run(data, "wait 15", "call UIScreenManager.Show DailyRewardScreen", "wait 1", "call DailyRewardScreen.ClaimReward",
                "wait 1", "call DailyRewardScreen.ClaimReward", "look", "wait 1", "quit");

            // The gain popup closes two seconds after the first claim.
            Assert.Contains("ResourceGainPopup/countText: +50", output);
            JObject save = PlayerRun.NewestSave(data);
            // A second payout would show as 100 moonbits and a collected count of 2.
            Assert.Equal(50, (int)PlayerRun.LoadNewestSave(data)._resourceCount[ResourceType.moonbit]);
            Assert.Equal(1, (int)save["NumDailyRewardCollected"]);
        }

        [Theory]
        [InlineData(ResourceType.bow, 3, 5)]
        [InlineData(ResourceType.captaincard, 1, 3)]
        public void ARollCoversItsWholeRangeMaxIncluded(ResourceType type, int min, int max)
        {
            // With dropSpecificName set, a captain-card roll lands in the cards dictionary under
            // specificDropName, while a bow roll lands in resources, as the lookup below expects.
            var roll = new ChestRollData { resourceType = type, stackMin = min, stackMax = max, dropSpecificName = true, specificDropName = "captain_joe" };
            var seen = new HashSet<int>();
            UnityEngine.Random.InitState(7);
            for (int i = 0; i < 200; i++)
            {
                var resources = new Dictionary<ResourceType, int>();
                var cards = new Dictionary<string, int>();
                roll.GetDrop(resources, new Dictionary<string, int>(), cards);
                seen.Add(type == ResourceType.captaincard ? cards["captain_joe"] : resources[type]);
            }

            // Every value from min to max must turn up: for bow, 3, 4 and 5, so a roll that never
            // reached stackMax would fail on 5.
            Assert.Equal(Enumerable.Range(min, max - min + 1), seen.OrderBy(x => x));
        }

        [Fact]
        public void AWeightedDropNeverPicksAZeroWeightChild()
        {
            var drop = new ChestDropData
            {
                dropStyle = ChestDropData.DropStyle.WeightedSelect,
                childSelectCount = 50,
                childDrops = new List<ChestRollDataWeighted>
                {
                    new ChestRollDataWeighted { resourceType = ResourceType.bow, stackMin = 1, stackMax = 1, multiSelectWeight = 0f },
                    new ChestRollDataWeighted { resourceType = ResourceType.scarf, stackMin = 1, stackMax = 1, multiSelectWeight = 1f },
                },
            };
            var resources = new Dictionary<ResourceType, int>();
            UnityEngine.Random.InitState(3);
            drop.GetDrops(resources, new Dictionary<string, int>(), new Dictionary<string, int>());

            Assert.False(resources.ContainsKey(ResourceType.bow));
            // All 50 picks land on the scarf, and their stacks add up in one entry.
            Assert.Equal(50, resources[ResourceType.scarf]);
        }

        [Theory]
        [InlineData(1, 1, 2, false)]   // level 1 needs 2 copies
        [InlineData(1, 2, 2, true)]
        [InlineData(6, 99, 0, false)]  // past the last common level of the shipped balance
        public void CardUpgradeCostsFollowTheRarityTable(int level, int count, int expectedCost, bool canUpgrade)
        {
            var card = new CardData { id = "t", rarity = Rarity.common, saveData = new CardSaveData { level = level, count = count } };

            // CountForUpgrade gives the copies the next level needs, and CanUpgrade needs count to
            // reach it: 1 of 2 fails and 2 of 2 passes. At level 6 the cost is 0, and even 99
            // copies cannot upgrade.
            Assert.Equal(expectedCost, card.CountForUpgrade());
            Assert.Equal(canUpgrade, card.CanUpgrade());
        }
    }
}
