// Stand-in for the ironSource ads SDK (global IronSource, IronSourceEvents...): ads are always filled and, shown, play through on later frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public class IronSourceError
{
    private readonly int code;
    private readonly string description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public int getErrorCode()
    {
        return code;
    }

    public string getDescription()
    {
        return description;
    }
}

public class IronSourcePlacement
{
    private readonly string placementName;

    public IronSourcePlacement(string placementName)
    {
        this.placementName = placementName;
    }

    public string getPlacementName()
    {
        return placementName;
    }
}

public class IronSourceConfig
{
    private static readonly IronSourceConfig instance = new IronSourceConfig();

    public static IronSourceConfig Instance
    {
        get { return instance; }
    }

    public void setClientSideCallbacks(bool status) { }
}

// The SDK's event hub; the game may carry it on Resources/Prefabs/SupersonicEventsPrefab.
public class IronSourceEvents : MonoBehaviour
{
    /// <summary>
    /// Five events have no raiser below and never fire here (rewarded show failed, interstitial
    /// load failed and clicked, offerwall show failed and credited), though the SDK raises them.
    /// </summary>
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;

    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action onInterstitialAdClickedEvent;

    public static event Action onOfferwallClosedEvent;
    public static event Action onOfferwallOpenedEvent;
    public static event Action<IronSourceError> onOfferwallShowFailedEvent;
    public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
    public static event Action<IronSourceError> onGetOfferwallCreditsFailedEvent;
    public static event Action<bool> onOfferwallAvailableEvent;

    internal static void RewardedVideoAvailabilityChanged(bool available) { onRewardedVideoAvailabilityChangedEvent?.Invoke(available); }
    internal static void RewardedVideoOpened() { onRewardedVideoAdOpenedEvent?.Invoke(); }
    internal static void RewardedVideoStarted() { onRewardedVideoAdStartedEvent?.Invoke(); }
    internal static void RewardedVideoEnded() { onRewardedVideoAdEndedEvent?.Invoke(); }
    internal static void RewardedVideoRewarded(IronSourcePlacement placement) { onRewardedVideoAdRewardedEvent?.Invoke(placement); }
    internal static void RewardedVideoClosed() { onRewardedVideoAdClosedEvent?.Invoke(); }

    internal static void InterstitialReady() { onInterstitialAdReadyEvent?.Invoke(); }
    internal static void InterstitialShowFailed(IronSourceError error) { onInterstitialAdShowFailedEvent?.Invoke(error); }
    internal static void InterstitialOpened() { onInterstitialAdOpenedEvent?.Invoke(); }
    internal static void InterstitialShowSucceeded() { onInterstitialAdShowSucceededEvent?.Invoke(); }
    internal static void InterstitialClosed() { onInterstitialAdClosedEvent?.Invoke(); }

    internal static void OfferwallAvailable(bool available) { onOfferwallAvailableEvent?.Invoke(available); }
    internal static void OfferwallOpened() { onOfferwallOpenedEvent?.Invoke(); }
    internal static void OfferwallClosed() { onOfferwallClosedEvent?.Invoke(); }
    internal static void GetOfferwallCreditsFailed(IronSourceError error) { onGetOfferwallCreditsFailedEvent?.Invoke(error); }
}

public class IronSource
{
    private static readonly IronSource agent = new IronSource();
    private bool interstitialLoaded;

    public static IronSource Agent
    {
        get { return agent; }
    }

    // Raises each step on its own frame, in order.
    private static void Sequence(params Action[] steps)
    {
        Sequence(steps, 0);
    }

    private static void Sequence(Action[] steps, int index)
    {
        if (index >= steps.Length)
        {
            return;
        }
        Engine.Post(() =>
        {
            steps[index]();
            Sequence(steps, index + 1);
        });
    }

    /// <summary>
    /// The app key is ignored and availability is announced on the next frames whatever the key;
    /// the SDK initializes with the key and reports availability as ads load.
    /// </summary>
    public void init(string appKey)
    {
        Console.WriteLine("[IronSource] init");
        Sequence(() => IronSourceEvents.RewardedVideoAvailabilityChanged(true),
            () => IronSourceEvents.OfferwallAvailable(true));
    }

    public void setUserId(string userId) { }

    public void onApplicationPause(bool isPaused) { }

    /// <summary>
    /// Always true here; the SDK answers true only while a rewarded video is loaded.
    /// </summary>
    public bool isRewardedVideoAvailable()
    {
        return true;
    }

    public void showRewardedVideo(string placementName)
    {
        Console.WriteLine("[IronSource] showRewardedVideo " + placementName);
        // Every show here plays through to its reward; with the SDK a show can fail or be closed
        // before the reward.
        Sequence(IronSourceEvents.RewardedVideoOpened,
            IronSourceEvents.RewardedVideoStarted,
            IronSourceEvents.RewardedVideoEnded,
            () => IronSourceEvents.RewardedVideoRewarded(new IronSourcePlacement(placementName)),
            IronSourceEvents.RewardedVideoClosed);
    }

    public void loadInterstitial()
    {
        interstitialLoaded = true;
        Sequence(IronSourceEvents.InterstitialReady);
    }

    public bool isInterstitialReady()
    {
        return interstitialLoaded;
    }

    public void showInterstitial(string placementName)
    {
        Console.WriteLine("[IronSource] showInterstitial " + placementName);
        if (!interstitialLoaded)
        {
            Sequence(() => IronSourceEvents.InterstitialShowFailed(new IronSourceError(1, "No interstitial loaded")));
            return;
        }
        interstitialLoaded = false;
        Sequence(IronSourceEvents.InterstitialOpened,
            IronSourceEvents.InterstitialShowSucceeded,
            IronSourceEvents.InterstitialClosed);
    }

    public void showOfferwall()
    {
        Console.WriteLine("[IronSource] showOfferwall");
        Sequence(IronSourceEvents.OfferwallOpened, IronSourceEvents.OfferwallClosed);
    }

    public void getOfferwallCredits()
    {
        // Always fails here; the SDK fetches pending offerwall credits and reports them by
        // onOfferwallAdCreditedEvent.
        Sequence(() => IronSourceEvents.GetOfferwallCreditsFailed(new IronSourceError(1, "No offerwall credits on this device")));
    }
}
