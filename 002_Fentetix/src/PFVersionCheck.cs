using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using Newtonsoft.Json.Linq;

public static class PFVersionCheck
{
    // Version Check Playfab function Results Data
    private static readonly string EVENT_STRING = "EventString";
    private static readonly string OFFERWALL_STRING = "OfferwallAvailable";
    private static readonly string RATE_DISABLING = "rateDisabled";
    private static readonly string PLAYFAB_LINKED_CUSTOM_ID = "LinkedCustomID";
    private static readonly string LOAD_DATA = "LoadData";
    private static readonly string UNIX_TIME = "unixtime";
    private static readonly string SUB_STATUS = "sub_status";
    private static readonly string UPDATE_AVAILABLE = "UpdateAvailable";
    private static readonly string FORCE_UPDATE_LIST = "force-list";
    private static readonly string UPDATE_VER = "latest";
    private static readonly string UPDATE_TEXT = "latest-text";
    private static readonly string ACCOUNT_CREATED_TIME = "account_created_time";

    private static readonly string platformString = "android";

    public static Action OnVersionCheckComplete;
    public static Action OnVersionCheckFail;
    public static void ExecuteCheck(bool retryCall = false)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            if(retryCall == false)
            {
                PFAuthController.AuthRetryWithCallback(() => ExecuteCheck(true));
            }
            else
            {
                SignalVersionCheckFailureEvent();
            }
            return;
        }

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "VersionCheck",
            FunctionParameter = new
            {
                app_platform = platformString,
                app_version = Fentetix.ScriptableSingleton<FentetixCoreData>.Instance.AppVersion
            },
            GeneratePlayStreamEvent = true
        };
        PlayFabClientAPI.ExecuteCloudScript(request,
            OnVersionCheckResult,
        e => 
        {
            SignalVersionCheckFailureEvent();
            Analytics.LogPFError("VersionCheck", e);
        },
        null,
        null);
    }

    private static void OnVersionCheckResult(ExecuteCloudScriptResult result)
    {
        if (result.Error != null)
        {
            Analytics.LogEvent(AnalyticsEvent.Error, "PFVersionCheck-Error:" + result.Error.Message);
            SignalVersionCheckFailureEvent();
        }
        else
        {
            FentetixCoreEncryptPrefs.Instance.updateRequired = false;
            if (result.FunctionResult == null)
            {
                SignalVersionCheckCompleteEvent();
                return;
            }
            JObject data = JObject.Parse(result.FunctionResult.ToString());
            JToken temp;

            if (data.TryGetValue(PLAYFAB_LINKED_CUSTOM_ID, out temp))
            {
                string customId = temp.ToObject<string>();
                if (!string.IsNullOrEmpty(customId))
                {
                    FentetixCoreEncryptPrefs.Instance.CustomID = customId;

                    // Call auth
                    PFAuthController.PlayFabAuth(true, () =>
                    {
                        CoroutineUtil.StartCoroutineWithDelay(() =>
                        {
                            ExecuteCheck(false);
                        }, 1f); // allow second for authentication, then recheck version and move forward
                    });
                    return;
                }
            }

            if (data.TryGetValue(LOAD_DATA, out temp))
            {
                try
                {
                    string dataString = temp.ToObject<string>();
                    FentetixCoreEncryptPrefs dataObj = Newtonsoft.Json.JsonConvert.DeserializeObject<FentetixCoreEncryptPrefs>(dataString);
                    if (dataObj != null)
                    {
                        bool cloudIsFurther = PFCloudSave.IsSaveFurtherInProgression(dataObj);
                        if (cloudIsFurther)
                        {
                            SaveSystem.LoadFromCloudString(dataString, false, true);
                        }
                        else
                        {
                            PFCloudSave.PFLoadSkipped = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Analytics.LogEvent(AnalyticsEvent.Error, "PFLoadDeseralize-" + ex.Message);
                }
            }
            else
            {
                PFCloudSave.PFLoadSkipped = true;
            }

            if (data.TryGetValue(RATE_DISABLING, out temp) && temp.ToObject<bool>())
            {
                FentetixCoreEncryptPrefs.Instance.rateDisabled = true;
            }

            if (data.TryGetValue(UPDATE_AVAILABLE, out temp) && temp.ToObject<bool>())
            {
                // Available update
                if (data.TryGetValue(FORCE_UPDATE_LIST, out temp))
                { // Force update?
                    string[] forceList = temp.ToObject<string[]>();
                    foreach (string forceVer in forceList)
                    {
                        if (Fentetix.ScriptableSingleton<FentetixCoreData>.Instance.AppVersion == forceVer)
                        {
                            FentetixCoreEncryptPrefs.Instance.updateRequired = true;
                        }
                    }
                }
                SignalVersionCheckCompleteEvent();
                return;
            }
            else
            {
                if (data.TryGetValue(UNIX_TIME, out temp))
                {
                    long unixTimeLong = temp.ToObject<long>();
                    if (unixTimeLong > 0)
                    {
                        PFServerTime.SetupServerTime(unixTimeLong);
                    }
                }

                if(data.TryGetValue(SUB_STATUS, out temp))
                {
                    string subJStr = temp.ToObject<string>();
                    JObject subObj = JObject.Parse(subJStr);
                    string maxId = null;
                    bool maxAnnual = false;
                    long maxExp = 0;
                    foreach(KeyValuePair<string, JToken> kvp in subObj)
                    {
                        bool isAnnual = subObj[kvp.Key]["annual"].ToObject<bool>();
                        long expDate = subObj[kvp.Key]["expire"].ToObject<long>();
                        if(expDate > maxExp)
                        {
                            maxExp = expDate;
                            maxAnnual = isAnnual;
                            maxId = kvp.Key;
                        }
                    }
                }

                if (data.TryGetValue(ACCOUNT_CREATED_TIME, out temp))
                {
                    int createdTime = temp.ToObject<int>();
                    Analytics.UpdateUserProperty(ACCOUNT_CREATED_TIME, createdTime.ToString());
                }
            }

#if UNITY_IOS && !UNITY_EDITOR
            if (PFCloudSave.PFLoadSkipped)
            {
                Analytics.UpdateUserProperty("pf_load_skip", "true");
            }
            else
            {
                Analytics.UpdateUserProperty("pf_load_skip", "false");
            }
#endif
            SignalVersionCheckCompleteEvent();
        }
    }

    private static void SignalVersionCheckCompleteEvent()
    {
        if(OnVersionCheckComplete != null)
        {
            OnVersionCheckComplete();
        }
    }

    private static void SignalVersionCheckFailureEvent()
    {
        if(OnVersionCheckFail != null)
        {
            OnVersionCheckFail();
        }
    }
}
