/*
 * Fronts the ad source for the game. It shows ads for placements, turns ad events into the static
 * C# events, and logs analytics and view records. ShowAdForPlacement marks the placement as
 * pending before showing the ad. When the completion names no placement it knows,
 * AdCompleteSuccess falls back to that pending placement and then clears it. The ad source is
 * created lazily on first use of AdSource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdsController 
{
	private static bool _init = false;

	private static AdSourceWrapper _adSource;
	/// <summary>
	/// The getter calls Init when no source is set. Init runs only once, so if the source is later
	/// set to null, the getter goes on returning null.
	/// </summary>
	public static AdSourceWrapper AdSource
	{
		get
		{
			if(_adSource == null)
			{
				Init();
			}
			return _adSource;
		}
		set
		{
			_adSource = value;
		}
	}

	#region Events
	public static event Action AdFailedEvent;
	public static event Action<AdPlacements> AdCompletedEvent;
	public static event Action AdOpenedEvent;
	public static event Action AdShowEvent;
	public static event Action AdClosedEvent;
	#endregion // Events

	private static bool PendingAdShowing = false;
	private static AdPlacements PendingAdPlacement = AdPlacements.None;

	public static void Init()
	{
		if(_init)
			return;

		_init = true;

		AdSource = new IronSourceObjectScript();
	}

	public static bool IsAdReady(AdPlacements adPlacement)
	{
		return AdSource.IsAdTypeReady(adPlacement.AdType);
	}

	public static void ShowAdForPlacement(AdPlacements adPlacement)
	{
		// When no ad of this type is ready, listeners get the failure event with an empty
		// placement name and a load for the type is started, so a later call may succeed.
		if(AdSource.IsAdTypeReady(adPlacement.AdType))
		{
			PendingAdShowing = true;
			PendingAdPlacement = adPlacement;
			AdSource.ShowAd(adPlacement);

			Analytics.LogEvent(AnalyticsEvent.AdInitiate,  new Dictionary<string, object>{
					{"content", adPlacement.ToString()},
					{"type", adPlacement.AdType.ToString()}
				});
		}
		else
		{
			HandleAdEvent(AdEventType.Failure);
			AdSource.LoadAd(adPlacement.AdType);
		}
	}

	public static void AdCompleteSuccess(string placementName)
	{
		AdPlacements placement = AdPlacements.None;
		string extra = string.Empty;

		// An empty or unregistered name stays None.
		foreach(AdPlacements known in AdPlacements.ListAdPlacements())
		{
			if(known.ToString() == placementName)
				placement = known;
		}
		// None is compared by reference. Example: a completion with an unknown name while a
		// rewarded placement is pending is credited to that pending placement. With nothing
		// pending, the pending state is cleared and no event, record or log is produced.
		if(placement == AdPlacements.None)
		{
			if(PendingAdShowing && PendingAdPlacement != AdPlacements.None)
			{
				placement = PendingAdPlacement;
			}
			else
			{
				PendingAdShowing = false;
				PendingAdPlacement = AdPlacements.None;
				return;
			}
		}

		if(AdCompletedEvent != null)
		{
			AdCompletedEvent(placement);
		}

		// Every completed ad counts toward AdViews, and rewarded and interstitial ads also count
		// toward their own records.
		RecordsController.IncrementRecord(Record.AdViews);

		if(placement.AdType == AdPlacementType.RewardedVideo)
		{
			RecordsController.IncrementRecord(Record.RewardedVideoAdViews);
		}
		else if(placement.AdType == AdPlacementType.Interstitial)
		{
			RecordsController.IncrementRecord(Record.InterstitialAdViews);
		}

		var analyticsParams = new Dictionary<string, object>
		{
			{"content", placement.ToString()},
			{"type", placement.AdType.ToString()}
		};
		if(!string.IsNullOrEmpty(extra))
			analyticsParams.Add("extra", extra);

		Analytics.LogEvent(AnalyticsEvent.AdComplete, analyticsParams);

		PendingAdShowing = false;
		PendingAdPlacement = AdPlacements.None;
	}

	/// <summary>
	/// Completed is forwarded to AdCompleteSuccess. Failure also logs whether the device has no
	/// network at all or could not fetch an ad.
	/// </summary>
	public static void HandleAdEvent(AdEventType adEventType, string placementName = "")
	{
		switch(adEventType)
		{
			case AdEventType.Closed:
				if(AdClosedEvent != null)
				{
					AdClosedEvent();
				}
				break;

			case AdEventType.Completed:
				AdCompleteSuccess(placementName);
				break;

			case AdEventType.Failure:
				if(AdFailedEvent != null)
				{
					AdFailedEvent();
				}

				string error = Application.internetReachability == NetworkReachability.NotReachable ? "no_internet" : "unable_to_fetch";
				Analytics.LogEvent(AnalyticsEvent.AdFailure, new Dictionary<string, object>{
						{"content", placementName},
						{"error", error}
					});
				break;

			case AdEventType.Opened:
				if(AdOpenedEvent != null)
				{
					AdOpenedEvent();
				}
				break;

			case AdEventType.Show:
				if(AdShowEvent != null)
				{
					AdShowEvent();
				}
				break;
		}
	}
}
