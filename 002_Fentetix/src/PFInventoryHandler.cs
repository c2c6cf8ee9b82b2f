/*
 * Redeems the player's PlayFab inventory: it fetches the inventory, unlocks each container item,
 * hands special offers to SpecialOfferManager and redeems bundled items. A static lookup keyed by
 * item instance ID holds each item seen until its redeem or unlock callback arrives. A redeem
 * callback drops the entry. An unlock callback turns the container's granted currency, chests and
 * store items into an InventoryBundle appended to SaveData.RedemptionBundles. The granted items
 * then pass back through the same routing with forced redemption, so nested containers unlock in
 * turn, and handlers are subscribed before any request is sent.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab.ClientModels;
using System.Collections.Generic;

public static class PFInventoryHandler
{
    /// <summary>
    /// Tally of one unlocked container's contents: itemId holds the container's instance ID,
    /// localizationKey its display name, and each dictionary sums counts per key.
    /// </summary>
    public class InventoryBundle
    {
        public string itemId;
        public string localizationKey;
        public Dictionary<string, ObscuredInt> storeItems = new Dictionary<string, ObscuredInt>();
        public Dictionary<ChestSize, ObscuredInt> chests = new Dictionary<ChestSize, ObscuredInt>();
        public Dictionary<ResourceType, ObscuredInt> resources = new Dictionary<ResourceType, ObscuredInt>();
    }
    private static Dictionary<string, InventoryBundle> s_bundles = new Dictionary<string, InventoryBundle>();
    public static void CheckPFInventory()
    {
        // Removing before adding leaves exactly one subscription however often this runs, so each
        // inventory result is handled once.
        PFUserData.OnInventoryGet -= RedeemInventoryItems;
        PFUserData.OnInventoryGet += RedeemInventoryItems;

        PFUserData.CheckInventory(false);
    }

    public static void RedeemInventoryItems(List<ItemInstance> p_items)
    {
        // Inventory results arrive here unforced, so ordinary items are redeemed only when they
        // carry a BundleParent.
        _RedeemInventoryItems(p_items);
    }

    private static void _RedeemInventoryItems(List<ItemInstance> p_items, bool p_forceRedeem = false)
    {
        // Handlers are attached before any unlock or redeem request below, so those results find a
        // subscriber; the remove-then-add pair avoids duplicates when this method recurses.
        PFUserData.OnItemRedeem -= OnItemRedeem;
        PFUserData.OnItemRedeem += OnItemRedeem;

        PFUserData.OnContainerUnlock -= OnContainerUnlock;
        PFUserData.OnContainerUnlock += OnContainerUnlock;

        // The lookup keeps the items still pending from an earlier call, so a container unlock that
        // recurses into this method leaves the other containers awaiting their results.
        if (s_items == null)
            s_items = new Dictionary<string, ItemInstance>();
        for (int i = 0; i < p_items.Count; i++)
        {
            var item = p_items[i];
            // The first instance stored for an ID stays; a repeat in a later call leaves the
            // pending entry unchanged.
            if (!s_items.ContainsKey(item.ItemInstanceId))
                s_items.Add(item.ItemInstanceId, item);

            switch (item.ItemClass)
            {
                case "container":
                    PFUserData.UnlockContainer(item);
                    break;
                case "special_offer":
                    SpecialOfferManager.Instance.AddSpecialOffer(item);
                    break;
                default:
                    // Outside a container unlock, only items belonging to a bundle are redeemed;
                    // the recursive call from OnContainerUnlock sets p_forceRedeem, so every
                    // granted item that is neither a container nor a special offer is redeemed.
                    if (!string.IsNullOrEmpty(item.BundleParent) || p_forceRedeem)
                        PFUserData.RedeemUserItem(item, true);
                    break;
            }
        }
    }

    /// <summary>
    /// Pending items by ItemInstanceId; created on first use in _RedeemInventoryItems, which also
    /// subscribes the two handlers that read it.
    /// </summary>
    static Dictionary<string, ItemInstance> s_items;
    /// <summary>
    /// Drops the redeemed item from the pending lookup; IDs that are not pending are ignored.
    /// </summary>
    private static void OnItemRedeem(string id)
    {
        ItemInstance item = null;
        s_items.TryGetValue(id, out item);
        if (item == null)
            return;
        s_items.Remove(id);
    }

    private static void OnContainerUnlock(UnlockContainerItemResult result)
    {
        // Unlocks for containers not pending in the lookup are ignored, and a handled container
        // leaves it, so no bundle is made twice from a stale result.
        if (string.IsNullOrEmpty(result.UnlockedItemInstanceId) || !s_items.ContainsKey(result.UnlockedItemInstanceId))
        {
            return;
        }

        string unlockContainerId = result.UnlockedItemInstanceId;
        ItemInstance itemInstance = s_items[unlockContainerId];
        s_items.Remove(unlockContainerId);

        InventoryBundle newBundle = new InventoryBundle();
        newBundle.itemId = unlockContainerId;
        newBundle.localizationKey = itemInstance.DisplayName;

        // Only codes that TranslatePFCurrencyCode recognises are counted; any other currency is
        // skipped.
        if (result.VirtualCurrency != null)
        {
            foreach (string s in result.VirtualCurrency.Keys)
            {
                var rt = TranslatePFCurrencyCode(s);
                if (rt != ResourceType.none)
                {
                    var amount = result.VirtualCurrency[s];
                    AddResourcesToDict(newBundle.resources, rt, (int)amount);
                }
            }
        }

        // Granted items are grouped by ItemClass compared in lower case, with counts taken from
        // RemainingUses; classes other than chest and storeitem add nothing to the bundle.
        for (int i = 0; i < result.GrantedItems.Count; ++i)
        {
            ItemInstance grantedItem = result.GrantedItems[i];
            var count = grantedItem.RemainingUses;

            if (grantedItem.ItemClass.ToLower() == "chest")
            {
                var chest = TranslatePFChestSize(grantedItem.ItemId);
                AddChestToDict(newBundle.chests, chest, count.Value);
            }
            else if (grantedItem.ItemClass.ToLower() == "storeitem")
            {
                AddStoreItemToDict(newBundle.storeItems, grantedItem.ItemId, count.Value);
            }
        }

        // The bundle is saved before its granted items are redeemed.
        SaveData.Instance.RedemptionBundles.Add(newBundle);

        // Granted items go back through the routing with forced redemption, so a granted container
        // is unlocked and recorded as its own bundle.
        _RedeemInventoryItems(result.GrantedItems, true);
    }

    /// <summary>
    /// Maps either spelling of each chest ID to a ChestSize; matching is exact and case-sensitive,
    /// so an unknown ID gives ChestSize.None.
    /// </summary>
    private static ChestSize TranslatePFChestSize(string pfChestSize)
    {
        ChestSize size = ChestSize.None;
        switch (pfChestSize)
        {
            case "chest_bit":
            case "bit_Chest":
                size = ChestSize.Bit;
                break;
            case "chest_large":
            case "large_chest":
                size = ChestSize.Large;
                break;
            case "chest_medium":
            case "medium_chest":
                size = ChestSize.Medium;
                break;
            case "chest_small":
            case "small_chest":
                size = ChestSize.Small;
                break;
        }
        return size;
    }

    /// <summary>
    /// Only the two codes below map to a resource; anything else gives ResourceType.none, which
    /// OnContainerUnlock skips.
    /// </summary>
    private static ResourceType TranslatePFCurrencyCode(string pfCurrencyCode)
    {
        ResourceType rt = ResourceType.none;
        switch (pfCurrencyCode)
        {
            case "MB":
                rt = ResourceType.moonbit;
                break;
            case "MG":
                rt = ResourceType.moongem;
                break;
            default:
                break;
        }
        return rt;
    }

    /// <summary>
    /// Adds to any amount already under the key, so repeated grants merge: 2 then 3 stores 5. The
    /// two methods below work the same way.
    /// </summary>
    private static void AddResourcesToDict(Dictionary<ResourceType, ObscuredInt> dict, ResourceType rt, int count)
    {
        ObscuredInt amount = 0;
        dict.TryGetValue(rt, out amount);
        amount += count;
        dict[rt] = amount;
    }

    private static void AddStoreItemToDict(Dictionary<string, ObscuredInt> dict, string id, int count)
    {
        ObscuredInt amount = 0;
        dict.TryGetValue(id, out amount);
        amount += count;
        dict[id] = amount;
    }

    private static void AddChestToDict(Dictionary<ChestSize, ObscuredInt> dict, ChestSize size, int count)
    {
        ObscuredInt amount = 0;
        dict.TryGetValue(size, out amount);
        amount += count;
        dict[size] = amount;
    }
}
