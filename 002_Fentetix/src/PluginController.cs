using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Facebook.Unity;
 
public class PluginController : MonoBehaviour
{
    void Awake() 
    {
        // The returned instance is not kept.
        GameObject go = Instantiate(Resources.Load("Prefabs/SupersonicEventsPrefab") as GameObject);
    }

    void Start()
    {
    }

    //-------------------------------------------------------------------
    // Setup
    //-------------------------------------------------------------------

    public static void RegisterForAndroidPushNotification()
    {
        
    }

    /// <summary>
    /// Called when Android (Firebase) provides a token. The token is
    /// registered with PlayFab for push notifications.
    /// </summary>
    /// <param name="token"></param>
    public static void OnGCMRegistration(string token)
    {
        // Empty tokens are ignored. The results of the PlayFab call are not handled either way.
        if (!string.IsNullOrEmpty(token))
        {
            var request = new AndroidDevicePushNotificationRegistrationRequest
            {
                DeviceToken = token
            };
            PlayFabClientAPI.AndroidDevicePushNotificationRegistration(request, result => 
		   {
		   }, obj => 
		   {
		   });
        }
    }

    public static void PushRemoteTokenCheck()
    {
    }

    public static void EnablePushPerm()
    {
        FentetixCoreEncryptPrefs.Instance.pushNotifPermRequested = true;
    }


    //-------------------------------------------------------------------
    // Facebook SDK Methods
    //-------------------------------------------------------------------

    public static void FacebookInit()                                                                                   ///<Calls Facebook Init() function from Facebook.Unity.FB Object
    {
        FB.Init(OnFBInitComplete);
    }

    public static void OnFBInitComplete()                                                                               ///<Calls when Facebook is initialized
    {
        // App activation is logged one unit of delay after the SDK finishes initializing.
        CoroutineUtil.StartCoroutineWithDelay(FBAppEventLogger.FacebookAppActivate, 1);
    }

    /// <summary>
    /// Called when logging in through facebook is called. Already
    /// uses the read permissions following the FB published practices.
    /// 
    /// The delegate method and callback flow from this login method is fairly direct.
    /// We want a callback as to be generic as possible with the system.
    /// </summary>
    /// <param name="callback"></param>
    public static void FacebookLoginWithCallback(System.Action<string, bool> callback, string itemId)                   ///< The action prameter is used for delegation (List of action callbacks can be used to implement the observer patter. SO - observer pattern).
    {
        List<string> permissions = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(permissions, iResult => 
        {
			// The lambda captures the caller's callback and itemId.
			facebookLoginCallback(iResult, callback, itemId);
		});
    }

    public static void FacebookLogout()
    {
        FB.LogOut();
    }

    public static string GetFacebookLoginToken()
    {
        return string.Empty;
    }

    public static bool IsFacebookInitialized()
    {
        return FB.IsInitialized;
    }

    public static bool IsFacebookLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    /// <summary>
    /// Called by the internal callbacks when logging in through Facebook is triggered.
    /// </summary>
    /// <param name="loginResult"></param>
    /// <param name="callback"></param>
    private static void facebookLoginCallback(ILoginResult loginResult, System.Action<string, bool> callback, string itemId)
    {
        // success is reported as true whatever the login result contains.
        if (callback != null)
        {
            callback.Invoke(itemId, true);
        }
    }

}
