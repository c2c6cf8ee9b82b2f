/*
 * Fetches the PlayFab catalog, caches its items by ItemId and raises OnCatalogSuccess once they
 * are stored. Callers read cached items through GetCatalogItem.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

public static class PFCatalogData
{
    public static Action OnCatalogSuccess;
    private static Action<GetCatalogItemsResult> success;
    private static Dictionary<string, CatalogItem> s_items = new Dictionary<string, CatalogItem>();
    public static bool catalogAvailable { get; private set; }

    public static void FetchCatalog(bool isRetry = false)
    {
        PlayFab.PlayFabClientAPI.GetCatalogItems(
            new GetCatalogItemsRequest(),
            GetCatalogSuccessCallback,
            (err) =>
            {
                Analytics.LogPFError("GetInventory", err);

                // isRetry allows one retry: the first failure calls FetchCatalog(true), and a
                // second failure is only logged.
                if (!isRetry)
                {
                    FetchCatalog(true);
                }
            }
        );
    }

    /// <summary>
    /// Returns null for an unknown ID, including any lookup made before a fetch has succeeded.
    /// </summary>
    public static CatalogItem GetCatalogItem(string id)
    {
        if (s_items.ContainsKey(id))
        {
            return s_items[id];
        }

        return null;
    }

    private static void GetCatalogSuccessCallback(GetCatalogItemsResult result)
    {
        catalogAvailable = true;
        List<CatalogItem> data = result.Catalog;

        for (int i = 0; i < data.Count; i++)
        {
            // An item already cached is kept, so a later fetch adds new IDs but never replaces
            // existing entries.
            if (!s_items.ContainsKey(data[i].ItemId))
            {
                s_items.Add(data[i].ItemId, data[i]);
            }
        }

        if (OnCatalogSuccess != null) OnCatalogSuccess();
    }
}
