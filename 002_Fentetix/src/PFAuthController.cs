/*
 * Logs the client into PlayFab. It prefers the custom ID from encrypted prefs and otherwise uses
 * the device ID, creating an account if needed. Both paths share the same handlers. On success the
 * handler stores the PlayFab ID, passes it to Analytics, fetches news, runs the caller's callback
 * and then raises LoginController's login event. On failure it logs the error and runs the failure
 * callback. An existing session short-circuits all of this unless forcedLogin is set.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using Fentetix;

public static class PFAuthController
{
    public enum PFAuthStatus
    {
        Success,
        AlreadyLoggedIn,
    }

    /// <summary>
    /// With a live session and forcedLogin false, only successCallback runs. With no custom ID and
    /// a device ID that is empty or all zeros, the method returns without calling either callback.
    /// </summary>
    public static void PlayFabAuth(bool forcedLogin = false, Action successCallback = null, Action failureCallback = null)
    {
        string deviceID = PlatformController.DeviceID();
        initalAuthCalled = true;

        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn() && !forcedLogin)
        {
            if (successCallback != null) successCallback();
            return;
        }
        else
        {
            if (!string.IsNullOrEmpty(FentetixCoreEncryptPrefs.Instance.CustomID))
            {
                // CreateAccount is not set here, so this path does not create an account for an
                // unknown custom ID.
                var loginWithCustomID = new LoginWithCustomIDRequest
                {
                    TitleId = PlayFab.PlayFabSettings.TitleId,
                    CustomId = FentetixCoreEncryptPrefs.Instance.CustomID,
                };

                PlayFab.PlayFabClientAPI.LoginWithCustomID(loginWithCustomID, (lr) => 
                {
                    OnLoginCallback(lr, successCallback);
                }, (e) => 
                {
                    OnLoginFailureCallback(e, "Auth-CustomID", failureCallback);
                });
            }
            else if (!string.IsNullOrEmpty(deviceID))
            {
                if (FentetixCommon.IsAllZeros(deviceID)) return;
                var androidLogin = new LoginWithAndroidDeviceIDRequest
                    {
                        TitleId = PlayFab.PlayFabSettings.TitleId,
                        AndroidDeviceId = deviceID,
                        OS = SystemInfo.operatingSystem,
                        AndroidDevice = SystemInfo.deviceModel, 
                        CreateAccount = true
                    };

                PlayFab.PlayFabClientAPI.LoginWithAndroidDeviceID(androidLogin, (lr) => 
                {
                    OnLoginCallback(lr, successCallback);
                }, (e) => 
                {
                    OnLoginFailureCallback(e, "Auth-DeviceID", failureCallback);
                });
            }
        }
    }

    public static void AuthRetryWithCallback(Action callback)
    {
        // This always forces a fresh login and passes no failure callback, so a failed retry is
        // only logged.
        PlayFabAuth(true, callback);
    }

    ////////////////////////
    /// Login Complete
    ////////////////////////

    private static void OnLoginCallback(LoginResult result, Action successCallback)
    {
        FentetixCoreEncryptPrefs.Instance.playfabID = result.PlayFabId;
        Analytics.PlayFabIDSet(FentetixCoreEncryptPrefs.Instance.playfabID);
        PFNewsController.FetchNewsFromServer();
        
        // The caller's callback runs before the global login event, after the PlayFab ID has been
        // stored.
        if (successCallback != null) successCallback();
        LoginController.SignalOnLoginEvent();
    }

    private static void OnLoginFailureCallback(PlayFab.PlayFabError e, string source, Action callback)
    {
        Analytics.LogPFError(source, e);

        if (callback != null) callback();
    }

    ////////////////////////
    /// CloudScript
    ////////////////////////

    private static string ExtractCloudScriptValue(string key, string webResponse)
    {
        // The response is read as a flat string-to-string map. TryGetValue leaves value null when
        // the key is absent.
        var jsonResult = PlayFab.Json.JsonWrapper.DeserializeObject<Dictionary<string, string>>(webResponse);
        string value;
        jsonResult.TryGetValue(key, out value);
        return value;
    }

    private static bool initalAuthCalled = false;
}
