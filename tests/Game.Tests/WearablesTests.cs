/*
 * Tests crafting, equipping and set bonuses of wearables, partly through scripted game runs and
 * partly by calling balance and outfit code directly. OpenFteChest and CraftVneck are command
 * sequences that tests join into longer scripts. Since several runs share one data folder, a later
 * run starts from the save an earlier one left. Scripted results come from the screen dump and the
 * newest save. The theories build test wearables with Wearable and check cost per level and when a
 * set counts as worn.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class WearablesTests
    {
        /// <summary>
        /// Opens the boutique, buys the chest shown in its info popup, unlocks the chest's delivery
        /// at once, collects it, then waits 15 seconds.
        /// </summary>
        static readonly string[] OpenFteChest =
        {
            "wait 15", "call MainGUI.ShowBoutique", "wait 2",
            "call UIShowChestInfo.ShowChestInfo", "wait 2", "call ChestInfoPopup.OnBuyButton", "wait 2",
            "call UIDeliveryPackageView.UnlockNowClick", "wait 1", "call UIDeliveryPackageView.CollectClick", "wait 15",
        };

        /// <summary>
        /// Crafts the vneck from the materials the chest gave, then unlocks and collects its
        /// delivery straight away.
        /// </summary>
        static readonly string[] CraftVneck =
        {
            // The collection tutorial lets only the first FTE craft (vneck) be picked, after its tab (torso) is tapped.
            "call BoutiqueScreen.CraftingTableClick", "wait 2", "call CollectionPopup.OnTabSelected 2", "wait 2",
            "call CollectionItemView.OnSelect", "wait 2",
            "call CraftPopup.CraftClicked", "wait 8",
            "call UIDeliveryPackageView.UnlockNowClick", "wait 1", "call UIDeliveryPackageView.CollectClick", "wait 10",
        };

        [Fact]
        public void CraftingSpendsTheMaterialsAndTheDeliveryYieldsTheWearable()
        {
            string data = PlayerRun.NewDataFolder();
            // The first run only opens the chest, so the bow count read next is the amount on hand
            // before crafting.
            PlayerRun.Run(data, OpenFteChest.Concat(new[] { "quit" }).ToArray());
            int bowsBefore = PlayerRun.LoadNewestSave(data)._resourceCount[ResourceType.bow];

            // The second run reuses the same folder. After crafting, it selects tab 0 of the
            // collection so the dump lists the crafted item.
            string output = PlayerRun.Run(data, new[] { "wait 15", "call MainGUI.ShowBoutique", "wait 2" }.Concat(CraftVneck)
                .Concat(new[] { "call CollectionPopup.OnTabSelected 0", "wait 1", "look", "quit" }).ToArray());

            // The collection lists the crafted wearable for upgrade, beside the ones still to craft.
            Assert.Contains("screen: CollectionPopup", output);
            Assert.Contains("Item0/Container/Name: WEARABLE/vneck", output);
            Assert.Contains("Item0/Container/OrderBtn: BOUTIQUE/UPGRADE", output);
            Assert.Contains("Name: WEARABLE/cap_red", output);
            JObject save = PlayerRun.NewestSave(data);
            SaveData loaded = PlayerRun.LoadNewestSave(data);
            // Crafting leaves the vneck at level 1 with 2 blueprints, and costs exactly one bow.
            Assert.Equal(1, (int)loaded.wearableLevels["vneck"].level);
            Assert.Equal(2, (int)loaded.wearableLevels["vneck"].blueprints);
            Assert.Equal(bowsBefore - 1, (int)loaded._resourceCount[ResourceType.bow]);
            // Every delivery slot is null in the saved JSON, so the collected package no longer
            // holds a slot.
            Assert.All(save["deliverySlots"], slot => Assert.Equal(JTokenType.Null, slot.Type));
        }

        [Fact]
        public void EquippingInTheDresserSavesTheOutfitAndAppliesTheStat()
        {
            string data = PlayerRun.NewDataFolder();
            // Opening the chest and crafting run in one session. The equip steps then run in a
            // second session on the same folder.
            PlayerRun.Run(data, OpenFteChest.Concat(CraftVneck).Concat(new[] { "quit" }).ToArray());

            string output = PlayerRun.Run(data, "wait 15", "call MainGUI.ShowStaffEquip", "wait 2", "call DresserScreen.BtnTorso", "wait 2",
                "call EquipCellView.OnSelect", "wait 1", "call DresserScreen.OnEquipButton", "wait 2", "look", "quit");

            // The outfit is saved per shop, keyed by slot name, so torso holds the wearable's
            // name.
            Assert.Equal("vneck", (string)PlayerRun.NewestSave(data)["shops"]["youngstown"]["employeeOutfit"]["equippedWearables"]["torso"]);
            // The equipped vneck shows a +5% barista value boost in the stat area.
            Assert.Contains("StatArea/statLineTemplate/statText: +5%", output);
            Assert.Contains("StatArea/statLineTemplate/boostNameText: STAT/barista_value_boost", output);
        }

        [Fact]
        public void TheDresserOpensForAPlayerWithNoEmployeeYet()
        {
            // A new folder has no crafted wearables. Opening the torso tab and closing the dresser
            // must still not throw.
            string output = PlayerRun.Run(PlayerRun.NewDataFolder(), "wait 15", "call MainGUI.ShowStaffEquip", "wait 2",
                "call DresserScreen.BtnTorso", "wait 1", "call DresserScreen.CloseEquip", "wait 1", "look", "quit");

            Assert.Contains("screen: DresserScreen", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void WearingTheLastPieceOfASetShowsItsBonusInTheDresser()
        {
            string data = PlayerRun.NewDataFolderWithSave(save =>
            {
                var worn = save.shops["youngstown"].employeeOutfit.equippedWearables;
                // One piece of set data per slot. Each piece gets level 1 so that it counts as
                // owned.
                foreach (var piece in new[] { (Slot.head, "cap_red"), (Slot.torso, "shirt_blue"), (Slot.leg, "pants_green"), (Slot.foot, "shoes_black") })
                {
                    save.wearableLevels[piece.Item2] = new WearableSaveData { level = 1 };
                    // The foot slot is left empty, so the set is incomplete until the shoes are
                    // equipped by the script.
                    worn[piece.Item1] = piece.Item1 == Slot.foot ? "" : piece.Item2;
                }
            });

            // The first look comes before the feet tab is opened. The second comes after the shoes
            // are equipped.
            string output = PlayerRun.Run(data, "wait 15", "call MainGUI.ShowStaffEquip", "wait 2", "look", "call DresserScreen.BtnFeet", "wait 2",
                "call EquipCellView.OnSelect", "wait 1", "call DresserScreen.OnEquipButton", "wait 2", "look", "quit");

            // parts[0] holds the output before the equip call and parts[1] the output after it, so
            // the bonus can be checked as absent first and present second.
            string[] parts = output.Split("> called DresserScreen.OnEquipButton");
            Assert.DoesNotContain("STAT/marketing_value_boost", parts[0]);
            Assert.Contains("StatArea/rightSectionParent/rightSideTemplate(Clone)/statText: +10%", parts[1]);
            Assert.Contains("StatArea/rightSectionParent/rightSideTemplate(Clone)/boostNameText: STAT/marketing_value_boost", parts[1]);
        }

        /// <summary>
        /// Builds a common wearable with no stat mods and one cost entry: 10 moonbit with an
        /// upgrade multiplier of 1.5.
        /// </summary>
        static WearableData Wearable(string name, Slot slot, SetType set)
        {
            return new WearableData
            {
                name = name, slot = slot, rarity = Rarity.common, set = set, mods = new CoffeeStatPair[0],
                cost = new[] { new WearableData.WearableDataCostPair { mat = ResourceType.moonbit, count = 10, upgrade_multiplier = 1.5f } },
            };
        }

        /// <summary>
        /// Moonbit costs 10 at level 1 and 30 at level 3. Cape is not in the cost list and gives 0.
        /// Blueprints are needed even though they are not listed: 1 at level 1 and 7 at level 3.
        /// </summary>
        [Theory]
        [InlineData(ResourceType.moonbit, 1, 10)]
        [InlineData(ResourceType.moonbit, 3, 30)]
        [InlineData(ResourceType.cape, 3, 0)]
        [InlineData(ResourceType.blueprint, 1, 1)]
        [InlineData(ResourceType.blueprint, 3, 7)]
        public void MaterialCostGrowsWithTheLevel(ResourceType material, int level, int expected)
        {
            Assert.Equal(expected, Wearable("w", Slot.head, SetType.none).GetMaterialCostForLevel(material, level));
        }

        /// <summary>
        /// Each number is the set of the piece in that slot, and -1 leaves the slot empty. Mixed
        /// sets or an empty slot give 0. A foot piece of set 0 still gives set 1. The
        /// EmployeeOutfit source gives 0 for a full set.
        /// </summary>
        [Theory]
        [InlineData(1, 1, 1, 1, WearableSource.EmployeeSetBonus, 1)]
        [InlineData(1, 2, 1, 1, WearableSource.EmployeeSetBonus, 0)]
        [InlineData(1, -1, 1, 1, WearableSource.EmployeeSetBonus, 0)]
        [InlineData(1, 1, 1, 0, WearableSource.EmployeeSetBonus, 1)]
        [InlineData(1, 1, 1, 1, WearableSource.EmployeeOutfit, 0)]
        public void SetIsWornOnlyWhenEverySlotIsFilledWithoutAnotherSet(int head, int torso, int leg, int foot, WearableSource source, int expected)
        {
            int[] sets = { head, torso, leg, foot };
            Slot[] slots = { Slot.head, Slot.torso, Slot.leg, Slot.foot };
            var list = new List<WearableData>();
            List<WearableData> shipped = WearableGameBalance.Instance.wearableData;
            // The lambda fills the current shop's outfit inside OnASaveOfItsOwn, and its return
            // value becomes worn.
            SetType worn = InProcessGame.OnASaveOfItsOwn(() =>
            {
                var equipped = SaveData.CurrentShop.employeeOutfit.equippedWearables;
                for (int i = 0; i < slots.Length; i++)
                {
                    // Math.Max turns -1 into set 0 for the wearable's data, while the line below
                    // leaves that slot empty.
                    list.Add(Wearable("set_" + i, slots[i], (SetType)System.Math.Max(0, sets[i])));
                    equipped[slots[i]] = sets[i] < 0 ? "" : "set_" + i;
                }
                // Swaps in the four test wearables. The finally block puts the shipped list back,
                // so other tests see the real balance even if the lookup throws.
                WearableGameBalance.Instance.wearableData = list;
                try
                {
                    return PlayerOutfitManager.GetWornSetType(source);
                }
                finally
                {
                    WearableGameBalance.Instance.wearableData = shipped;
                }
            });

            Assert.Equal((SetType)expected, worn);
        }
    }
}
