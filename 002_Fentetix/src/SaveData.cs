/*
 * Holds the whole game save as a singleton on top of FentetixCoreEncryptPrefs: currencies per shop
 * type, shops, resources, chests, cards, delivery slots and other progress. LoadData deserializes
 * JSON, upgrades older save versions to CURRENT_SAVE_VERSION, and discards the result when the
 * hash check fails. PrepareSaveData stamps the current shop's visit time before the base class
 * serializes. DestructiveGameReset replaces the instance with a fresh one that keeps only the
 * account IDs.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using FullSerializer;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using Security;
using UnityEngine;

public class SaveData : FentetixCoreEncryptPrefs
{
    /// <summary>
    /// DeserializeFromString upgrades saves below this version and then stamps this value on them.
    /// </summary>
    static readonly int CURRENT_SAVE_VERSION = 3;
    public bool Setting_OnlyShowCheckedItems;
    /// <summary>
    /// Not serialized; reads and writes the _moneyTypes entry for the current shop's currency type.
    /// </summary>
    [JsonIgnore]
    public ObscuredDouble currShopCurrency
    {
        get
        {
            return GetCurrency(CurrentShop.GetCurrencyType());
        }
        set
        {
            SetCurrencyType(CurrentShop.GetCurrencyType(), value);
        }
    }

    /// <summary>
    /// Single balance from older saves; the version 2 upgrade step folds it into _moneyTypes.
    /// </summary>
    public ObscuredDouble money = 10.0;

    public Dictionary<string, ShopData> shops = new Dictionary<string, ShopData>();
    public string lastShopID = "youngstown";
    public Dictionary<string, ObscuredDouble> _moneyTypes = new Dictionary<string, ObscuredDouble>();

    /// <summary>
    /// A currency type with no entry is created at 10.0, so the first read of a new currency
    /// returns that starting amount.
    /// </summary>
    public double GetCurrency(string currencyType)
    {
        if (!_moneyTypes.ContainsKey(currencyType))
            _moneyTypes.Add(currencyType, 10.0);

        return _moneyTypes[currencyType];
    }

    /// <summary>
    /// Fires the signed change, so old 10 and new 25 reports 15; reading the old value also creates
    /// a missing entry at 10.0.
    /// </summary>
    public void SetCurrencyType(string currencyType, double amount)
    {
        var oldValue = GetCurrency(currencyType);
        if (!_moneyTypes.ContainsKey(currencyType))
            _moneyTypes.Add(currencyType, 10.0);

        _moneyTypes[currencyType] = amount;

        double diff = amount - oldValue;
        CurrencyManager.FireMoneyChanged(diff);
    }

    /// <summary>
    /// Creates a ShopData for lastShopID on first access, so reading this property can add a shop
    /// to the save.
    /// </summary>
    [JsonIgnore]
    public static ShopData CurrentShop
    {
        get
        {
            if (!Instance.shops.ContainsKey(Instance.lastShopID))
                Instance.shops.Add(Instance.lastShopID, new ShopData(Instance.lastShopID));
            return Instance.shops[Instance.lastShopID];
        }
    }

    [JsonIgnore]
    public ObscuredInt this[ResourceType rt]
    {
        // A resource with no entry reads as zero without being added.
        get
        {
            ObscuredInt amount = 0;
            _resourceCount.TryGetValue(rt, out amount);
            return amount;
        }
        set
        {
            _resourceCount[rt] = value;
        }
    }
    public Dictionary<ResourceType, ObscuredInt> _resourceCount = new Dictionary<ResourceType, ObscuredInt>();

    public List<PFInventoryHandler.InventoryBundle> RedemptionBundles = new List<PFInventoryHandler.InventoryBundle>();
    public Dictionary<ChestSize, ObscuredInt> FreeChests = new Dictionary<ChestSize, ObscuredInt>();
    public Dictionary<string, ObscuredInt> FreeStoreItems = new Dictionary<string, ObscuredInt>();
    public Dictionary<AbilityEnum, ObscuredFloat> abilityCooldowns = new Dictionary<AbilityEnum, ObscuredFloat>();
    public Dictionary<string, WearableSaveData> wearableLevels = new Dictionary<string, WearableSaveData>();
    public Dictionary<string, CardSaveData> cardSaveData = new Dictionary<string, CardSaveData>();
    /// <summary>
    /// The array length is set by DeliveryController.DELIVERY_SLOTS.
    /// </summary>
    public DeliveryData[] deliverySlots = new DeliveryData[DeliveryController.DELIVERY_SLOTS];
    public Dictionary<string, StartupPopupSaveData> StartupPopups = new Dictionary<string, StartupPopupSaveData>();
    public ObscuredInt MapMoonSecondsIndex;
    public ObscuredFloat MoonGemDripSeconds;

    /// <summary>
    /// Hides the base Instance; when no SaveData is held, a fresh one at the current version is
    /// created.
    /// </summary>
    public new static SaveData Instance
    {
        get
        {
            if (_instance as SaveData == null)
            {
                _instance = new SaveData();
                _instance.SAVE_VERSION = CURRENT_SAVE_VERSION;
            }
            return _instance as SaveData;
        }
    }

    /// <summary>
    /// Returns null when JSON parsing throws, which also sets GameLogic.deserializeSaveFail, or
    /// when it yields nothing; otherwise the data comes back upgraded to CURRENT_SAVE_VERSION.
    /// </summary>
    static SaveData DeserializeFromString(string jsonData)
    {
        SaveData savedData = null;
        try
        {
            savedData = JsonConvert.DeserializeObject<SaveData>(jsonData, jsonConverters);
        }
        catch (Exception)
        {
            GameLogic.deserializeSaveFail = true;
        }

        if (savedData == null)
            return null;

        switch (savedData.SAVE_VERSION)
        {
            // Version 1 saves get automated counters appended to each shop until it has the
            // configured maximum, then fall through to the version 2 step.
            case 1:
                var maxCounters = ValueConstants.GetMaxCounters();
                foreach (var shopData in savedData.shops)
                {
                    var shop = shopData.Value;
                    var stations = shop.stations;
                    while (stations.Count < maxCounters)
                    {
                        stations.Add(new CounterData()
                        {
                            isAutomated = true
                        });
                    }
                }
                goto case 2;
            case 2:
                // Moves the legacy money balance into the youngstown shop's currency type, adding
                // to any amount already there: money 10 with 5 stored gives 15.
                if (savedData._moneyTypes != null && ShopConfigManager.AllShopData.ContainsKey("youngstown"))
                {
                    var moneyType = ShopConfigManager.AllShopData["youngstown"].moneyType;
                    if (!savedData._moneyTypes.ContainsKey(moneyType))
                    {
                        savedData._moneyTypes.Add(moneyType, savedData.money);
                    }
                    else
                    {
                        ObscuredDouble amount = 0d;
                        savedData._moneyTypes.TryGetValue(moneyType, out amount);
                        savedData._moneyTypes[moneyType] = (double)amount + (double)savedData.money;
                    }
                }
                break;
        }
        savedData.SAVE_VERSION = CURRENT_SAVE_VERSION;
        return savedData;
    }

    public override string PrepareSaveData()
    {
        // The visit time comes from the unbiased clock in Unix form; reading CurrentShop here also
        // creates that shop if it is missing.
        CurrentShop.lastVisitTime = FentetixTime.ToUnixTime(FentetixTime.UnbiasedUtcNow());

        return base.PrepareSaveData();
    }

    public static void DestructiveGameReset()
    {
        try
        {
            // Only the two account IDs carry over; every other field returns to its initializer.
            ObscuredString oldCustomID = _instance.CustomID;
            ObscuredString oldPlayfabID = _instance.playfabID;
            _instance = new SaveData();
            _instance.SAVE_VERSION = CURRENT_SAVE_VERSION;
            _instance.CustomID = oldCustomID;
            _instance.playfabID = oldPlayfabID;
            RecordsController.ResetFreshData();
            MissionController.Instance.SetupGoals();

            // The fresh save is written locally at once, while the game-logic reset, scene reload
            // and cloud save wait one frame.
            SaveSystem.Save(_instance.PrepareSaveData(), false);

            CoroutineUtil.SimpleWaitFrame(() =>
            {
                GameLogic.ResetGameLogicState();
                SingletonBehaviour<SceneController>.Instance.ReloadWithLoadingScene();
                PFCloudSave.ForceSave(false);
            });
        }
        catch (Exception)
        {
            // Any exception during the reset quits the application.
            Application.Quit();
        }
    }

    public static void LoadData(string jsonData, bool checkHash = true)
    {

        // A null result leaves _instance null, so the next Instance access builds a new default
        // save.
        _instance = DeserializeFromString(jsonData);

        if (_instance != null)
        {
            // Records are loaded before the hash check and reset again when the check fails with
            // checkHash set.
            RecordsController.Deserialize(_instance.recordList);
            if (!CheckHashMatch(jsonData) && checkHash)
            {
                _instance = null;
                RecordsController.ResetFreshData();
            }
            else
            {
                //Hash matched
            }
        }
        else
        {
            //Save Data is null, do nothing
        }

    }
}
