/*
 * Runs startup and the session lifecycle through shared static flags. Init loads the asset
 * singletons, sets up subsystems and prefills a character pool, then marks initComplete.
 * StartLoadProcess hooks save callbacks and starts a load; OnLoadComplete sets saveLoaded and
 * begins PlayFab auth, whose paths set cloudSaveChecked. NoLoadingScreenFullInit polls those
 * flags, so the order is Init, load, then StartGame. StartGame schedules periodic saves and stats,
 * builds the view and, a second later, shows startup popups and simulates offline earnings. Pause,
 * resume and quit save, handle notifications or catch up timers, and exceptions can appear in a
 * popup when the BugPopups preference is set.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Fentetix;
using M8;
using PlayFab;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLogic : SingletonBehaviour<GameLogic>
{
    #region Load State Variables
    /// <summary>
    /// Intervals in seconds for the local save, cloud save and stats timers that StartGame
    /// subscribes.
    /// </summary>
    const float SAVEINTERVAL = 31;
    const float PF_SAVEINTERVAL = 300; //5min
    const float PF_STATSINTERVAL = 480; //8min

    /// <summary>
    /// initStarted is set when Init begins and initComplete when it ends; saveLoaded comes from
    /// OnLoadComplete; cloudSaveChecked comes from the PlayFab paths. deserializeSaveFail is read
    /// and cleared in StartGame's delayed callback.
    /// </summary>
    public static bool initComplete = false;
    public static bool initStarted = false;
    public static bool saveLoaded = false;
    public static bool cloudSaveChecked = false;
    public static bool deserializeSaveFail = false;
    public bool autoStartInit = false;

    /// <summary>
    /// Cleared on pause so the next resume logs AppOpen again.
    /// </summary>
    private bool appOpenLogged = false;
    /// <summary>
    /// Time of the last version check run after auth; null until the first, and used to skip checks
    /// repeated within 60 s.
    /// </summary>
    DateTime? lastPFAuthVersionCheck = null;
    #endregion

    /// <summary>
    /// Clears the load flags so Init and the load run again; deserializeSaveFail is left as it is.
    /// </summary>
    public static void ResetGameLogicState()
    {
        cloudSaveChecked = false;
        saveLoaded = false;
        initComplete = false;
        initStarted = false;
    }

    #region Awake/Init Methods
    protected override void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        base.Awake();

        RefreshLoggerState();
    }
    #endregion

    public void RefreshLoggerState()
    {
        bool bugMenuActive = PlayerPrefs.GetInt("BugPopups", 0) != 0;
        if(bugMenuActive)
        {
            EnableLogging();
        }
        else
        {
            DisableLogging();
        }
    }

    public void EnableLogging()
    {
        // Removing before adding keeps a single subscription however often this is called.
        Application.logMessageReceivedThreaded -= HandleUnityLog;
        Application.logMessageReceivedThreaded += HandleUnityLog;
    }

    public void DisableLogging()
    {
        Application.logMessageReceivedThreaded -= HandleUnityLog;
    }

    void HandleUnityLog(string logString, string stackTrace, LogType type)
    {
        // The preference is read again on each message, so clearing it stops popups even while the
        // handler stays subscribed.
        bool bugMenuActive = PlayerPrefs.GetInt("BugPopups", 0) != 0;
        if (!bugMenuActive)
        {
            return;
        }
        // Check if the log is an exception and from Unity Code
        if (!stackTrace.Contains("UnityEngine.Debug") && !stackTrace.Contains("MonoBehaviour:print") && logString.Contains("Exception"))
        {
            stackTrace = stackTrace.Replace("sampleuserhome", "suser");
            ExceptionPopup.CreateExceptionPopup(logString + stackTrace);
        }
    }

    void Start()
    {
        if (autoStartInit)
        {
            StartCoroutine(NoLoadingScreenFullInit());
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Application.targetFrameRate = 60;

        AudioController.SetCategoryVolume("Music", PlayerPrefs.GetFloat("Music", 1f));
        AudioController.SetCategoryVolume("SFX", PlayerPrefs.GetFloat("SFX", 1f));
    }

    IEnumerator NoLoadingScreenFullInit()
    {
        // If Init was already started elsewhere, this whole sequence is skipped.
        if (!initStarted)
        {
            yield return StartCoroutine(Init());
            yield return new WaitForEndOfFrame();
            yield return StartCoroutine(StartLoadProcess());

            // OnLoadFailure does not set saveLoaded, so after a failed load this loop keeps
            // waiting.
            while(!saveLoaded)
            {
                yield return null;
            }

            // Waits for the PlayFab step, which PlayFabInit settles on every branch it reaches.
            while( !cloudSaveChecked)
            {
                yield return null;
            }

            yield return new WaitForEndOfFrame();

            StartCoroutine(FetchPFData());

            //Done loading. Raise the event pending info in load screens
            StartGame();

            // Raised after StartGame, so listeners see the game already started.
            if (SceneController.OnMainSceneStart != null)
            {
                SceneController.OnMainSceneStart();
            }
        }
    }

    #region Unity Lifecycle Methods
    public static IEnumerator Init()
    {
        // A second call returns at once, even while the first is still running, without waiting
        // for it.
        if (initStarted)
        {
            yield break;
        }

        initStarted = true;
        if (!initComplete)
        {
            // The game's records and stats register themselves when first touched; they must be
            // known before any save, goal or stat names them.
            CoffeeRecord.ListRecords();
            CoffeeStat.ListStats();
            Localizer.Init();
            UnityMainThreadDispatcher.Instance();

            Analytics.Init();

            List<ResourceRequest> resourceLoaders = new List<ResourceRequest>();

            resourceLoaders.Add(ScriptableSingleton<AnalyticsData>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<FentetixCoreData>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<MissionControllerData>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<NotificationControllerData>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<LeaderboardControllerData>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<DailyRewardDataSO>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<GameBalanceControllerData>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<WearableManagerData>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<UICommonSprites>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<IAPSystemData>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<AbilityGameBalance>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<PoolResources>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<SpecialOfferPrefabs>.LoadAsync());
            resourceLoaders.Add(SpriteDataMapping<WearableIcons>.LoadAsync());
            resourceLoaders.Add(SpriteDataMapping<StatIcons>.LoadAsync());
            resourceLoaders.Add(SpriteDataMapping<AbilityIcons>.LoadAsync());
            resourceLoaders.Add(SpriteDataMapping<CityIcons>.LoadAsync());
            resourceLoaders.Add(ScriptableSingleton<GoalDataSO>.LoadAsync());

            // Polls every frame until each request is done or null. Finished ones are removed, and
            // i-- keeps the index on the element that shifts into the freed slot. The loop yields
            // once more after the list empties, so it always takes at least one frame.
            bool finishedLoading = false;
            while (!finishedLoading)
            {
                finishedLoading = true;
                for (int i = 0; i < resourceLoaders.Count; i++)
                {
                    if (null == resourceLoaders[i] || resourceLoaders[i].isDone)
                    {
                        resourceLoaders.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        finishedLoading = false;
                    }
                }
                yield return new WaitForEndOfFrame();
            }

            // These setups run only after the assets are loaded because they read them, for
            // example the IAP data dictionary below.
            ShopConfigManager.Init();

            IAPSystem.InitIAPSystem(ScriptableSingleton<IAPSystemData>.Instance.dataDict);
            GameBalance.Instance.Init();
            PlayerOutfitManager.Init();
            

            DeliveryController.Init();
            MissionController.GenerateInstance();

            CoffeeNotificationController.Instance.Init();
            SpecialOfferManager.Instance.Init();

            QualityController.Init();
            AdsController.Init();
            PluginController.FacebookInit();

            // Each second adds one to the save timers; subscribed here, so it happens once per
            // Init.
            TimerController.SubscribeToTimer("GameLogicTimerTicks", 1, IncrementTimerOneSecond);
            PoolController.CreatePool("CharacterPool").AddType(ScriptableSingleton<PoolResources>.Instance.CharacterViewGO.transform, 10, 10);
            PoolController.CreatePool("CharacterPool").AddType(ScriptableSingleton<PoolResources>.Instance.CaptainViewGO.transform, 5, 5);
            PoolController pdc = PoolController.GetPool("CharacterPool");
            string characterName = ScriptableSingleton<PoolResources>.Instance.CharacterViewGO.name;
            // Grows the pool one character at a time until 50 are available. It yields whenever
            // more than 1/60 s (166,666 ticks) has passed since the last yield, so the cost is
            // spread over frames.
            DateTime startTime = DateTime.Now;
            while (pdc.AvailableCount(characterName) < 50)
            {
                pdc.Expand(characterName, 1);
                if (DateTime.Now.Ticks - startTime.Ticks > TimeSpan.TicksPerSecond / 60)
                {
                    startTime = DateTime.Now;
                    yield return new WaitForEndOfFrame();
                }
            }

            initComplete = true;
        }

        yield return null;
    }

    public IEnumerator StartLoadProcess()
    {

        // Loads only once. SaveData.LoadData fills in the save on success, OnLoadComplete follows,
        // and each handler is removed before it is added so a reload keeps one subscription.
        if (!saveLoaded)
        {
            // LoadData is attached alongside OnLoadComplete so the save is filled in when loading
            // succeeds. Removing first keeps one subscription when a reset loads again.
            SaveSystem.OnLoadCompleted -= OnLoadComplete;
            SaveSystem.OnLoadCompleted += OnLoadComplete;
            SaveSystem.OnLoadSuccess -= SaveData.LoadData;
            SaveSystem.OnLoadSuccess += SaveData.LoadData;
            SaveSystem.OnLoadFailure -= OnLoadFailure;
            SaveSystem.OnLoadFailure += OnLoadFailure;

            yield return new WaitForEndOfFrame();
            SaveSystem.Load();
        }

        yield return null;
    }

    public IEnumerator FetchPFData()
    {
        // Inventory and catalog are fetched only when a PlayFab session exists; otherwise nothing
        // happens.
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            GetPlayerPFInventory();
            PFCatalogData.FetchCatalog();
        }
        yield return null;
    }

    #endregion

    #region Utility Methods

    /// <summary>
    /// Used as a one-shot OnMainSceneStart handler: it unsubscribes itself, then fetches data and
    /// starts the game.
    /// </summary>
    public static void LoadingSceneComplete()
    {
        SceneController.OnMainSceneStart -= LoadingSceneComplete;

        //Done loading. Raise the event pending info in load screens
        Instance.StartCoroutine(Instance.FetchPFData());
        Instance.StartGame();

    }

    public IEnumerator LoadShopData()
    {
        bool isCompleteLoadedShopConfig = false;
        //Fix for user without last shop saved
        if (String.IsNullOrEmpty(SaveData.Instance.lastShopID))
        {
            SaveData.Instance.lastShopID = "youngstown";
        }

        //get last selected shop or youngstown if none
        ShopSkinManager._SetSkinString(SaveData.Instance.lastShopID, () => {
            isCompleteLoadedShopConfig = true; });
        while (!isCompleteLoadedShopConfig)
        {
            yield return null;
        }
    }

    public void StartGame()
    {
        // The first call of each timer comes after one full interval.
        TimerController.SubscribeToTimer("SaveRoutine", SAVEINTERVAL, SaveRoutine, SAVEINTERVAL);
        TimerController.SubscribeToTimer("PFSaveRoutine", PF_SAVEINTERVAL, PFSaveRoutine, PF_SAVEINTERVAL);
        TimerController.SubscribeToTimer("PFStats", PF_STATSINTERVAL, UpdateUserStats, PF_STATSINTERVAL);

        // Remove-then-add keeps one reset handler when StartGame runs again.
        SaveSystem.OnDestructiveGameReset -= SaveData.DestructiveGameReset;
        SaveSystem.OnDestructiveGameReset += SaveData.DestructiveGameReset;

        AudioController.SetCategoryVolume("Music", PlayerPrefs.GetFloat("Music", 1f));
        AudioController.SetCategoryVolume("SFX", PlayerPrefs.GetFloat("SFX", 1f));

        AudioController.PlayMusic(SaveData.Instance.lastShopID + "_music", 1, 0);

        //Generate the game screen if it exists
        if(null != GameScreen.Instance )
        {
            if (String.IsNullOrEmpty(SaveData.Instance.lastShopID))
            {
                SaveData.Instance.lastShopID = "youngstown";
            }
            // Without a current skin, the view is built in the skin callback; otherwise it is
            // built at once.
            if (ShopSkinManager.currSkin == null) 
            {
                ShopSkinManager._SetSkinString(SaveData.Instance.lastShopID, () => GameCore.instance.GenerateGameView());
            }
            else 
            {
                GameCore.instance.GenerateGameView();
            }
        }

        // Runs right away, without waiting for a pending skin callback.
        GameCore.instance.ApplyCaptainStats();

        //Helps with the unbiased time offline gains calc as well as app open time stat
        CoroutineUtil.SimpleTimer(1, () =>
        {
            if (deserializeSaveFail)
            {
                UIScreenManager.Instance.QueueModal(new UIPopupQueueData("EarlyAccessSaveWipePopup"));
                deserializeSaveFail = false;
            }
            for (int i = 0; i < GameCore.instance.StartPopups.Length; i++)
            {
                StartupPopupData popup = GameCore.instance.StartPopups[i];
                StartupPopupSaveData popupSaveData = null;
                SaveData.Instance.StartupPopups.TryGetValue(popup.popupName, out popupSaveData);

                int timesShown = popupSaveData != null ? popupSaveData.timesShown : 0;
                long lastShownTime = popupSaveData != null ? popupSaveData.lastShownTime : 0;

                // A popup is skipped when it has reached numberOfShows, when too few seconds have
                // passed since its last show, or when its record dependency does not match. A
                // negative numberOfShows means no count limit. Example: numberOfShows 3 with 3
                // shows is skipped, while -1 is never skipped for count.
                if ((timesShown >= popup.numberOfShows && popup.numberOfShows >= 0) ||
                    FentetixTime.ToUnixTime(DateTime.UtcNow) - lastShownTime < popup.showInterval ||
                    (!string.IsNullOrEmpty(popup.recordDependency)  && RecordsController.GetRecord((Record)popup.recordDependency) != popup.recordValue))
                {
                    continue;
                }

                UIScreenManager.Instance.QueueModal(new UIPopupQueueData(popup.popupName));
                // A first show creates the save entry so its time and count persist.
                if (null == popupSaveData)
                {
                    popupSaveData = new StartupPopupSaveData();
                    SaveData.Instance.StartupPopups[popup.popupName] = popupSaveData;
                }

                popupSaveData.lastShownTime = FentetixTime.ToUnixTime(DateTime.UtcNow);
                popupSaveData.timesShown++;
            }

            // Offline earnings use the current shop's lastVisitTime, which ChangeShop stamps when
            // leaving a shop.
            var open = FentetixTime.UnbiasedUtcNow() - FentetixTime.FromUnixTime(SaveData.CurrentShop.lastVisitTime);
            int openInSeconds = (int)open.TotalSeconds;
            GameCore.SimulateGameTime(openInSeconds, SaveData.CurrentShop.stations, SaveData.CurrentShop.conveyor);
        });

        //App open should only be logged once per app session 
        if(!appOpenLogged)
        {
            appOpenLogged = true;
            Analytics.LogEvent(AnalyticsEvent.AppOpen);
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Saves as closing, schedules local notifications and allows AppOpen to be logged on
        // return.
        if(pauseStatus)
        {
            SaveLocal(true);
            CoffeeNotificationController.Instance.PublishLocalNotifications();
            appOpenLogged = false;
        }
        else
        {
            NotificationController.ClearLocalNotifications();

            if (!appOpenLogged && saveLoaded)
            {
                appOpenLogged = true;
                Analytics.LogEvent(AnalyticsEvent.AppOpen);
            }

            // On resume after a full load, the time since lastSaveTime both earns idle money and
            // advances the save timers.
            if (initComplete && saveLoaded)
            {
                var open =  FentetixTime.UnbiasedUtcNow() - FentetixTime.FromUnixTime(SaveData.Instance.lastSaveTime);
                int openInSeconds = (int)open.TotalSeconds;
                GameCore.SimulateGameTime(openInSeconds, SaveData.CurrentShop.stations, SaveData.CurrentShop.conveyor);

                //Increase time based stats by amount of time spent offline
                IncrementSaveDataTimers(openInSeconds);
            }
        }
    }

    private void OnApplicationQuit()
    {
        SaveLocal(true);
    }

    public void SaveLocal(bool isClosing = false)
    {
        SaveSystem.Save(SaveData.Instance.PrepareSaveData(), isClosing);
    }

    private void SaveRoutine()
    {
        SaveLocal();
    }
    
    private void PFSaveRoutine()
    {
        PFCloudSave.AttemptSave();
    }

    #endregion

    #region on load callbacks
    void OnLoadComplete()
    {
        // Set first so the waiting loop and resume handling see the save as loaded.
        saveLoaded = true;
        
        var open =  FentetixTime.UnbiasedUtcNow() - FentetixTime.FromUnixTime(SaveData.Instance.lastSaveTime);
        int openInSeconds = (int)open.TotalSeconds;

        // Time-based save timers catch up from lastSaveTime; the money catch-up happens separately
        // in StartGame.
        IncrementSaveDataTimers(openInSeconds);

        if (!SaveData.Instance.pushNotifPermRequested)
        {
            NotificationController.EnablePushPerm();
        }

        //Skip version check if we're just focusing the app
        bool doVersionCheck = true;
        // A check within 60 s of the previous one is skipped, which covers quickly refocusing the
        // app.
        if (lastPFAuthVersionCheck != null)
        {
            var timeSinceLastVersionCheck = DateTime.UtcNow - lastPFAuthVersionCheck.Value;
            if(timeSinceLastVersionCheck.TotalSeconds < 60)
            {
                doVersionCheck = false;
            }
        }
        
        CardManager.Init();
        
        // Login is forced when a custom ID exists but no PlayFab ID is stored yet.
        bool forceLogin = !string.IsNullOrEmpty(SaveData.Instance.CustomID) && string.IsNullOrEmpty(SaveData.Instance.playfabID);
        PlayFabInit(forceLogin, doVersionCheck);
    }

    private void OnLoadFailure(SaveSystem.SaveStatus status, string error)
    {
        Debug.Log("FAILURE HERE " + status);
    }

    private void PlayFabInit(bool forceLogin, bool doVersionCheck)
    {

        // With no TitleId there is no server to check, so loading goes on with the local save.
        if (string.IsNullOrEmpty(PlayFabSettings.TitleId)) { cloudSaveChecked = true; return; }

        // On success, either a version check is run, which finishes in OnVersionCheckFinish, or
        // the flag is set here; on failure the local save is used as is.
        PFAuthController.PlayFabAuth(forceLogin, () =>
        {
            if(doVersionCheck)
            {
                lastPFAuthVersionCheck = DateTime.UtcNow;

                // Success and failure both go to one handler, so cloudSaveChecked is set either
                // way; removing first avoids duplicate handlers.
                PFVersionCheck.OnVersionCheckComplete -= OnVersionCheckFinish;
                PFVersionCheck.OnVersionCheckComplete += OnVersionCheckFinish;
                PFVersionCheck.OnVersionCheckFail -= OnVersionCheckFinish;
                PFVersionCheck.OnVersionCheckFail += OnVersionCheckFinish;
                PFVersionCheck.ExecuteCheck();
            }
            else
            {
                cloudSaveChecked = true;
                PFServerTime.CheckPFUnixTime();
            }
        }, () =>
        {
            //do nothing else on no internet
            //we're not transferring anything, the save data that is on device is all we need
            cloudSaveChecked = true;
        });
  }

    private void OnVersionCheckFinish()
    {
        cloudSaveChecked = true;

        // Server time is requested only if it has not been set up yet.
        if (!PFServerTime.TimeInitalized)
        {
            PFServerTime.CheckPFUnixTime();
        }
    }

    private void GetPlayerPFInventory()
    {
        PFInventoryHandler.CheckPFInventory();
    }

    public void UpdateUserStats()
    {
        // Sends three ints: the app version converted to an int, the platform number and the count
        // of valid IAP purchases.
        PFUserData.UpdateUserStats(
        new dm<int, int, int>(
                PlatformController.BundleAppVersionToInt(
                    ScriptableSingleton<FentetixCoreData>.Instance.AppVersion),
                    PlatformController.GetPlatformInt(),
        RecordsController.GetRecordInt(Record.IAPsPurchasedValid))
        ,false);
    }

    static void IncrementTimerOneSecond()
    {
        IncrementSaveDataTimers(1);
        // FirstTenMinutes is logged once, with the total money record, when currentPlayTimeTicks
        // reaches 600; logged10MinPlay stops repeats.
        if (!SaveData.Instance.logged10MinPlay && SaveData.Instance.currentPlayTimeTicks >= 600)
        {
            Analytics.LogEvent(AnalyticsEvent.FirstTenMinutes, new Dictionary<string, object>()
            {
                { "total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned) }
            });
            SaveData.Instance.logged10MinPlay = true;
        }

    }

    static void IncrementSaveDataTimers(int seconds)
    {
        // Negative time, such as a clock set back, is clamped so no timer runs backwards.
        if (seconds < 0)
        {
            seconds = 0;
        }

        SaveData.Instance.MoonGemDripSeconds += seconds;

        MoonManager.HandleIdleTime(seconds);

        SingletonBehaviour<AbilityManager>.Instance.UpdateAbilityTimersWithSeconds(seconds);

        // Empty slots are skipped, and remaining time floors at zero; for example 100 s left with
        // 300 s offline becomes 0.
        for (int i = 0; i < SaveData.Instance.deliverySlots.Length; i++)
        {
            if (SaveData.Instance.deliverySlots[i] != null)
            {
                DeliveryData data = SaveData.Instance.deliverySlots[i];
                data.remainingSeconds = Mathf.Max(0, data.remainingSeconds - seconds);
            }
        }
    }
    #endregion

}
