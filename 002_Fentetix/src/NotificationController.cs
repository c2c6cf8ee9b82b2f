/*
 * Lazily created singleton for push registration and local Android notifications. Construction
 * runs Init, which hooks InitPushNotifications to the login event when push is enabled in the
 * controller data. After login the Firebase token and message handlers are attached once, and each
 * received token is sent to PlayFab as an Android device registration. PublishLocalNotifications
 * clears existing notifications and then schedules each configured entry, localising its keys,
 * emojifying the body and building a notification with an increasing ID.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using Firebase.Messaging;
using Area730.Notifications;

/// <summary>
/// Handles the scheduling and delivery of both push and local notifications on iOS and Android.
/// </summary>

public class NotificationHolder
{
    public string TitleKey;
    public string DescKey;
    public int TimeToFire;
}

public class NotificationController {
    static bool InsideIOSRegisterFlow = false;
    /// <summary>
    /// Static, so the Firebase handlers are attached at most once per process, even across several
    /// logins or instances.
    /// </summary>
    static bool hasInitPush = false;

    protected static NotificationController _instance;

    protected NotificationController()
    {
        Init();
    }

    public static NotificationController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NotificationController();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Creates the instance without returning it, so the login hook from Init is in place before
    /// login happens.
    /// </summary>
    public static void GenerateInstance()
    {
        if (_instance == null)
        {
            _instance = new NotificationController();
        }
    }

    public virtual void Init()
    {
        if (Fentetix.ScriptableSingleton<NotificationControllerData>.Instance.EnablePushNotifications)
        {
            //If EnablePushNotifications is enabled, then wait for login to initialize push.
            LoginController.OnLoginEvent -= InitPushNotifications;
            // Removing first keeps a single subscription if Init runs again.
            LoginController.OnLoginEvent += InitPushNotifications;
        }
    }

    //if EnablePushNotifications is enabled, then init push after login.
    public void InitPushNotifications()
    {
        if (!hasInitPush)
        {
            hasInitPush = true;
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
        }
    }

    void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        RegisterForPush(token.Token);
    }

    void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        if (e.Message.Data != null) {}
        if (e.Message.Notification != null) {}
    }

    //Android Push Registration
    private void RegisterForPush(string pushToken)
    {
        // A null or empty token sends no PlayFab request.
        if (string.IsNullOrEmpty(pushToken))
        {
            return;
        }

        // SendPushNotificationConfirmation set to false asks PlayFab not to send a confirmation
        // push on registration.
        var request = new AndroidDevicePushNotificationRegistrationRequest { DeviceToken = pushToken, SendPushNotificationConfirmation = false };
        PlayFabClientAPI.AndroidDevicePushNotificationRegistration(request, OnPfAndroidReg, OnPfFail);
    }

    public static void EnablePushPerm()
    {
        FentetixCoreEncryptPrefs.Instance.pushNotifPermRequested = true;
    }

    public static void RegisterIOSPushTokenPlayfab()
    {
    }

    // PF error handlers
    private void OnPfFail(PlayFabError error)
    {
    }
    private void OnPfAndroidReg(AndroidDevicePushNotificationRegistrationResult result)
    {
    }

    public virtual void PublishLocalNotifications()
    {
        ClearLocalNotifications();
        for (int j = 0; j < NotificationControllerData.Instance.LocalNotificationsToPublish.Count; j++)
        {
            // Every entry shares the data's TitleKey and supplies its own DescriptionKey and
            // DelaySeconds.
            NotificationData notifItem = NotificationControllerData.Instance.LocalNotificationsToPublish[j];
            ScheduleNotificationKeys(NotificationControllerData.Instance.TitleKey, notifItem.DescriptionKey, notifItem.DelaySeconds);
        }
    }
    /// <summary>
    /// Starts at 0 each launch and is post-incremented for each built notification, so IDs run 0,
    /// 1, 2 until the app restarts.
    /// </summary>
    private static int GlobalNotificationCounter = 0;

    public static void ScheduleNotificationKeys(string titleKey, string bodyKey, int fireTimeSec)
    {
        string title = I2.Loc.ScriptLocalization.Get(titleKey);
        string body = I2.Loc.ScriptLocalization.Get(bodyKey);

        // Only the body goes through Emojify; the title is used exactly as localised.
        body = EmojiList.Emojify(body);

        NotificationController.ScheduleNotification(title, body, fireTimeSec);
    }

    public static void ScheduleNotification(string title, string body, int fireTimeSec, string colorString = "")
    {
        // This gate also covers direct callers, not just PublishLocalNotifications.
        if (!NotificationControllerData.Instance.EnableLocalNotifications)
        {
            return;
        }
        // An empty title or body skips scheduling silently and leaves the ID counter unchanged.
        if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(body))
        {
            if (string.IsNullOrEmpty(colorString))
            {
                // The default color becomes a hex string with no alpha, e.g. pure red gives
                // "#FF0000".
                colorString = "#" + ColorUtility.ToHtmlStringRGB(NotificationControllerData.Instance.defaultColorNotification);
            }
            long seconds = fireTimeSec;
            // The multiplication is done in long, so 3600 seconds becomes 3,600,000 ms with no int
            // overflow, even for delays past about 24.8 days.
            long milliseconds = seconds * 1000;
            NotificationBuilder builder = new NotificationBuilder(
            NotificationController.GlobalNotificationCounter++, title, body).setTicker(title).setDefaults(-1).
            setAlertOnlyOnce(false).setDelay(milliseconds).setRepeating(false).setAutoCancel(true).
            setSmallIcon("icon_outline_512").setLargeIcon("app_icon").setColor(colorString);
            AndroidNotifications.scheduleNotification(builder.build());
        }
    }

    public static void ClearLocalNotifications()
    {
        AndroidNotifications.clearAll();
        AndroidNotifications.cancelAll();
    }
}
