/*
 * Describes one chest type as edited in the inspector and turns it into a random reward. RollDrops
 * creates an empty DropItem and lets every ChestDropData in drops add resources, blueprints and
 * captain cards into its three dictionaries. It then passes the blueprint and card dictionaries
 * through ClampRarSplits, which caps how many distinct names of each rarity survive by merging the
 * extra names' amounts into kept ones. ChestDefinitions looks chests up by chestSize, so that
 * field acts as the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;



[Serializable]
public class ChestData
{
    public string name;

    /// <summary>
    /// Odin draws a centered header whose text comes from the GetTitle property, which is the
    /// chestSize name.
    /// </summary>
    [Title("$GetTitle", null, TitleAlignments.Centered, true, true)]
    public ChestSize chestSize;

    [Space(5)]
    public string titleLocTerm;
    public string descLocTerm;

    [Space(5)]
    public ResourceType resourceCost;

    /// <summary>
    /// costCount is hidden while resourceCost is none.
    /// </summary>
    [HideIf("resourceCost", ResourceType.none, true)]
    [Indent(1)]
    public int costCount;

    [Space(5)]
    [HorizontalGroup("1")]
    public bool needsUnlockTime;

    [Space(5)]
    [ShowIf("needsUnlockTime", true)]
    [HorizontalGroup("1")]
    public int unlockTime = 600;

    [Space(5)]
    [HorizontalGroup("2")]
    public int maxBlueprintRarirtySplits;
    [Space(5)]
    [HorizontalGroup("2")]
    public int maxCaptainRarirtySplits;

    [Space(5)]
    [ListDrawerSettings(ShowIndexLabels = true)]
    public ChestDropData[] drops;


    public ChestData()
    {
    }

    public ChestData(ChestDropData[] p_drops)
    {
        this.drops = p_drops;
    }

    /// <summary>
    /// All drop configs write into one shared DropItem, so amounts for the same key from different
    /// drops are summed before clamping.
    /// </summary>
    public DropItem RollDrops()
    {
        DropItem dropItem = new DropItem();
        for (int i = 0; i < drops.Length; i++)
        {
            drops[i].GetDrops(dropItem.resourceDict, dropItem.blueprintDict, dropItem.cardDict);
        }

        dropItem.blueprintDict = ClampRarSplits(dropItem.blueprintDict, maxBlueprintRarirtySplits, true);
        dropItem.cardDict = ClampRarSplits(dropItem.cardDict, maxCaptainRarirtySplits, false);

        return dropItem;
    }

    /// <summary>
    /// Groups names by rarity, looking blueprints up as wearables and cards by id, then keeps at
    /// most uniqueCountMax names per rarity. For example, with a cap of 2 and shuffled names a b c
    /// d e, a and b are kept. c and e add their amounts to a (index mod 2 is 0), and d adds to b.
    /// Rarities at or under the cap pass through unchanged.
    /// </summary>
    Dictionary<string, int> ClampRarSplits(Dictionary<string, int> dropDict, int uniqueCountMax, bool isWearable) {
        if (uniqueCountMax > 0) {
            int startSplitCount = dropDict.Count;
            int rarTotalCount = 0;
            Dictionary<Rarity, Dictionary<string, int>> rarityToNameList = new Dictionary<Rarity, Dictionary<string, int>>();
            // Every Rarity value gets a bucket, even when no name has that rarity.
            List<Rarity> values = new List<Rarity>((Rarity[]) Enum.GetValues(typeof(Rarity)));
            foreach (var rar in values)
            {
                rarityToNameList[rar] = new Dictionary<string, int>();
                foreach (var itemName in dropDict.Keys) {
                    if (isWearable) {
                        var wearData = WearableManager.GetWearableData(itemName);
                        if (wearData.rarity == rar) {
                            rarityToNameList[rar].Add(itemName, dropDict[itemName]);
                        }
                    } else {
                        var cardData = CardManager.GetCardForId(itemName);
                        if (cardData.rarity == rar) {
                            rarityToNameList[rar].Add(itemName, dropDict[itemName]);
                        }
                    }
                }
                rarTotalCount += rarityToNameList[rar].Count;
            }

            Dictionary<string, int> rarDropDict = new Dictionary<string, int>();
            foreach (var rarity in rarityToNameList.Keys) {
                if (rarityToNameList[rarity].Count > uniqueCountMax) {
                    string[] rarKeys = rarityToNameList[rarity].Keys.ToArray<string>();
                    // Shuffling first makes the choice of kept names random.
                    FentetixCommon.Shuffle(rarKeys);
                    for (int i = 0; i < rarKeys.Length; i++) {
                        if (i < uniqueCountMax) {
                            rarDropDict[rarKeys[i]] = rarityToNameList[rarity][rarKeys[i]];
                        } else {
                            int combineIndex = i % uniqueCountMax;
                            rarDropDict[rarKeys[combineIndex]] += rarityToNameList[rarity][rarKeys[i]];
                        }
                    }
                } else {
                    foreach (var rarActualName in rarityToNameList[rarity].Keys)
                    {
                        rarDropDict[rarActualName] = rarityToNameList[rarity][rarActualName];
                    }
                }
            }

            int origTotal = 0;
            int endTotal = 0;
            foreach (var drop in dropDict.Keys) {
                origTotal += dropDict[drop];
            }
            foreach (var drop in rarDropDict.Keys) {
                endTotal += rarDropDict[drop];
            }

            // If the merged total comes out lower than the original, the unmerged dictionary is
            // returned instead, so merging never lowers the total.
            if (origTotal != endTotal && origTotal > endTotal) {
                return dropDict;
            }

            return rarDropDict;
        }

        return dropDict;
    }

    public class DropItem
    {
        public Dictionary<ResourceType, int> resourceDict = new Dictionary<ResourceType, int>();
        public Dictionary<string, int> blueprintDict = new Dictionary<string, int>();
        public Dictionary<string, int> cardDict = new Dictionary<string, int>();

        /// <summary>
        /// Counts distinct entries across the three dictionaries, not amounts: 3 resource types and
        /// 2 blueprints give 5, whatever their quantities.
        /// </summary>
        public int NumTotalItems
        {
            get
            {
                return resourceDict.Count + blueprintDict.Count + cardDict.Count;
            }
        }
    }

    public string GetTitle
    {
        get { return this.chestSize.ToString(); }
    }
}
