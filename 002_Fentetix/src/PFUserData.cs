/*
 * Wraps PlayFab client calls for inventory, item consumption, container unlocks, stats,
 * leaderboards, display name and player segments, and reports results through the public static
 * Action fields. Most public methods first check the client login. When logged out, they ask
 * PFAuthController to re-authenticate with a callback that calls the same method again with its
 * retry flag set, so each call gets one retry and a second logged-out attempt just returns. Stats
 * pushes and segment checks keep timestamps in FentetixCoreEncryptPrefs.Instance that limit them
 * to once per 5 minutes and once per 12 hours. An inventory fetch leads to a subtraction of each
 * positive currency balance, whose result reaches OnVirtualCurrencyUpdate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public static class PFUserData
{
    /// <summary>
    /// Matched anywhere in a segment name, not only at its start.
    /// </summary>
    private const string AB_TEST_PREFIX = "ABTest";

    /// <summary>
    /// Receives the currency code and the absolute balance change after a subtraction succeeds;
    /// having a subscriber is also what enables those subtractions when the inventory arrives.
    /// </summary>
    public static Action<string, int> OnVirtualCurrencyUpdate;
    /// <summary>
    /// Receives the instance id of a consumed item or of an unlocked container.
    /// </summary>
    public static Action<string> OnItemRedeem;
    public static Action<List<ItemInstance>> OnInventoryGet;
    public static Action<UnlockContainerItemResult> OnContainerUnlock;
    public static Action OnUserStatUpdate;

    public static void CheckInventory(bool retryCall = false)
    {
        if(!PlayFabClientAPI.IsClientLoggedIn())
        {
            if(retryCall == false)
            {
                // The retry passes true, so if the player is still logged out when it runs, it
                // returns without another auth attempt.
                PFAuthController.AuthRetryWithCallback(() => CheckInventory(true));
            }
            return;
        }

        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(),
            OnUserInventoryGetSuccess,
            err => Analytics.LogPFError("GetInventory", err)
        );
    }

    public static void RedeemUserItem(ItemInstance item, bool consumeAll = false)
    {
        // Example: consumeAll with 3 remaining uses consumes 3; without consumeAll, or when
        // RemainingUses has no value, it consumes 1.
        int count = (consumeAll && item.RemainingUses.HasValue) ? item.RemainingUses.Value : 1;
        ConsumeItemRequest req = new ConsumeItemRequest
        {
            ItemInstanceId = item.ItemInstanceId,
            ConsumeCount = count
        };
        PlayFabClientAPI.ConsumeItem(req,
            OnUserItemRedeemSuccess,
            pfError => Analytics.LogPFError("Redeem-Item-Error", pfError)
        );
    }

    public static void UnlockContainer(ItemInstance item)
    {
        UnlockContainerInstanceRequest req = new UnlockContainerInstanceRequest();
        req.ContainerItemInstanceId = item.ItemInstanceId;
        PlayFabClientAPI.UnlockContainerInstance(req,
            OnContainerUnlockSuccess,
            pfError => Analytics.LogPFError("UnlockContainer-Error", pfError)
        );
    }

    #region Callbacks
    private static void OnUserInventoryGetSuccess(GetUserInventoryResult userInventory)
    {
        int amount = 0;
        foreach (string currency in userInventory.VirtualCurrency.Keys)
        {
            amount = 0;
            userInventory.VirtualCurrency.TryGetValue(currency, out amount);

            // Each positive balance is subtracted in full on the server, but only when something
            // listens on OnVirtualCurrencyUpdate; with no subscriber the balance stays on the
            // server. Example: a balance of 50 leads to a subtraction of 50 and, on success,
            // OnVirtualCurrencyUpdate(code, 50).
            if (amount > 0 && OnVirtualCurrencyUpdate != null)
            {
                SubtractUserVirtualCurrencyRequest req = new SubtractUserVirtualCurrencyRequest()
                {
                    VirtualCurrency = currency,
                    Amount = amount
                };
                PlayFabClientAPI.SubtractUserVirtualCurrency(req, OnUserCurrencyRedeemSuccess, e => Analytics.LogPFError("VirtualCurrency-Subtract", e));
            }
        }

        // An empty inventory notifies nobody.
        if (userInventory.Inventory.Count > 0 && OnInventoryGet != null)
        {
            OnInventoryGet(userInventory.Inventory);
        }
    }

    private static void OnUserItemRedeemSuccess(ConsumeItemResult result)
    {
        if (!string.IsNullOrEmpty(result.ItemInstanceId) && OnItemRedeem != null)
        {
            OnItemRedeem(result.ItemInstanceId);
        }
    }

    private static void OnContainerUnlockSuccess(UnlockContainerItemResult result)
    {
        // With no unlocked instance id, neither event fires; otherwise OnContainerUnlock runs
        // before OnItemRedeem.
        if (!string.IsNullOrEmpty(result.UnlockedItemInstanceId))
        {
            if (OnContainerUnlock != null)
            {
                OnContainerUnlock(result);
            }
            if (OnItemRedeem != null)
            {
                OnItemRedeem(result.UnlockedItemInstanceId);
            }
        }
    }

    private static void OnUserCurrencyRedeemSuccess(ModifyUserVirtualCurrencyResult currencyResult)
    {
        // Abs makes the reported amount positive whatever sign BalanceChange carries for a
        // subtraction.
        int amountAwarded = Mathf.Abs(currencyResult.BalanceChange);
        if (amountAwarded > 0 && OnVirtualCurrencyUpdate != null)
        {
            OnVirtualCurrencyUpdate(currencyResult.VirtualCurrency, amountAwarded);
        }
    }
    #endregion

    #region User Data
    public static void UpdateUserStats(object paramObj, bool retryCall = false, bool force = false)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            if(retryCall == false)
            {
                // force is carried into the retry so a forced push stays forced.
                PFAuthController.AuthRetryWithCallback(() => UpdateUserStats(paramObj, true, force));
            }
            return;
        }

        // Login is checked before this limit, so even a call that will be skipped may trigger
        // re-authentication. Example: with the last push at 10:00 and a call at 10:03, the span is
        // 3 minutes, under 5, so the call returns unless force is true.
        TimeSpan tSpan = FentetixTime.UnbiasedUtcNow().Subtract(FentetixTime.FromUnixTime(FentetixCoreEncryptPrefs.Instance.statsPushed));
        if(tSpan.TotalMinutes < 5 && !force)
        {
            return; // time since last update was too short
        }

        ExecuteCloudScriptRequest req = new ExecuteCloudScriptRequest()
        {
            FunctionName = "UpdateUserStatData",
            FunctionParameter = paramObj
        };
        PlayFabClientAPI.ExecuteCloudScript(req, result => 
        {
            // Written on any reply, including one whose CloudScript reported an error, so an
            // errored run also delays the next push by 5 minutes. A failed request goes to the
            // error callback and leaves the timestamp unchanged.
            FentetixCoreEncryptPrefs.Instance.statsPushed = FentetixTime.ToUnixTime(FentetixTime.UnbiasedUtcNow());
            if(result.Error != null)
            {
                Analytics.LogEvent(AnalyticsEvent.Error, "UpdateStatsResult: " + result.Error.Error + result.Error.ToString());
            }
            else
            {
                if (OnUserStatUpdate != null)
                {
                    OnUserStatUpdate();
                }
            }
        }, 
        e => Analytics.LogPFError("UpdateStats", e));
    }

    /// <summary>
    /// numEntries becomes MaxResultsCount, and both callbacks are optional. Errors are logged
    /// before being passed to errorHandler.
    /// </summary>
    public static void GetLeaderboardAroundPlayer(string leaderboardName, int numEntries = 10, bool isRetry = false, Action<GetLeaderboardAroundPlayerResult> callback = null, Action<PlayFabError> errorHandler = null)
    {
        if(!PlayFabClientAPI.IsClientLoggedIn())
        {
            if(isRetry == false)
            {
                PFAuthController.AuthRetryWithCallback(() => GetLeaderboardAroundPlayer(leaderboardName, numEntries, true, callback, errorHandler));
            }
            return;
        }

        PlayFabClientAPI.GetLeaderboardAroundPlayer(
            new GetLeaderboardAroundPlayerRequest()
            {
                 StatisticName = leaderboardName,
                 MaxResultsCount = numEntries,
            },
            r => 
            {
                if(callback != null)
                {
                    callback(r);
                }
            },
            e =>
            {
                Analytics.LogPFError("GetLeaderboardAroundPlayer", e);
                if(errorHandler != null)
                {
                    errorHandler(e);
                }
            }
        );
    }

    /// <summary>
    /// Same flow as GetLeaderboardAroundPlayer, calling GetLeaderboard with no start position set.
    /// </summary>
    public static void GetLeaderboardGlobal(string leaderboardName, int numEntries = 10, bool isRetry = false, Action<GetLeaderboardResult> callback = null, Action<PlayFabError> errorHandler = null)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            if (isRetry == false)
            {
                PFAuthController.AuthRetryWithCallback(() => GetLeaderboardGlobal(leaderboardName, numEntries, true, callback, errorHandler));
            }
            return;
        }

        PlayFabClientAPI.GetLeaderboard(
            new GetLeaderboardRequest()
            {
                StatisticName = leaderboardName,
                MaxResultsCount = numEntries
            },
            r =>
            {
                if (callback != null)
                {
                    callback(r);
                }
            },
            e =>
            {
                Analytics.LogPFError("GetLeaderboardGlobal", e);
                if (errorHandler != null)
                {
                    errorHandler(e);
                }
            }
        );
    }

    /// <summary>
    /// The name is sent as given. A rejection is logged and then passed to errorCallback if one was
    /// supplied.
    /// </summary>
    public static void SetDisplayName(string p_displayName, bool isRetry = false, Action<UpdateUserTitleDisplayNameResult> callback = null, Action<PlayFabError> errorCallback = null)
    {
        if(!PlayFabClientAPI.IsClientLoggedIn())
        {
            if(isRetry == false)
            {
                PFAuthController.AuthRetryWithCallback(() => SetDisplayName(p_displayName, true, callback, errorCallback));
            }
            return;
        }

        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest()
        {
            DisplayName = p_displayName
        }, r =>
        {
            if (callback != null)
            {
                callback(r);
            }
        }, e =>
        {
            Analytics.LogPFError("UpdateTitleDisplayName", e);
            if (errorCallback != null)
            {
                errorCallback(e);
            }
        });
    }

    public static void CheckPFSegements(bool retryCall = false)
    {
        // The time limit runs before the login check, so within 12 hours of the last success no
        // re-authentication is attempted. Example: a check made 13 hours ago lets this call
        // proceed, while one made 11 hours ago makes it return.
        TimeSpan tSpan = FentetixTime.UnbiasedUtcNow().Subtract(
            FentetixTime.FromUnixTime(FentetixCoreEncryptPrefs.Instance.segmentsChecked));
        if (tSpan.TotalHours < 12)
        { // if we haven't checked segments in 12 hours...
            return;
        }

        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            if (retryCall == false)
            {
                PFAuthController.AuthRetryWithCallback(() => CheckPFSegements(true));
            }
            return;
        }
        // The timestamp is written only in the success handler, so after a failed request the next
        // call may try again.
        PlayFabClientAPI.GetPlayerSegments(new GetPlayerSegmentsRequest(),
        OnCheckPFSegmentsSuccess,
        err => Analytics.LogPFError("GetSegments", err)
        );
    }

    /// <summary>
    /// Stamps the check time before reading the result, so a reply with null Segments still counts
    /// as a check for the 12-hour limit.
    /// </summary>
    private static void OnCheckPFSegmentsSuccess(GetPlayerSegmentsResult result)
    {
        // logging check time stamp
        FentetixCoreEncryptPrefs.Instance.segmentsChecked = FentetixTime.ToUnixTime(FentetixTime.UnbiasedUtcNow());

        // Ab Test Segments:
        if (result.Segments != null)
        {
            List<string> segmentNames = new List<string>();
            string abTestSegment = string.Empty;
            foreach (GetSegmentResult segment in result.Segments)
            {
                // If several names contain the prefix, the last one wins.
                if (segment.Name.Contains(AB_TEST_PREFIX))
                {
                    abTestSegment = segment.Name;
                }
                else
                {
                    segmentNames.Add(segment.Name);
                }
            }
            // All segment ids, the AB one included, go to SegmentController before the AB check,
            // so they are set even when no AB segment is found.
            SegmentController.InitSegments(result.Segments.ConvertAll(segment => segment.Id));

            // Ab Segment is always required.  Log an error if it is not found.
            if (string.IsNullOrEmpty(abTestSegment))
            {
                Analytics.LogEvent(AnalyticsEvent.Error, "PF-NoAB-Segment-Found");
                // Returning here also skips the TEST_ logging below.
                return;
            }
            else
            {
                Analytics.UpdateUserProperty("ab_segment", abTestSegment);
            }

            if (segmentNames.Count > 0)
            {
                // Did player ever start a test segment?
                foreach (string segName in segmentNames)
                {
                    // Ordinal comparison is case-sensitive: only names starting exactly with
                    // "TEST_" are logged, with one event per segment.
                    if (segName.StartsWith("TEST_", StringComparison.Ordinal))
                    { // this player has entered a test in the past.
                        Analytics.LogEvent(AnalyticsEvent.PFSegment, new Dictionary<string, object>() { { "pf_segment", segName } });
                    }
                }
            }
        }
    }
    #endregion
}
