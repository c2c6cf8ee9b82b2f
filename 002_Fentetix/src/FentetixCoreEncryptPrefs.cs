#pragma warning disable 0219
using System;
using System.Collections.Generic;
using System.Text;

using Newtonsoft.Json;
using System.IO;

using Fentetix;

/// <summary>
/// Persisted save state, serialized whole to JSON. The stored finalHash is a salted SHA-256 over
/// that same JSON with finalHash left empty.
/// </summary>
public class FentetixCoreEncryptPrefs
{
    protected static FentetixCoreEncryptPrefs _instance;

    /// <summary>
    /// Created on first access, so a new instance starts with firstLaunchDate and sessionStartTime
    /// set to now.
    /// </summary>
    public static FentetixCoreEncryptPrefs Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = SaveData.Instance;
            }
            return _instance;
        }
    }

    [NonSerialized]
    protected static JsonConverter[] jsonConverters = new JsonConverter[]
    {
        // Modify obscured values so that they are encrypted while saving...
        new ObscuredValueConverter()
    };

    //MAIN SAVE STATE
    public bool isBetaSave;
    public int SAVE_VERSION;

    /// <summary>
    /// Final encrypted hash to check save state integrity
    /// </summary>
    public string finalHash;
    public string AppVersion;
    public bool updateRequired = false;
    //save priority for the backend system to override saves
    public double SavePriority = 0;

    public bool logged10MinPlay = false;

    public long firstLaunchDate;            //creation date save
    public long totalPlayTimeTicks;         //total game time. might have to change because of wall clock
    public long lastSaveTime;               //last time save was made
    [JsonIgnore]                            //not serialized
    public DateTime sessionStartTime;       //used to calculate the playtime. might have to change because of wall clock
    [JsonIgnore]                            //calculated at load
    public long currentPlayTimeTicks
    {
        get
        {
            // Saved total plus time since the session began or was last saved. Max(0, …) keeps a
            // clock that reads earlier than sessionStartTime from lowering it: total 100 with
            // now − start = 30 gives 130, and with now before start it gives 100.
            return totalPlayTimeTicks + Math.Max(0, FentetixTime.ToUnixTime(FentetixTime.UnbiasedUtcNow()) - FentetixTime.ToUnixTime(sessionStartTime));
        }
    }

    public long lastDailyReward;
    public int NumDailyRewardCollected;

    public string playfabID;       // Currently needed to post leaderboard info...
    public string userID;         // The userID that is used to store with Fentetix...
    public string CustomID;       // Custom ID if user logs in with email...

    public bool accountSyncedFB;    //are we synced with Facebook?
    public bool accountLinkedEmail; //are we synced with Custom ID?

    public bool SocialPlatformAuth = true;

    public long segmentsChecked;    //compared to Playfab CSV to mark segment(s) complete
    public long statsPushed;        //how many times product has been purchased on this DEVICE

    public bool rateDisabled;      // Has the user disabled the rating prompt...

    public bool pushNotifPermRequested; //has push notification been requested on iOS yet

    public bool iOSPushTokenRegistered; //has push token been registered on iOS yet
    
    #region Missions (Jet Lagged Specific)
    public int missionsCompleted;   //how many times ALL missions have been completed
    public MissionGoal[] missionGoals;
    #endregion
    
    public Dictionary<string, Fentetix.AchievementSaveData> achievementData = new Dictionary<string, Fentetix.AchievementSaveData>();

    public Dictionary<string, double> recordList = null;

    public FentetixCoreEncryptPrefs()
    {
        firstLaunchDate = FentetixTime.ToUnixTime(FentetixTime.UnbiasedUtcNow());
        sessionStartTime = FentetixTime.UnbiasedUtcNow();
    }

    /// <summary>
    /// A missing key stores a default entry under that key before returning it, so later lookups
    /// find the same entry.
    /// </summary>
    public Fentetix.AchievementSaveData GetAchievementSaveStruct(string s)
    {
        if (achievementData.ContainsKey(s))
        {
            return achievementData[s];
        }

        var data = new Fentetix.AchievementSaveData();
        achievementData[s] = data;
        return data;
    }

    /// <summary>
    /// Returns null for a missing file, JSON that fails to parse, or a hash mismatch. Only the
    /// mismatch is logged.
    /// </summary>
    public static FentetixCoreEncryptPrefs LoadSingleFileFromDisk(string filePath)
    {
        try
        {
            // If there is a save file, try and load in the Data...
            if (File.Exists(filePath))
            {
                // Parse Json to serializable data struct..
                // Create object from Json serialization...
                FentetixCoreEncryptPrefs loadedPrefs = null;


                using (StreamReader file = File.OpenText(filePath))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    loadedPrefs = (FentetixCoreEncryptPrefs)serializer.Deserialize(file, typeof(FentetixCoreEncryptPrefs));
                }

                if (loadedPrefs != null)
                {
                    //verify hash
                    if (CheckHashMatch(File.ReadAllText(filePath)))
                    {
                        //all good -- return loaded data
                        return loadedPrefs;
                    }
                    else
                    {
                        loadedPrefs = null;
                        Analytics.LogEvent(AnalyticsEvent.HashFailure, "EncryptPrefs");
                        return null;
                    }
                }

            }
            return null;
        }
        catch (Exception ex)
        {
            //error converting. return null
            return null;
        }
    }

    public void SetHashAndVersion()
    {
        // Cleared first so the hash covers the JSON with "finalHash":"", which is what
        // CheckHashMatch rebuilds by cutting the stored hash back out.
        finalHash = string.Empty;

        var ret = EncryptSaltWithClass();
        finalHash = ret;
    }

    /// <summary>
    /// ONLY REMOVES THE HASH FROM THE SAVE STRING. DOES NOT SET VALUE IN CACHE.
    /// Save data string includes the encrypted hash (removes it) and checks it against an equation of the save data string.
    /// </summary>
    /// <param name="saveDataString"></param>
    /// <returns>True if matching</returns>
    public static bool CheckHashMatch(string saveDataString)
    {
        //can't convert
        if (string.IsNullOrEmpty(saveDataString))
        {
            return false;
        }

        try
        {
            // Uses the same converters as the save path, so obscured values parse the same way
            // they were written.
            var testSave = JsonConvert.DeserializeObject<Dictionary<string, object>>(saveDataString, jsonConverters);
            var json = testSave["finalHash"].ToString();

            // Removing the hash text leaves "finalHash":"", matching the string that was hashed on
            // save.
            var stringToHash = saveDataString.Replace(json, string.Empty);
            if (EncryptSalt(stringToHash) == json)
            {
                return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            return false;
        }
    }

    /// <summary>
    /// Encrypt a serialized JSON string using Salt. Much more secure than static hash
    /// </summary>
    private string EncryptSaltWithClass()
    {
        return EncryptSalt(JsonConvert.SerializeObject(this, jsonConverters));
    }

    /// <summary>
    /// Salt, then Base64 of the UTF-8 bytes, then SHA-256. Saving and checking share this path.
    /// Changing any step or the salt makes every existing save fail the check.
    /// </summary>
    private static string EncryptSalt(string saveDataString)
    {
        string salted = saveDataString + ScriptableSingleton<FentetixCoreData>.Instance.HashBrowns;
        var salted_bytes = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(salted));
        return Encryption.GenerateSHA256HashFromSalt(salted_bytes);
    }

    /// <summary>
    /// Prepare save data to convert to JSON. Implement in subclass to decide what to save.
    /// </summary>
    /// <returns></returns>
    public virtual string PrepareSaveData()
    {
        // Get the version of called class type:
        AppVersion = Fentetix.ScriptableSingleton<FentetixCoreData>.Instance.AppVersion;

        //serialize lists
        recordList = RecordsController.GenerateSerializedLists(SAVE_VERSION);

        //save last save time
        lastSaveTime = FentetixTime.ToUnixTime(FentetixTime.UnbiasedUtcNow());
        // Also clamped at 0 against a backward clock. This has to run before SetHashAndVersion so
        // the updated time is inside the hashed data.
        totalPlayTimeTicks += Math.Max(0, lastSaveTime - FentetixTime.ToUnixTime(sessionStartTime));
        sessionStartTime = FentetixTime.FromUnixTime(lastSaveTime);

        try
        {
            // The hash must be computed after every field above is set. Any change made after this
            // line would not match the stored hash.
            SetHashAndVersion();
            
            return JsonConvert.SerializeObject(this, jsonConverters);
        }
        catch (Exception ex)
        {
            Analytics.LogEvent(AnalyticsEvent.Error, "SaveToPlayfab Serialize Error: " + ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Create save object from Base Class (to inherit from self) from Json string
    /// </summary>
    /// <param name="jsonSave"></param>
    /// <returns></returns>
    public static FentetixCoreEncryptPrefs CreateBaseClassFromJson(string jsonSave)
    {
        try
        {
            var loadedIsBetaSave = JsonConvert.DeserializeObject<FentetixCoreEncryptPrefs>(jsonSave, jsonConverters);
            // sessionStartTime is not serialized, so it is reset here. Playtime then counts from
            // this load instead of from a default DateTime.
            loadedIsBetaSave.sessionStartTime = FentetixTime.UnbiasedUtcNow();
            return loadedIsBetaSave;
        }
        catch (Exception ex)
        {
            Analytics.LogEvent(AnalyticsEvent.Error, "Json Deserialize EncryptPrefs Save: " + ex.Message);
            return null;
        }

    }

    public TimeSpan GetTimeSpanSinceFirstLaunch()
    {
        return FentetixTime.UnbiasedUtcNow() - FentetixTime.FromUnixTime(firstLaunchDate);
    }
}
