/*
 * Defines the daily reward schedule and its timing: a fixed run of rewards for the first days,
 * then a cycle that repeats, with checks against estimated server time and the stored unix time of
 * the last claimed reward.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

[CreateAssetMenu(menuName = "ScriptableObject/DailyRewardDataSO")]
public class DailyRewardDataSO : Fentetix.ScriptableSingleton<DailyRewardDataSO>
{
    [SerializeField]
    private RewardData[] dailyRewards;
    [SerializeField]
    private RewardData[] repeatingRewards;

    public bool IsDailyRewardAvailable
    {
        get
        {
            if (!PFServerTime.TimeInitalized)
            {
                return false;
            }
            DateTime lastReward = FentetixTime.FromUnixTime(FentetixCoreEncryptPrefs.Instance.lastDailyReward);
            DateTime currentTime = PFServerTime.CurrentEstimatedServerDateTime;
            // Exactly 24 elapsed hours already counts as available.
            if ((currentTime - lastReward).TotalHours >= 24)
            {
                return true;
            }

            return false;
        }
    }

    public RewardData GetRewardDataForDay(int p_day)
    {
        if (p_day < dailyRewards.Length)
        {
            return dailyRewards[p_day];
        }
        else
        {
            // p_day is zero-based, since day 0 returns dailyRewards[0]. Example with 7 daily and 3
            // repeating rewards: day 7 gives index 0, and day 11 gives (11-7)%3 = 1.
            int daysToHandle = p_day - dailyRewards.Length;
            int index = daysToHandle % repeatingRewards.Length;
            return repeatingRewards[index];
        }
    }

    public double GetSecondsToDaily()
    {
        if (!PFServerTime.TimeInitalized)
        {
            return -1;
        }

        // A stored value of 0 means no reward was ever claimed, which is reported as no wait.
        if (FentetixCoreEncryptPrefs.Instance.lastDailyReward == 0)
        {
            return 0;
        }
        DateTime lastReward = FentetixTime.FromUnixTime(FentetixCoreEncryptPrefs.Instance.lastDailyReward);
        lastReward = lastReward.AddHours(24);
        DateTime currentTime = PFServerTime.CurrentEstimatedServerDateTime;
        // Becomes negative once the 24-hour wait has passed.
        return (lastReward - currentTime).TotalSeconds;
    }
}

[System.Serializable]
public class RewardData
{
    public int rewardAmount;
    public string rewardType;
    public bool useDropData;
    public ChestRollData dropData;
}
