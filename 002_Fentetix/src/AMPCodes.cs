/*
 * Handles redemption codes. A few fixed strings are recognised locally, and server replies to a
 * redemption request are checked and turned into actions. WaitForRequest waits for a WWW request,
 * reads the authentication header and passes it with the body to HandleAmpResponse.
 * HandleAmpResponse recomputes a hash over the parsed reply and reports the match to the shared
 * activeCallback. It then strips '-' suffixes from the returned item name and runs the action
 * mapped to that name. ErrorCodes maps server error names to localisation keys, and UNKNOWN_ERROR
 * covers anything else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using MiniJSON;
using Fentetix;

public static class AMPCodes
{
	private const string OPEN_GOOGLE_PLAY_CLOUDSAVE = "gpguishow";
	private const string DEVICE_SYNC_DELINK = "syncdelink";
	private const string SAVE_RESET = "nukemysave";
	private const string FORCE_ACHIEVEMENT_SYNC = "forceach";

	private static Action<bool> activeCallback = null;

	private static readonly string UNKNOWN_ERROR = "UI_POPUP/AMP_CODE_UKNOWN_ERROR";
	private static Dictionary<string, string> ErrorCodes = new Dictionary<string, string>(){
		{"CODE_REDEEMED", "UI_POPUP/AMP_CODE_REDEEM_USED"},
		{"CODE_QUANTITY_NONE", "UI_POPUP/AMP_CODE_REDEEM_NONE"},
		{"CODE_NOT_ACTIVE", "UI_POPUP/AMP_CODE_REDEEM_INACTIVE"},
		{"CODE_EXPIRED", "UI_POPUP/AMP_CODE_REDEEM_EXPIRED"},
		{"CODE_NOT_FOUND", "UI_POPUP/AMP_CODE_REDEEM_NOTFOUND"},
		{"CODE_INVALID", "UI_POPUP/AMP_CODE_REDEEM_INVALID"}
	};

	/// <summary>
	/// Returns true when the input equals one of the four special strings, so the caller can treat
	/// it as handled. Only the delink code does any work here, calling DeviceSync before it
	/// returns; any other input, null included, gives false.
	/// </summary>
	public static bool SpecialCodeCheck(string userInputCode)
	{
		switch(userInputCode)
		{
			case OPEN_GOOGLE_PLAY_CLOUDSAVE:
				return true;
			case DEVICE_SYNC_DELINK:
				DeviceSync.DeLinkToNewCustomID(false);
				return true;
			case SAVE_RESET:
				return true;
			case FORCE_ACHIEVEMENT_SYNC:
				return true;
		}

		return false;
	}

	public static bool CheckForAMPPrompt()
	{
		return true;
	}

	public static void RedeemCode(string userInputCode, Action<bool> callback = null, Action failCallback = null)
	{
	}

	/// <summary>
	/// Yields until the request finishes. On success the body and the authentication header, which
	/// is null if absent, go to HandleAmpResponse. On error activeCallback gets false, and the
	/// routine ends after a short wait.
	/// </summary>
	private static System.Collections.IEnumerator WaitForRequest( WWW webRequest, string timeStamp, string inputCode, Action failCallback = null)
    {
        yield return webRequest;
        if(string.IsNullOrEmpty(webRequest.error))
        {
            string responseHash;
            webRequest.responseHeaders.TryGetValue(AmpApi.HEADER_AUTH, out responseHash);
            HandleAmpResponse(webRequest.text, responseHash, inputCode, timeStamp, AmpApi.PROJECT_NAME);
        }
        else
        {

			if(activeCallback != null)
			{
				activeCallback(false);
			}
            yield return new WaitForSeconds(0.1f);

			yield break;
        }
    }

	public static void HandleAmpResponse(string webRequest, string responseHash, string inputCode, string timeStamp, string project)
    {
        string qualifier = null;
        int quantifier = 1;
        // The map is rebuilt on each call so that the reset action can capture this call's
        // inputCode.
        var codeMap = new Dictionary<string, Action>()
        {
            { "reset_google_play_achievements", () => {ResetGachieve(inputCode); }},
            { "force_cloud_load", () => {PFCloudSave.DangerousForceLoad(false);} }
        };

        var dict = Json.Deserialize(webRequest) as Dictionary<string, object>;
        object itemObj;
        dict.TryGetValue(AmpApi.AMP_ITEM, out itemObj);
        string itemText = itemObj as string;

		string ownHash = Encryption.GenHashForAMPResponse(dict, timeStamp, FentetixCoreEncryptPrefs.Instance.userID, AmpApi.PROJECT_NAME);
		bool match = ownHash == responseHash;

		// The match is reported before the item is checked, so activeCallback can hear true even
		// when the reply holds no item string.
		if(activeCallback != null)
		{
			activeCallback(match);
		}

        if (!match || itemText == null)
        {
            return;
        }

        ProcessItemProperties(ref itemText, ref qualifier, ref quantifier);

        // Only the bare name left by ProcessItemProperties is looked up, so "force_cloud_load-x"
        // still runs the cloud load; names with no entry do nothing.
        if (codeMap.ContainsKey(itemText))
        {
            codeMap[itemText]();
        }
    }

	/// <summary>
	/// Splits an item name on '-' and keeps the first part as the name. Example:
	/// "force_cloud_load-gold-3" gives name "force_cloud_load", qualifier "gold" and quantifier 3,
	/// while "x-gold" sets only the qualifier. With no dash, or three or more, the name is left as
	/// it is. The quantifier is raised only when the third part parses above 1, so otherwise it
	/// keeps the caller's value; a non-numeric third part makes Int32.Parse throw.
	/// </summary>
	private static void ProcessItemProperties(ref string itemName, ref string qualifier, ref int quantifier)
	{
		string[] subComponents = itemName.Split('-');
		int numComponents = subComponents.Length - 1;
		if (numComponents > 0)
		{
			switch(numComponents)
			{
				case 2:
				qualifier = subComponents[1];
				if ( Int32.Parse(subComponents[2]) > 1 )
				{
					quantifier = Int32.Parse(subComponents[2]);
				}
				break;
				case 1:
				qualifier = subComponents[1];
				break;

				default:
				return;
			}
			itemName = subComponents[0];
		}
	}

	private static void ResetGachieve(string inputCode)
	{
	}

	/// <summary>
	/// Maps a server error name to its localisation key and falls back to UNKNOWN_ERROR for
	/// unlisted names.
	/// </summary>
	private static string ErrorMessage(string errorCode)
	{
		if (ErrorCodes.ContainsKey(errorCode))
		{
			return ErrorCodes[errorCode];
		}
		else
		{
			return UNKNOWN_ERROR;
		}
	}
}
