/*
 * Manages which PlayFab account the device belongs to, with the custom ID in
 * FentetixCoreEncryptPrefs.Instance.CustomID as the shared state. PFAuthController.PlayFabAuth
 * reads that ID and prefers it over the device ID when logging in. CreateAndLinkCustomID gives the
 * current account a custom ID, reusing one the account already has, and DeLinkToNewCustomID moves
 * the device onto a freshly created account under a new GUID. Errors are logged through Analytics
 * and are not passed back to callers.
 */
using System;
using PlayFab.ClientModels;
using UnityEngine;

public static class DeviceSync
{
#region FACEBOOK
    public static void FBLoginForSync()
    {
    }
#endregion

#region FACEBOOK LINK
    public static void FBLink()
    {
        FBLink(string.Empty);
    }

    public static void FBLink(string overrideAccessToken)
    {
    }
#endregion

    private static Action onDeviceLinkSuccess;
    private static Action<PlayFab.PlayFabError> onDeviceLinkFailure;
    private static Action<PlayFab.PlayFabError> deviceLoginFailure;

    /// <summary>
    /// The first step is GetAccountInfo, so this needs a logged-in client. The callback runs only
    /// on the paths that succeed.
    /// </summary>
    public static void CreateAndLinkCustomID (Action callback = null)
    {
        PlayFab.PlayFabClientAPI.GetAccountInfo(
            new GetAccountInfoRequest(),
            (result) => 
            {
                if (result.AccountInfo.CustomIdInfo != null 
                    && !string.IsNullOrEmpty(result.AccountInfo.CustomIdInfo.CustomId))
                {
                    FentetixCoreEncryptPrefs.Instance.CustomID = result.AccountInfo.CustomIdInfo.CustomId;
                    // forcedLogin skips PlayFabAuth's early return for an existing session, so the
                    // login is redone with the custom ID just stored.
                    PFAuthController.PlayFabAuth(true, callback); // forcedLogin, callback
                }
                else
                {
                    string customIdGuid = System.Guid.NewGuid().ToString();
                    LinkCustomIDRequest req = new LinkCustomIDRequest();
                    req.CustomId = customIdGuid;
                    PlayFab.PlayFabClientAPI.LinkCustomID(
                        req, 
                        (linkCustomIdResult) => 
                        {
                            // The GUID is stored only after the link succeeds, so a failed link
                            // leaves the stored custom ID unchanged.
                            FentetixCoreEncryptPrefs.Instance.CustomID = customIdGuid;
                            if (callback != null) callback();
                        }, 
                        (err) => 
                        {
                            if (err.Error == PlayFab.PlayFabErrorCode.LinkedIdentifierAlreadyClaimed)
                            {
                                // A claimed GUID starts the whole method again, which reads the
                                // account info and makes a new GUID. The retry gets null, so the
                                // original callback is never invoked on this path.
                                CreateAndLinkCustomID(null);
                            }
                            else
                            {
                                // Any other link error is only logged, and the callback is not
                                // invoked.
                                Analytics.LogPFError("CustomIDLinking", err);
                            }
                        }
                    );
                }
            },
            (accInfoErr) => 
            {
                Analytics.LogPFError("GetAccountInfo", accInfoErr);
            }
        );
    }

    /// <summary>
    /// Runs when accountSyncedFB is set or on a retry. It stores a new GUID as the custom ID and
    /// logs in with CreateAccount. If that returns a new account, the device ID is force-linked to
    /// it.
    /// </summary>
    public static void DeLinkToNewCustomID(bool retry = false)
    {
        if (!FentetixCoreEncryptPrefs.Instance.accountSyncedFB && !retry)
        {
            return;
        }

        // The indicator is stopped only in the login success handler. After a login failure it
        // ends through the 10 timeout.
        InputController.StartActivityIndicatorWithTimeout(10);

        try 
        {
            
        }
        catch {}
        finally
        {
            // The flag is cleared and the new ID saved before the login, so they stay changed even
            // if the login fails.
            FentetixCoreEncryptPrefs.Instance.accountSyncedFB = false;
            string customIdGuid = System.Guid.NewGuid().ToString();
            FentetixCoreEncryptPrefs.Instance.CustomID = customIdGuid;

            var loginWithCustomID = new LoginWithCustomIDRequest
            {
                TitleId = PlayFab.PlayFabSettings.TitleId,                
                CustomId = FentetixCoreEncryptPrefs.Instance.CustomID,
                CreateAccount = true
            };

            PlayFab.PlayFabClientAPI.LoginWithCustomID(loginWithCustomID, (lr) => 
            {
                InputController.StopActivityIndicator();
                // For example, the first call gets back an existing account and recurses once with
                // retry true, which makes another GUID. If that login also returns an existing
                // account, nothing further happens.
                if (!lr.NewlyCreated && !retry)
                {
                    DeLinkToNewCustomID(true);
                }
                else 
                {
                    if (lr.NewlyCreated)
                    {
                        // This DeviceID is on an even newer account already, relink this one.
                        string deviceID = PlatformController.DeviceID();
                        // ForceLink lets the device ID be linked to the new account even when
                        // another account already holds it.
                        var androidLinkRequest = new LinkAndroidDeviceIDRequest
                        {
                            AndroidDeviceId = deviceID,
                            OS = SystemInfo.operatingSystem,
                            AndroidDevice = SystemInfo.deviceModel,
                            ForceLink = true
                        };

                        PlayFab.PlayFabClientAPI.LinkAndroidDeviceID(androidLinkRequest, (androidLinkResult) => 
                        {
                            // Saving at once puts the current progress onto the new account.
                            PFCloudSave.AttemptSaveWithoutDelay();
                        }, (e) => 
                        {
                            Analytics.LogPFError("DeLinking-RelinkDeviceID", e);
                        });
                    }
                }
            }, (e) => 
            {
                Analytics.LogPFError("DeLinking-LoginWCustom", e);
            });
        }
    }
}
