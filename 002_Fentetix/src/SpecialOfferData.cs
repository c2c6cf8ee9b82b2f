/*
 * Plain data record for one special offer: gems and chest bundles granted, plus its popup, IAP,
 * container and store-widget references and an optional expiry.
 */
using System;
using PlayFab.ClientModels;
using Sirenix.OdinInspector;
using SFace;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Newtonsoft.Json;

public class SpecialOfferData
{
    public class SpecialOfferChestData
    {
        public ChestSize size;
        public int count;
    }

    public int GemCount;
    public SpecialOfferChestData[] ChestData;
    public UISpecialOfferIAPStoreWidget widget;
    public string popup_id;
    public string mapping;
    /// <summary>
    /// Nullable, so an offer can carry no expiry at all.
    /// </summary>
    public DateTime? expiration;
    public string iap_id;
    public string container_id;
    public ItemInstance item_inst;
}
