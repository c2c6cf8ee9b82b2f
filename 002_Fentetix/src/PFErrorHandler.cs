/*
 * Classifies PlayFab errors as expired, missing or invalid sessions, and on such an error
 * re-authenticates once through PFAuthController.AuthRetryWithCallback, handing it the caller's
 * callback.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;


public static class PFErrorHandler
{
	public static void OnPlayFabError_withAuthRetry(PlayFabError pError, Action callback, bool isRetry)
	{
		// Any other error, or any error once isRetry is true, is ignored here.
		if (IsKnownAuthError(pError) && !isRetry)
		{
			PFAuthController.AuthRetryWithCallback(callback);
		}
	}

	public static void LogFullErrorToConsole(PlayFabError err)
	{
	}

	public static bool IsKnownAuthError(PlayFabError pError)
	{
		return (pError.Error == PlayFabErrorCode.ExpiredAuthToken
				|| pError.Error == PlayFabErrorCode.NotAuthenticated
				|| pError.Error == PlayFabErrorCode.InvalidSessionTicket);
	}
	public static void LogCloudScriptResult(ExecuteCloudScriptResult result)
	{
		if (result != null && result.Logs.Count > 0)
		{
			foreach (var log in result.Logs)
			{
			}
		}
	}
}
