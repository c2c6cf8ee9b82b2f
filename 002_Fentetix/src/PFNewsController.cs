/*
 * Caches PlayFab title news for five minutes. FetchNewsFromServer requests news only when the
 * cache is older than that, and HasNews and GetNews report nothing once it is stale.
 * OnNewsReceived fires after each fetch and whenever lastReadTime is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public static class PFNewsController
{
	#region Public Methods

	public static event Action OnNewsReceived;

	public static void FetchNewsFromServer()
	{
		// lastUpdateTime starts at DateTime.MinValue, so the first call always fetches.
		if ((DateTime.Now - lastUpdateTime).TotalMinutes > 5)
		{
			var request = new GetTitleNewsRequest();
			PlayFabClientAPI.GetTitleNews(request, result =>
				{
					
					newsItems = result.News;
					lastUpdateTime = DateTime.Now;
					if (OnNewsReceived != null)
					{
						OnNewsReceived();
					}
				},
				pError =>
				{
					Analytics.LogPFError("PF-CheckSave:", pError);
					
				});
		}
	}

	public static bool HasNews()
	{
		// Uses the same five-minute window as fetching, so cached news reads as absent until the
		// next fetch succeeds.
		if ((DateTime.Now - lastUpdateTime).TotalMinutes > 5)
		{
			return false;
		}
		else
		{
			return newsItems != null;
		}
	}

	public static List<TitleNewsItem> GetNews()
	{
		if (HasNews())
		{
			return newsItems;
		}
		else
		{
			return null;
		}
	}

	private static List<TitleNewsItem> newsItems;
	private static DateTime lastUpdateTime;

	public static DateTime lastReadTime
	{
		get
		{
			return s_lastReadTime;
		}
		set
		{
			s_lastReadTime = value;

			// dispatch badge count change
			if (OnNewsReceived != null)
			{
				OnNewsReceived();
			}
		}
	}

	private static DateTime s_lastReadTime = new DateTime();

	#endregion
}
