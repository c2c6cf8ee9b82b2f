using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using Fentetix;
using Newtonsoft.Json.Linq;
using Fentetix.Data;
using Newtonsoft.Json;
using PlayFab.Json;

/// <summary>
/// Throttled save of the whole serialized local state to a single PlayFab user-data key. The last
/// successful write replaces the cloud copy.
/// </summary>
public static class PFCloudSave
{
	private const double MAX_SAVE_INTERVAL_SEC = 180d;
	private const string SAVEKEY = "saveData";
	private const string SAVEKEY_BACKUP = "saveData_backup";

	#region Public Methods
	 
	/// <summary>
	/// Saves at most once per MAX_SAVE_INTERVAL_SEC. A call inside the window schedules one delayed
	/// retry instead of being dropped.
	/// </summary>
	public static void AttemptSave(bool isClosing = false)
	{
		if (DateTime.UtcNow > saveThreshold)
		{
			saveThreshold = DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);
			SaveToPlayFab(false, isClosing);
		}
		// Attempt to save a couple of seconds after the next threshold to ensure that 
		//  we actually save once the threshold has passed
		else if (!scheduledSave)
		{
			scheduledSave = true;

			// Waits until the threshold plus 2 s, capped at the interval. For example, a threshold
			// 50.7 s away truncates to 50, so the retry fires after 52 s. Math.Abs keeps the delay
			// non-negative.
			int delay = Math.Min((int)MAX_SAVE_INTERVAL_SEC, Math.Abs((int)(saveThreshold - DateTime.UtcNow).TotalSeconds));
			CoroutineUtil.StartCoroutineWithDelay(() =>
			{
				// The flag is cleared only after this call, so the nested AttemptSave cannot
				// schedule a second retry.
				AttemptSave();
				scheduledSave = false;
			}, delay + 2);
		}
	}

	/// <summary>
	/// Saves now but still restarts the window, so the next AttemptSave waits a full interval.
	/// </summary>
	public static void AttemptSaveWithoutDelay(bool isClosing = false)
	{
		saveThreshold = DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);
		SaveToPlayFab(false, isClosing);
	}

	public static bool PFLoadSkipped = false;

	#endregion

	#region Private Methods

	private static bool PFSaveInProgress = false;
	private static int SkippedSavesWhileInProgress = 0;

	private static bool scheduledSave = false;

	private static DateTime saveThreshold = DateTime.UtcNow;
	private static DateTime lastSaved = default(DateTime);

	/// <summary>
	/// Internal method that saves to PlayFab cloud
	/// </summary>
	private static void SaveToPlayFab(bool retryCall = false, bool onClose = false)
	{		
		if (!ScriptableSingleton<FentetixCoreData>.Instance.EnableCloudSave)
		{
			return;
		}

		// Login is retried once. The retry passes retryCall, so a second failure stops, and a save
		// on close never starts a login.
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (retryCall || onClose)
			{
				return;
			}

			PFAuthController.AuthRetryWithCallback(() =>
			{
				SaveToPlayFab(true);
			});

			return;
		}
		
		// Prevent spamming saves if threads are stalled
		if (PFSaveInProgress)
		{
			// A save already in flight absorbs two more calls. The third goes through and resets
			// the counter, so a request that never returns cannot block saving forever.
			if (SkippedSavesWhileInProgress >= 2)
			{
				SkippedSavesWhileInProgress = 0;
			}
			else
			{
				SkippedSavesWhileInProgress++;
				return;
			}
		}
		else
		{
			PFSaveInProgress = true;
			SkippedSavesWhileInProgress = 0; 
		}

		// Serialize the save data in a central location, to support straightforward state syncing
		string saveData = FentetixCoreEncryptPrefs.Instance.PrepareSaveData();

		// Catch error where save hasn't loaded
		// We don't want to save when we haven't loaded at all (get all progress back to 0, then backup into cloud)
		if (string.IsNullOrEmpty(saveData))
		{
			return;
		}

		// Only the primary key is read, to compare the cloud copy before overwriting it.
		var pfReq = new GetUserDataRequest
		{
			Keys = new List<string>() { SAVEKEY }
		};

		PlayFabClientAPI.GetUserData(
			pfReq,
			(GetUserDataResult result) =>
			{
				// If onClose, we don't check if cloud is further ahead
				//  In the case that they are connected to the internet, but still signing out
				if (!onClose && result.Data != null && result.Data.ContainsKey(SAVEKEY))
				{
					// Get Cloud Data
					FentetixCoreEncryptPrefs cloudSaveData = FentetixCoreEncryptPrefs.CreateBaseClassFromJson(result.Data[SAVEKEY].Value);

					// If not null AND we determine that the cloud is further in progression
					// then block this save request
					if (cloudSaveData != null && IsSaveFurtherInProgression(cloudSaveData))
					{
						// A blocked save leaves PFSaveInProgress set, so the next two calls are
						// skipped before one goes through.
						return;
					}
				}

				// Done checking, allow future saves
				PFSaveInProgress = false;

				// Re-prepare the data (it could have been slightly updated)
				var saveData2 = FentetixCoreEncryptPrefs.Instance.PrepareSaveData();

				// Only SAVEKEY is written. The backup key is untouched.
				var data = new Dictionary<string, string>
				{
					{ SAVEKEY, saveData2 }
				};

				var updateReq = new UpdateUserDataRequest
				{
					Data = data,
					Permission = UserDataPermission.Private
				};

				PlayFabClientAPI.UpdateUserData(updateReq,
					updateUserDataResult =>
					{
						lastSaved = DateTime.UtcNow;
					},
					err =>
					{
						Analytics.LogPFError("pf_save", err);
					});

			},
			error =>
			{
				// A failed read writes nothing and leaves PFSaveInProgress set.
				return;
			});
	}
	
	/// <summary>
	/// Returns TRUE if the Data object of a SaveData object (the passed in encPrefs) is FURTHER in progression
	/// i.e. has more playtime, daily rewards collected or recognized IAP purchases
	/// </summary>
	/// <param name="encPrefs"></param>
	/// <returns></returns>
	public static bool IsSaveFurtherInProgression(FentetixCoreEncryptPrefs encPrefs)
	{
		FentetixCoreEncryptPrefs instance = FentetixCoreEncryptPrefs.Instance;

		// check recognized IAP purchase
		int localIapCount = RecordsController.GetRecordInt(Record.IAPsPurchasedValid);
		// Stays 0 when the cloud copy has no IAP record, and then the IAP check is skipped.
		double cloudIapCount = 0;
		
		// Cloud is not far ahead/up to date if the player hasn't made a purchase
		//   OR if the player has purchased having never hit the completion criteria, and then gets a new phone
		// PLUS, it should be low risk from a user perspective to lose one of these pieces of data
		// Most important check is the IAP count, since that should be an offsetting credit card refund risk
		if (encPrefs.recordList.TryGetValue(Record.IAPsPurchasedValid.ToString(), out cloudIapCount))
		{
			// The stored double is truncated. For example, a cloud value of 2.0 against a local
			// count of 1 counts as ahead.
			if ((int)cloudIapCount > localIapCount)
			{
				return true;
			}
		}

		// check daily rewards collected
		if (encPrefs.NumDailyRewardCollected > instance.NumDailyRewardCollected)
		{
			return true;
		}

		// check play time
		if (encPrefs.totalPlayTimeTicks > instance.currentPlayTimeTicks)
		{
			return true;
		}
		// Equal or lower values on all three counts let the local save overwrite the cloud.
		return false;
	}

    /// <summary>
    /// Bypasses the save interval and forces the save to PlayFab cloud
    /// </summary>
    public static void ForceSave(bool retryCall = false)
	{
		// Skips the interval, the in-progress guard and the cloud-ahead comparison, and overwrites
		// SAVEKEY unconditionally.
		if (!ScriptableSingleton<FentetixCoreData>.Instance.EnableCloudSave)
		{
			return;
		}

		// Restarts the window so a following AttemptSave does not save again at once.
		saveThreshold = DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);

		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (retryCall)
			{
				return;
			}

			PFAuthController.AuthRetryWithCallback(() =>
			{
				ForceSave(true);
			});

			return;
		}

		var saveData = FentetixCoreEncryptPrefs.Instance.PrepareSaveData();

		var data = new Dictionary<string, string>
		{
			{ SAVEKEY, saveData }
		};

		var req = new UpdateUserDataRequest
		{
			Data = data,
			Permission = UserDataPermission.Private
		};

		PlayFabClientAPI.UpdateUserData(req,
			result =>
			{

				lastSaved = DateTime.UtcNow;
			},
			err =>
			{
				Analytics.LogPFError("ForceSave", err);
			});
	}

	/// <summary>
	/// Replaces local state with the cloud copy without comparing progression.
	/// </summary>
	public static void DangerousForceLoad(bool retryCall = false)
	{
		if (!ScriptableSingleton<FentetixCoreData>.Instance.EnableCloudSave)
		{
			return;
		}

		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (retryCall)
			{
				return;
			}

			PFAuthController.AuthRetryWithCallback(() =>
			{
				DangerousForceLoad(true);
			});

			return;
		}

		var req = new GetUserDataRequest
		{
			Keys = new List<string>() { SAVEKEY }
		};

		PlayFabClientAPI.GetUserData(req, loadResult =>
		{
			// With no cloud save present, local data is kept as is.
			if (!loadResult.Data.ContainsKey(SAVEKEY))
			{
				return;
			}
			// write local now
			try
			{
				string json = loadResult.Data[SAVEKEY].Value;

				SaveSystem.LoadFromCloudString(json, false, true);
			}
			catch(Exception e)
			{
				Analytics.LogEvent(AnalyticsEvent.Error, "PFForceLoadDeseralize-" + e.Message);
				return;
			}
		},
		err =>
		{
			Analytics.LogPFError("PFForceLoad", err);
		});
	}

	public static bool shownDeviceSyncConflict = false;

	#endregion

	#region Reset Save

	/// <summary>
	/// Resets save by clearing data, while backing it up under a backup key
	/// </summary>
	public static void ResetPFCloudSave()
	{
		// Restarts the window so a throttled save cannot rewrite SAVEKEY during the reset.
		saveThreshold = DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);

		var saveData = FentetixCoreEncryptPrefs.Instance.PrepareSaveData();

		var data = new Dictionary<string, string>
		{
			{ SAVEKEY_BACKUP, saveData }
		};

		var updateReq = new UpdateUserDataRequest
		{
			Data = data,
			Permission = UserDataPermission.Private
		};

		// The order matters. The backup is written first, SAVEKEY is removed only after that
		// succeeds, and local data is wiped only after the removal. A failure at either step
		// leaves local data unchanged.
		PlayFabClientAPI.UpdateUserData(updateReq,
			updateUserDataResult =>
			{
				lastSaved = DateTime.UtcNow;

				// The backup is in place, now remove the original entry
				var removeOldUserDataRequest = new UpdateUserDataRequest
				{
					KeysToRemove = new List<string> { SAVEKEY },
					Permission = UserDataPermission.Private
				};


				PlayFabClientAPI.UpdateUserData(removeOldUserDataRequest,
					removeOldUserDataResult =>
					{
						SaveSystem.DestructiveGameReset();
					},
					errRemove =>
					{
						Analytics.LogPFError("ResetPFSave-remove", errRemove);
					});
			},
			err =>
			{
				Analytics.LogPFError("ResetPFSave-backup", err);
			});

	}

	#endregion
}
