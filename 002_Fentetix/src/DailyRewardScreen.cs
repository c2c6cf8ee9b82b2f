/*
 * Shows a page of daily reward items with either a claim button or a countdown. UpdateView finds
 * the page by rounding the collected count down to a multiple of the item count. With 7 items and
 * 9 collected, the page covers days 7 to 13, days 7 and 8 get checkmarks, and day 9 is highlighted
 * if a reward is available. Update switches to the timer once the reward stops being available and
 * redraws the countdown each second until the next reward time passes. ClaimReward clicks the
 * highlighted item and then redraws the view.
 */
using UnityEngine;
using TMPro;

public class DailyRewardScreen : UIScreenManager.UIScreen
{
    public GameObject itemHolder;
    public GameObject timerRoot;
    public GameObject noNetworkRoot;
    public GameObject claimRoot;
    public TextMeshProUGUI timerText;

    private bool m_canClaimReward;
    /// <summary>
    /// m_updateDelta starts equal to the one-second frequency, so the timer text is filled on the
    /// first frame it is shown.
    /// </summary>
    private float m_updateFrequency = 1;
    private float m_updateDelta = 1;

    public override void Show()
    {
        base.Show();
        UpdateView();
    }

    private void Update()
    {
        // Detects availability turning off while the screen is open and switches to the countdown
        // without a full redraw.
        if(m_canClaimReward == true && Fentetix.ScriptableSingleton<DailyRewardDataSO>.Instance.IsDailyRewardAvailable == false)
        {
            m_canClaimReward = false;
            timerRoot.SetActive(true);
        }

        if (timerRoot.activeSelf)
        {
            m_updateDelta += Time.deltaTime;
            if (m_updateDelta >= m_updateFrequency)
            {
                m_updateDelta = 0;
                System.DateTime lastRewardTime = FentetixTime.FromUnixTime(SaveData.Instance.lastDailyReward);
                // The next reward is due 24 hours after the last claim, measured against the
                // estimated server time rather than the device clock.
                System.DateTime nextRewardTime = lastRewardTime.AddHours(24);
                System.DateTime curServerTime = PFServerTime.CurrentEstimatedServerDateTime;
                System.TimeSpan timeDiff = nextRewardTime - curServerTime;
                if (nextRewardTime > curServerTime)
                {
                    // Uses only the Hours part of the span, which is enough because the gap never
                    // reaches a full day.
                    timerText.text = string.Format("{0:00}:{1:00}:{2:00}", timeDiff.Hours, timeDiff.Minutes, timeDiff.Seconds);
                }
                else
                {
                    // Once the due time passes, the view is rebuilt, which brings back the claim
                    // button.
                    UpdateView();
                }
            }
        }
    }

    public void UpdateView()
    {
        UIRewardItem[] rewardItems = itemHolder.GetComponentsInChildren<UIRewardItem>();
        int numRewards = SaveData.Instance.NumDailyRewardCollected;
        int index = Mathf.FloorToInt(numRewards * 1.0f / (rewardItems.Length * 1.0f)) * rewardItems.Length;
        for (int i = 0; i < rewardItems.Length; ++i)
        {
            int adjusedIndex = index + i;
            RewardData data = Fentetix.ScriptableSingleton<DailyRewardDataSO>.Instance.GetRewardDataForDay(adjusedIndex);
            rewardItems[i].SetCheckmark(adjusedIndex < numRewards);
            rewardItems[i].SetParent(this);
            rewardItems[i].SetRewardData(data);
            rewardItems[i].SetBackgroundHighlight(numRewards == adjusedIndex && Fentetix.ScriptableSingleton<DailyRewardDataSO>.Instance.IsDailyRewardAvailable);
        }

        m_canClaimReward = Fentetix.ScriptableSingleton<DailyRewardDataSO>.Instance.IsDailyRewardAvailable;
        bool serverTimeInitialized = PFServerTime.TimeInitalized;
        // Until server time is initialized, neither the timer nor the claim button is shown; only
        // the no-network view appears.
        timerRoot.SetActive(m_canClaimReward == false && serverTimeInitialized);
        claimRoot.SetActive(m_canClaimReward == true && serverTimeInitialized);
        noNetworkRoot.SetActive(!serverTimeInitialized);
    }

    public void ClaimReward()
    {
        UIRewardItem[] rewardItems = itemHolder.GetComponentsInChildren<UIRewardItem>();
        int numRewards = SaveData.Instance.NumDailyRewardCollected;
        int index = Mathf.FloorToInt(numRewards * 1.0f / (rewardItems.Length * 1.0f)) * rewardItems.Length;
        for (int i = 0; i < rewardItems.Length; ++i)
        {
            int adjusedIndex = index + i;
            // Only the item for the next uncollected day is clicked, and only while a reward is
            // available; UpdateView then re-reads the saved count.
            if (numRewards == adjusedIndex && Fentetix.ScriptableSingleton<DailyRewardDataSO>.Instance.IsDailyRewardAvailable)
            {
                rewardItems[i].OnClick();
            }
        }
        UpdateView();
    }
}
