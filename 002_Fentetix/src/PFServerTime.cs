using System;
using PlayFab;
using PlayFab.ClientModels;
using Fentetix;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json.Linq;
using Random = UnityEngine.Random;

/// <summary>
/// Stores the offset between the local unbiased clock and the server's unix time, so the server
/// time can be estimated without further calls.
/// </summary>
public static class PFServerTime
{
	public static event Action OnPFServerTimeUpdated; // Fired each time the delta is updated

	/// <summary>
	/// Returns the abstract time in Unix, returns 0 if the time is not yet initalized
	/// </summary>
	public static long PFUnixTime
	{
		get
		{
			if (TimeInitalized)
			{
				return pfUnixTime;
			}

			return 0;
			  }
		}

		/// <summary>
		/// Returns the estimated current time according to the server, given the offset since last check
		/// </summary>
		public static DateTime CurrentEstimatedServerDateTime
		{
			get
			{
				if (TimeInitalized && pfUnixTime > 0)
				{
					// For example, local 1000 against server 990 at setup gives a delta of 10. A
					// later local reading of 1500 then estimates 1490.
					long estimatedCurrentTime = FentetixTime.ToUnixTime(FentetixTime.UnbiasedUtcNow()) - localUnixDelta;
					return FentetixTime.FromUnixTime(estimatedCurrentTime);
				}

				return DateTime.MinValue;
			}
		}

	/// <summary>
	/// Prefer the estimated time for most queries
	/// </summary>
	public static DateTime LastServerDateTime
	{
		get
		{
			if (TimeInitalized && pfUnixTime > 0)
			{
				return FentetixTime.FromUnixTime(pfUnixTime);
			}

			return DateTime.MinValue;
		}
	}

	public static bool TimeInitalized = false;
	/// <summary>
	/// -1 means not yet received. The getters also require a value above 0.
	/// </summary>
	private static ObscuredLong pfUnixTime = -1;
	private static ObscuredLong localUnixDelta = 0;

	public static void SetupServerTime(long unixTime)
	{
		pfUnixTime = unixTime;
		localUnixDelta = FentetixTime.ToUnixTime(FentetixTime.UnbiasedUtcNow()) - unixTime;

		TimeInitalized = true;

		// Seed the random in case any call was made before the state was loaded via server
		var time = LastServerDateTime;

		if (time != DateTime.MinValue)
		{
			// Every device given the same server time gets the same Random sequence.
			Random.InitState((int)unixTime);
		}

		// Propogate the callback
		if (OnPFServerTimeUpdated != null)
		{
			OnPFServerTimeUpdated();
		}
	}

	public static void CheckPFUnixTime(bool retryCall = false, Action callback = null)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (retryCall)
			{
				return;
			}

			PFAuthController.AuthRetryWithCallback(() =>
			{
				CheckPFUnixTime(true, callback);
			});

			return;
		}

		var cloudReq = new ExecuteCloudScriptRequest
		{
			// Function name (must exist in the uploaded cloud script)
			FunctionName = "UnixCheck"
		};
		PlayFabClientAPI.ExecuteCloudScript(cloudReq,
			result =>
			{
				OnCheckPFUnixTimeResult(result, callback);
			},
			e =>
			{
				Analytics.LogPFError("CheckPFUnixTime", e);
			}
		);
	}

	private static void OnCheckPFUnixTimeResult(ExecuteCloudScriptResult result, Action callback)
	{
		if (result.Error != null)
		{
			Analytics.LogEvent(AnalyticsEvent.Error, "PFUnixCheck-Error:" + result.Error.Message);
			return;
		}
		if (result.FunctionResult == null)
		{
			return;
		}

		// Expects {"unixtime": n}. A missing or non-positive value leaves the time unset and skips
		// the callback.
		JObject jsonResult = JObject.Parse(result.FunctionResult.ToString());
		JToken dataToken;

		if (jsonResult.TryGetValue("unixtime", out dataToken))
		{
			long pfUnixTime = dataToken.ToObject<long>();

			if (pfUnixTime > 0)
			{
				SetupServerTime(pfUnixTime);

				// Possibly re-run a function now that we are up to date on the sever
				if (callback != null)
				{
					callback();
				}
			}
		}
	}

	public static double SecondsUntilWeeklyLeaderboardReset()
	{
		if (!TimeInitalized)
		{
			// -1 marks that the server time is unknown.
			return -1; // Could not calculate, fallback to elsewhere
		}

		// Find next Monday
		DateTime now = CurrentEstimatedServerDateTime;
		// Starts from tomorrow, so on a Monday the next reset is a week away. On Sunday 23:00 it
		// is one hour away.
		DateTime nextResetDate = now.AddDays(1);
		while (nextResetDate.DayOfWeek != DayOfWeek.Monday)
		{
			nextResetDate = nextResetDate.AddDays(1);
		}

		// Set to early morning Monday - 12AM UTC
		var nextResetDateToMorning = new DateTime(nextResetDate.Year, nextResetDate.Month, nextResetDate.Day, 0, 0, 0, DateTimeKind.Utc);
		TimeSpan nextReset = nextResetDateToMorning.Subtract(now);

		return nextReset.TotalSeconds;
	}
}
