using System;
using System.Collections.Generic;
using Fentetix;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The special offers in the player's PlayFab inventory (items of class "special_offer"). An
/// offer's contents, IAP id, popup and widget mapping come from its catalog item's custom data (a
/// SpecialOfferData as JSON), its expiry from the inventory item. Offers seen before the catalog
/// has loaded wait for it.
/// </summary>
public class SpecialOfferManager : SingletonBehaviour<SpecialOfferManager>
{
    List<ItemInstance> m_waitingForCatalog = new List<ItemInstance>();
    /// <summary>
    /// Keyed by item instance id, so an offer seen on every inventory check is kept once.
    /// </summary>
    Dictionary<string, SpecialOfferData> m_offers = new Dictionary<string, SpecialOfferData>();

    protected override void Awake()
    {
        DontDestroyOnLoad(gameObject);
        base.Awake();
    }

    public void Init()
    {
        PFCatalogData.OnCatalogSuccess -= OnCatalogLoaded;
        PFCatalogData.OnCatalogSuccess += OnCatalogLoaded;
    }

    public void AddSpecialOffer(ItemInstance item)
    {
        if (item == null)
        {
            return;
        }

        if (!PFCatalogData.catalogAvailable)
        {
            m_waitingForCatalog.RemoveAll(waiting => waiting.ItemInstanceId == item.ItemInstanceId);
            m_waitingForCatalog.Add(item);
            return;
        }

        CreateOffer(item);
    }

    /// <summary>
    /// Offers with no expiry or an expiry still ahead (local time, as the widgets count down).
    /// </summary>
    public SpecialOfferData[] GetActiveSpecialOffers()
    {
        List<SpecialOfferData> active = new List<SpecialOfferData>();
        DateTime now = DateTime.Now;
        foreach (SpecialOfferData offer in m_offers.Values)
        {
            if (offer.expiration == null || offer.expiration.Value > now)
            {
                active.Add(offer);
            }
        }
        return active.ToArray();
    }

    /// <summary>
    /// Opens the offer's popup screen (its popup_id, else SpecialOfferPrefabs.defaultInfoPopup) and
    /// fills it with the offer.
    /// </summary>
    public void ShowSpecialOfferInfo(SpecialOfferData data)
    {
        if (data == null)
        {
            return;
        }

        string popupName = !string.IsNullOrEmpty(data.popup_id) ? data.popup_id : ScriptableSingleton<SpecialOfferPrefabs>.Instance.defaultInfoPopup;
        UISpecialOfferInfoPopup popup = UIScreenManager.Instance.Show<UISpecialOfferInfoPopup>(popupName);
        if (popup != null)
        {
            popup.ConstructPopupFromData(data);
        }
    }

    void OnCatalogLoaded()
    {
        List<ItemInstance> waiting = new List<ItemInstance>(m_waitingForCatalog);
        m_waitingForCatalog.Clear();
        for (int i = 0; i < waiting.Count; i++)
        {
            CreateOffer(waiting[i]);
        }
    }

    void CreateOffer(ItemInstance item)
    {
        CatalogItem catalogItem = PFCatalogData.GetCatalogItem(item.ItemId);
        if (catalogItem == null || string.IsNullOrEmpty(catalogItem.CustomData))
        {
            Debug.Log("Special offer without catalog data: " + item.ItemId);
            return;
        }

        SpecialOfferData data = null;
        try
        {
            data = JsonConvert.DeserializeObject<SpecialOfferData>(catalogItem.CustomData);
        }
        catch (JsonException e)
        {
            Debug.Log("Special offer " + item.ItemId + " has unreadable data: " + e.Message);
        }
        if (data == null)
        {
            return;
        }

        if (data.ChestData == null)
        {
            data.ChestData = new SpecialOfferData.SpecialOfferChestData[0];
        }
        if (item.Expiration.HasValue)
        {
            data.expiration = item.Expiration.Value.ToLocalTime();
        }
        data.item_inst = item;
        data.widget = GetWidgetPrefab(data.mapping);

        m_offers[item.ItemInstanceId] = data;
    }

    /// <summary>
    /// The IAP widget prefab whose name is the mapping, else the default one.
    /// </summary>
    static UISpecialOfferIAPStoreWidget GetWidgetPrefab(string mapping)
    {
        SpecialOfferPrefabs prefabs = ScriptableSingleton<SpecialOfferPrefabs>.Instance;
        if (!string.IsNullOrEmpty(mapping) && prefabs.iapPrefabs != null)
        {
            for (int i = 0; i < prefabs.iapPrefabs.Length; i++)
            {
                if (prefabs.iapPrefabs[i] != null && prefabs.iapPrefabs[i].name == mapping)
                {
                    return prefabs.iapPrefabs[i];
                }
            }
        }
        return prefabs.defaultIAPPrefab;
    }
}
