/*
 * Shows one locked station slot and runs its unlock flow. AssignController binds the slot to a
 * CounterController and fills the fixed cost texts. The unlock, barrier-start, barrier-break and
 * instant-unlock handlers change the shared counter data, mostly through the controller, and then
 * call UpdateView. UpdateView picks which child roots are visible from that data and from the
 * highest unlocked station in the current shop. Update refreshes the timer and affordability texts
 * every frame, and a rewarded ad can take 1800 seconds off a running timer.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;


public class BarrierView : MonoBehaviour
{
    [BoxGroup("FTE")] public GameObject fteUnlockButtonGroup;
    [BoxGroup("FTE")] public GameObject fteGemUnlockButtonRoot;

    public GameObject barrierRoot;
    public GameObject barrierInactiveRoot;
    public GameObject barrierUnlockRoot;
    public GameObject timerRoot;
    public GameObject barrierBreakRoot;
    public GameObject inactiveRoot;
    public GameObject unlockRoot;

    public TextMeshProUGUI barrierCostText;
    public TextMeshProUGUI barrierTimeText;
    public TextMeshProUGUI timerText;
    public TextMeshProUGUI instantTimerUnlockText;
    public TextMeshProUGUI unlockCostText;
    public TextMeshProUGUI unlockGemCostText;

    public Image topFloorTile;

    /// <summary>
    /// Set only by AssignController; the per-frame text refresh does nothing until this and its
    /// data exist.
    /// </summary>
    CounterController m_controller;
    public CounterController controller { get { return m_controller; } }

    public int tier { get { return m_controller.data.tier; } }

    public void AssignController(CounterController cc)
    {
        m_controller = cc;

        unlockCostText.text = UIUtility.Suffixify(m_controller.data.UnlockCashCost);
        unlockGemCostText.text = UIUtility.Suffixify(m_controller.data.UnlockGemCost);
        barrierCostText.text = UIUtility.Suffixify(m_controller.data.barrierCost);
        barrierTimeText.text = UIUtility.SecondsToTimeCharString((int)m_controller.data.GetTotalUnlockTime(), false, false, true);

        // The first-tier slot hides its top floor tile.
        if (tier == 1)
            topFloorTile.enabled = false;

        UpdateView();
    }

    public void UnlockCash()
    {
        // The controller makes the purchase; only when it reports success does the screen swap
        // this view for a working station, which then leaves coffee craze.
        if (m_controller.UnlockStationCash())
        {
            var station = GameScreen.Instance.ReplaceBarrierWithStation(this, m_controller);
            station.ExitCoffeeCraze();
        }
    }

    public void UnlockGems()
    {
        if (m_controller.UnlockStationGems())
        {
            var station = GameScreen.Instance.ReplaceBarrierWithStation(this, m_controller);
            station.ExitCoffeeCraze();
        }
    }

    public void OnStartBarrier()
    {
        if (m_controller.StartUnlockBarrier())
            UpdateView();
    }

    /// <summary>
    /// Writes the counter data directly instead of going through the controller. Setting
    /// barrierBroken and clearing the timer makes UpdateView hide every barrier root, and show the
    /// unlock root if this slot is the next tier.
    /// </summary>
    public void BreakBarrier()
    {
        m_controller.data.barrierBroken = true;
        m_controller.data.unlockSecondsRemaining = 0;
        m_controller.data.isUnlocking = false;

        UpdateView();
    }

    public void OnInstantUnlockButton()
    {
        if (m_controller.InstantUnlockGems())
            UpdateView();
    }

    /// <summary>
    /// Texts change every frame because the timer counts down and the player's currency changes
    /// outside this view.
    /// </summary>
    void Update()
    {
        UpdateTexts();
    }

    #region Ads

    public void OnUnlockAdButton()
    {
        // When an ad is ready, both handlers are subscribed and screen clicks stay blocked under
        // "CounterUnlockAd" until one of them runs. Otherwise a no-ads popup is shown and the
        // analytics event is logged.
        if (AdsController.IsAdReady(CoffeeAdPlacement.CounterUnlockReduction))
        {
            AdsController.AdFailedEvent += AdFail;
            AdsController.AdCompletedEvent += AdComplete;
            UIScreenManager.Instance.RegisterClickBlockSource("CounterUnlockAd");
            AdsController.ShowAdForPlacement(CoffeeAdPlacement.CounterUnlockReduction);
            return;
        }

        var option = new UISimplePopup.SimplePopupOptions()
        {
            titleTerm = "POPUPS/NO_ADS_TITLE",
            descTerm = "POPUPS/NO_ADS_DESC",
            buttonOptions = new SimpleButtonOptions[]
            {
                new SimpleButtonOptions()
                {
                    localizeString = "POPUPS/REACT_OK",
                }
            },
        };

        UISimplePopup.Spawn(option);

        Analytics.LogEvent(AnalyticsEvent.AdInitiate, new Dictionary<string, object>() { { "content", "UnlockLine" } });
    }

    void AdComplete(AdPlacements obj)
    {
        // Only the unlock-reduction placement counts; completions for other placements leave the
        // handlers subscribed.
        if (obj == CoffeeAdPlacement.CounterUnlockReduction)
        {
            UnregisterAdEvents();

            // Can push the value to zero or below: 1200 remaining minus 1800 gives -600. The next
            // UpdateTexts then treats the timer as done and calls UpdateView, which shows the
            // break root.
            m_controller.data.unlockSecondsRemaining -= 1800;
        }
    }

    void AdFail()
    {
        UnregisterAdEvents();
    }

    /// <summary>
    /// Undoes the subscriptions and the click block made in OnUnlockAdButton.
    /// </summary>
    void UnregisterAdEvents()
    {
        AdsController.AdFailedEvent -= AdFail;

        AdsController.AdCompletedEvent -= AdComplete;

        UIScreenManager.Instance.UnregisterClickBlockSource("CounterUnlockAd");
    }

    #endregion

    void UpdateTexts()
    {
        if (m_controller == null || m_controller.data == null)
            return;

        if (timerRoot.activeSelf)
        {
            timerText.text = UIUtility.SecondsToTimeCharString((int)m_controller.data.unlockSecondsRemaining, false, false, true);

            instantTimerUnlockText.text = UIUtility.Suffixify(m_controller.data.GetInstantUnlockGemCost());

            if (m_controller.data.unlockSecondsRemaining <= 0)
                UpdateView();
        }

        // Cost text turns red when the current shop currency is below the cash unlock cost, and
        // white otherwise.
        if (unlockRoot.activeSelf && null != unlockCostText)
        {
            if (m_controller != null && m_controller.data != null)
                unlockCostText.color = SaveData.Instance.currShopCurrency >= m_controller.data.UnlockCashCost ? Color.white : Color.red;
        }

        if (barrierUnlockRoot.activeSelf)
        {
            barrierCostText.color = SaveData.Instance.currShopCurrency >= m_controller.data.barrierCost ? Color.white : Color.red;
        }
    }

    /// <summary>
    /// Example: the highest unlocked tier is 3 and this slot is tier 4, with an unbroken barrier,
    /// not unlocked and not unlocking. Then isNextTier and canBarrier are true, so only barrierRoot
    /// and barrierUnlockRoot are shown.
    /// </summary>
    public void UpdateView()
    {
        CounterData maxTierCounter = null;
        for (int i = 0; i < SaveData.CurrentShop.stations.Count; ++i)
        {
            // The first station is taken whether or not it is unlocked; after that, only unlocked
            // stations of a higher tier replace it.
            if (maxTierCounter == null ||
                (SaveData.CurrentShop.stations[i].isUnlocked && maxTierCounter.tier < SaveData.CurrentShop.stations[i].tier))
            {
                maxTierCounter = SaveData.CurrentShop.stations[i];
            }
        }
        // True when the slot has no barrier or its barrier is already broken, so only the plain
        // unlock remains.
        bool hasBarrier = !m_controller.data.hasBarrier || m_controller.data.barrierBroken;
        // A slot is next in line when its tier is one above the highest unlocked tier, or when
        // both it and the chosen station are tier 1.
        bool isNextTier = (m_controller.data.tier == maxTierCounter.tier + 1 && maxTierCounter.isUnlocked) || (maxTierCounter.tier == 1 && m_controller.data.tier == 1);
        bool canBarrier = m_controller.data.hasBarrier && !m_controller.data.barrierBroken && !m_controller.data.isUnlocked;
        bool needUnlock = canBarrier && !m_controller.data.isUnlocking && isNextTier;
        bool isUnlocking = canBarrier && m_controller.data.isUnlocking && m_controller.data.unlockSecondsRemaining > 0;
        // The barrier timer has run out and the barrier can now be broken.
        bool needBarrier = canBarrier && m_controller.data.isUnlocking && m_controller.data.unlockSecondsRemaining <= 0;

        ConditionalSetActive(barrierRoot, canBarrier);
        ConditionalSetActive(barrierInactiveRoot, m_controller.data.hasBarrier && !m_controller.data.barrierBroken && !isNextTier);
        ConditionalSetActive(barrierUnlockRoot, needUnlock);
        ConditionalSetActive(timerRoot, isUnlocking);
        ConditionalSetActive(barrierBreakRoot, needBarrier);
        ConditionalSetActive(inactiveRoot, hasBarrier && !isNextTier);
        ConditionalSetActive(unlockRoot, isNextTier && hasBarrier);
    }

    /// <summary>
    /// Calls SetActive only when the state differs, so repeated UpdateView calls do not re-toggle
    /// objects.
    /// </summary>
    void ConditionalSetActive(GameObject go, bool active)
    {
        if (go.activeSelf != active)
            go.SetActive(active);
    }
}
