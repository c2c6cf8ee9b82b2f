using Fentetix;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ironSource implementation of the ad source. Rewarded payouts need both the rewarded and the
/// closed callbacks, which can arrive in either order.
/// </summary>
public class IronSourceObjectScript : AdSourceWrapper
{
    private bool isOfferwallAvailable = false;

    private bool offerwallPerodicCheckInvoked = false;
    private bool m_hasInit = false;

    private bool AdClosed = false;
    private bool AdPendingReward = false;

    private string AdPendingPlacementName = string.Empty; 

    public IronSourceObjectScript()
    {
    }

    protected override void _Init()
    {
        base._Init();

        // Deferred to the main thread queue so the device ID is read after it has been set up.
        UnityMainThreadDispatcher.Instance().Enqueue(() => 
            {
                SetupWithId(PlatformController.DeviceID());
            }
        ); // This one has to wait until PlayFab has finished setting up the DeviceID
    }

    public override void SetupWithId(string uniqueUserId)
    {
        base.SetupWithId(uniqueUserId);

        string androidAppKey = Fentetix.ScriptableSingleton<FentetixCoreData>.Instance.ironSourceAndroidAppKey;

        // Without an app key the SDK is never initialised and m_hasInit stays false, but the event
        // handlers below are still attached.
        if (!string.IsNullOrEmpty(androidAppKey))
        {
            m_hasInit = true;
            IronSource.Agent.setUserId(uniqueUserId);

            // Check the rewardedVideo Sample for more information
            IronSourceConfig.Instance.setClientSideCallbacks(true);
            IronSource.Agent.init(androidAppKey);
            IronSource.Agent.loadInterstitial();
        }
        
        // Rewarded
        IronSourceEvents.onRewardedVideoAdOpenedEvent           += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent           += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent+= RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent          += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent            += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent         += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent       += RewardedVideoAdShowFailedEvent;

        // Interstitals
        IronSourceEvents.onInterstitialAdReadyEvent             += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent        += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent     += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent        += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent            += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent            += InterstitialAdClosedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent           += InterstitialAdClickedEvent;

        // Offerwall
        IronSourceEvents.onOfferwallClosedEvent                 += OfferwallClosedEvent;
        IronSourceEvents.onOfferwallOpenedEvent                 += OfferwallOpenedEvent;
        IronSourceEvents.onOfferwallShowFailedEvent             += OfferwallShowFailedEvent;
        IronSourceEvents.onOfferwallAdCreditedEvent             += OfferwallAdCreditedEvent;
        IronSourceEvents.onGetOfferwallCreditsFailedEvent       += GetOfferwallCreditsFailedEvent;
        IronSourceEvents.onOfferwallAvailableEvent              += OfferwallAvailableEvent;

        // Interstitial loads are retried at 1, 5 and 10 seconds; LoadAd skips the call when an
        // interstitial is already ready, so extra attempts are cheap.
        CoroutineUtil.SimpleTimer(1f, () => 
            {
                LoadAd(AdPlacementType.Interstitial);
            }
        );

        CoroutineUtil.SimpleTimer(5f, () => 
            {
                LoadAd(AdPlacementType.Interstitial);
            }
        );

        CoroutineUtil.SimpleTimer(10f, () => 
            {
                LoadAd(AdPlacementType.Interstitial);
            }
        );
    }

    public override void HandleApplicationPause(bool isPaused)
    {
        base.HandleApplicationPause(isPaused);

        // Pause is forwarded only once the SDK has been initialised.
        if (m_hasInit)
        {
            IronSource.Agent.onApplicationPause(isPaused);
        }
    }

    public override void ShowOfferwall()
    {
        if (IsOfferwallEnabled())
        {
            IronSource.Agent.showOfferwall();
        }
    }

    public override bool IsOfferwallEnabled()
    {
        return this.isOfferwallAvailable;
    }

    public override void CheckOfferwallCredits()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            IronSource.Agent.getOfferwallCredits();
        }
    }

    public override bool IsAdTypeReady(AdPlacementType p_type)
    {
        if (p_type == AdPlacementType.RewardedVideo)
        {
            return IronSource.Agent.isRewardedVideoAvailable();
        }
        else if (p_type == AdPlacementType.Interstitial)
        {
            return IronSource.Agent.isInterstitialReady();
        }

        return false;
    }

    public override void ShowAd(AdPlacements adPlacementSource)
    {
        base.ShowAd(adPlacementSource);

        if (adPlacementSource.AdType == AdPlacementType.RewardedVideo)
        {
            IronSource.Agent.showRewardedVideo(adPlacementSource.ToString());
        }
        else if (adPlacementSource.AdType == AdPlacementType.Interstitial)
        {
            // Kept so the close callback can report which placement completed.
            AdPendingPlacementName = adPlacementSource.ToString();
            IronSource.Agent.showInterstitial(adPlacementSource.ToString());
        }
    }

    public override void LoadAd(AdPlacementType p_type)
    {
        base.LoadAd(p_type);

        if (p_type == AdPlacementType.Interstitial)
        {
            if (!IronSource.Agent.isInterstitialReady())
            {
                IronSource.Agent.loadInterstitial(); // loads the placement based off the dropdown, not what the placement requests
            }
        }
    }

    /*
        Specific Stuff
            VVVVVVVVVVVVVVVVVVV
    */

    private void OrientationCheck()
    {
        if (Screen.orientation != ScreenOrientation.Portrait)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
    }

    #region Rewarded Video
    /************* ISDemandOnlyRewardedVideo Delegates *************/
    //Invoked when the RewardedVideo ad view has opened.
    //Your Activity will lose focus. Please avoid performing heavy 
    //tasks till the video ad will be closed.
    void RewardedVideoAdOpenedEvent() 
    {
        AdsController.HandleAdEvent(AdEventType.Show, string.Empty);
    }

    //Invoked when the RewardedVideo ad view is about to be closed.
    //Your activity will now regain its focus.
    void RewardedVideoAdClosedEvent() 
    {
        // Portrait is enforced now and again at 5 and 10 seconds, since the ad may leave the
        // screen rotated.
        OrientationCheck();
        CoroutineUtil.StartCoroutineWithDelay(OrientationCheck, 5);
        CoroutineUtil.StartCoroutineWithDelay(OrientationCheck, 10);

        // Reward already arrived: pay out now using the stored placement and reset both flags.
        if (AdPendingReward)
        {
            AdPendingReward = AdClosed = false;
            AdsController.AdCompleteSuccess(AdPendingPlacementName);
            AdPendingPlacementName = string.Empty;
        }
        else
        {
            // Reward not yet arrived: mark closed so the rewarded callback pays out when it comes.
            AdClosed = true;
        }

        AdsController.HandleAdEvent(AdEventType.Closed, string.Empty);
    }

    //Invoked when the user completed the video and should be rewarded. 
    //If using server-to-server callbacks you may ignore this events and wait for the callback from the ironSource server.
    //<br/> - placement - placement object which contains the reward data
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement) 
    {
        // Pays out only after the close; otherwise remembers the placement and waits for the close
        // callback.
        if (AdClosed)
        {
            AdPendingReward = AdClosed = false;
            AdPendingPlacementName = string.Empty;
            AdsController.AdCompleteSuccess(placement.getPlacementName());
        }
        else
        {
            AdPendingPlacementName = placement.getPlacementName();
            AdPendingReward = true;
        }
    }

    //Invoked when the video ad failed to show.
    //<br/> - error - reason for the error.
    void RewardedVideoAdShowFailedEvent(IronSourceError error) 
    {
        AdsController.HandleAdEvent(AdEventType.Failure, string.Empty);
        Analytics.LogEvent(AnalyticsEvent.Error, "RV-Fail: " + error.getErrorCode().ToString() + " : " + error.getDescription());
    }

    void RewardedVideoAvailabilityChangedEvent(bool available) { }
    //Invoked when the video ad starts playing
    void RewardedVideoAdStartedEvent() { }
    //Invoked when the video ad finishes playing.
    void RewardedVideoAdEndedEvent() { }
    #endregion

    #region Interstitial
    void InterstitialAdOpenedEvent()
    {
        AdsController.HandleAdEvent(AdEventType.Opened, string.Empty);
    }

    void InterstitialAdShowSucceededEvent()
    {
        AdsController.HandleAdEvent(AdEventType.Show, string.Empty);
    }

    void InterstitialAdClickedEvent() {}

    void InterstitialAdClosedEvent()
    {
        OrientationCheck();
        CoroutineUtil.StartCoroutineWithDelay(OrientationCheck, 5);
        CoroutineUtil.StartCoroutineWithDelay(OrientationCheck, 10);
        AdsController.HandleAdEvent(AdEventType.Closed, string.Empty);
        AdsController.HandleAdEvent(AdEventType.Completed, AdPendingPlacementName);
        // Queues the next interstitial straight after one closes.
        LoadAd(AdPlacementType.Interstitial);
    }

    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        Analytics.LogEvent(AnalyticsEvent.Error, "Int-Fail: " + error.getErrorCode().ToString() + " : " + error.getDescription());
    }

    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
        Analytics.LogEvent(AnalyticsEvent.Error, "Int-Fail: " + error.getErrorCode().ToString() + " : " + error.getDescription());
    }

    void InterstitialAdReadyEvent() {} //Invoked when the ad is ready to show
    #endregion

    #region Offerwall

    //Invoked when there is a change in the ad availability status.
    //   - @param - available
    //   - value will change to YES when offerwall are available. 
    //   You can then show the offerwall by callong to showOfferWall() method
    //   - value will change to NO when Offerwall isn't available.
    void OfferwallAvailableEvent(bool canShowOfferwall) 
    {
        // The 300 second repeating credit check is subscribed once, on the first time the
        // offerwall becomes available, and never removed.
        this.isOfferwallAvailable = canShowOfferwall;
        if (canShowOfferwall && !offerwallPerodicCheckInvoked)
        {
            TimerController.SubscribeToTimer("CheckOfferwallCredits", 300, CheckOfferwallCredits);

            offerwallPerodicCheckInvoked = true;
        }
    }

    //Invoked when the Offerwall successfully loads for the user.  
    void OfferwallOpenedEvent()
    {
        Analytics.LogEvent(AnalyticsEvent.OfferwallOpen, (Dictionary<string, object>)null);
    }

    //Invoked when the method 'showOfferWall' is called and the OfferWall fails to load.  
    void OfferwallShowFailedEvent(IronSourceError error)
    {
        Analytics.LogEvent(AnalyticsEvent.Error, "OW-Open: " + error.getErrorCode().ToString() + " : " + error.getDescription());
    }

    //Invoked each time the user completes an Offerwall offer.
    //<br/> - @param dict - additional offer data. For example
    //<br/> SampleDictionary.someKey("credits", 10); The number of credits.
    //SampleDictionary.someKey("totalCredits", 30); The total number of credits ever earned by the user
    void OfferwallAdCreditedEvent(Dictionary<string, object> dict)
    {
        // Missing or unparsable values stay 0, and a credit event worth 0 or less is not logged or
        // counted.
        int credits = 0;
        int totalCredits = 0;
        if (dict.ContainsKey("credits"))
            int.TryParse(dict["credits"].ToString(), out credits);
        
        if (dict.ContainsKey("totalCredits"))
            int.TryParse(dict["totalCredits"].ToString(), out totalCredits);

        if (credits > 0)
        {
            Analytics.LogEvent(AnalyticsEvent.OfferwallSuccess, new Dictionary<string, object>
                {
                    {"type", credits},
                    {"value", credits},
                    {"lifetime_value", totalCredits}
                }
            );

            RecordsController.IncrementRecord(Record.OfferwallCompletions);
        }
    }

    //Invoked when the method 'getOfferWallCredits' fails to retrieve 
    //the user's credit balance info.
    void GetOfferwallCreditsFailedEvent(IronSourceError error)
    {
        Analytics.LogEvent(AnalyticsEvent.Error, "OW-Check: " + error.getErrorCode().ToString() + " : " + error.getDescription());
    }

    //Invoked when the Offerwall is closed for the user.
    void OfferwallClosedEvent()
    {
    }

    #endregion
}
