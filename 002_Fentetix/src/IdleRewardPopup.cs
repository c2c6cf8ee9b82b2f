/*
 * Offers the currency earned while the player was away. SetData shows the away time and amount and
 * keeps the amount, which OnCollect adds once and a completed rewarded ad adds twice. OnWatchAd
 * subscribes to the ad events and blocks clicks before it shows the ad. Either ad callback removes
 * those subscriptions and the block, and an ad that is not ready shows a notice instead.
 */
using DG.Tweening;
using Fentetix;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class IdleRewardPopup : UIScreenManager.UIScreen
{
    public TextMeshProUGUI awayTimeText;

    public TextMeshProUGUI rewardAmountText;

    public TransitionHelper transHelper;

    private double m_moneyToAdd;

    public override void Show()
    {
        base.Show();
        transHelper.SetToStart();
    }

    public void SetData(double money, double seconds)
    {
        // The seconds are cast to int, so fractions are dropped: 3599.9 becomes 3599.
        awayTimeText.text = UIUtility.SecondsToTimeCharString((int)seconds, false, true, true, "<color=#FFFFFF> ", "</color>");
        rewardAmountText.text = UIUtility.Suffixify(money);
        m_moneyToAdd = money;
        transHelper.WaitTransitionIn();
    }

    public void OnCollect()
    {
        SaveData.Instance.currShopCurrency += m_moneyToAdd;
        RemoveSelf();
        AudioController.Play("idlecash_collect");
    }

    public void OnWatchAd()
    {
        if (AdsController.IsAdReady(CoffeeAdPlacement.DoubleIdleReward))
        {
            // These handlers stay subscribed only while an ad runs; UnregisterAdEvents removes
            // both along with the click block.
            AdsController.AdFailedEvent += AdFail;
            AdsController.AdCompletedEvent += AdComplete;
            UIScreenManager.Instance.RegisterClickBlockSource("IdleRewardAd");
            AdsController.ShowAdForPlacement(CoffeeAdPlacement.DoubleIdleReward);
            return;
        }

        UISimplePopup.Spawn(new UISimplePopup.SimplePopupOptions
        {
            titleTerm = "POPUPS/NO_ADS_TITLE",
            descTerm = "POPUPS/NO_ADS_DESC",
            buttonOptions = new SimpleButtonOptions[1]
            {
                new SimpleButtonOptions
                {
                    localizeString = "POPUPS/REACT_OK"
                }
            }
        });
        Analytics.LogEvent(AnalyticsEvent.AdInitiate, new Dictionary<string, object>
        {
            {
                "content",
                "DoubleIdleReward"
            }
        });
    }

    private void AdComplete(AdPlacements obj)
    {
        // Completions for other placements are ignored and leave the handlers and the click block
        // in place.
        if (obj == CoffeeAdPlacement.DoubleIdleReward)
        {
            UnregisterAdEvents();
            // Pays double, so a stored 500 adds 1000.
            SaveData.Instance.currShopCurrency += m_moneyToAdd * 2.0;
            FlowParticleManager.SpawnFlowParticleSequence(base.transform.parent as RectTransform, MainGUI.instance.moneyFlowTransform, ScriptableSingleton<UICommonSprites>.Instance.cashSprite);
            OnBack();
        }
    }

    private void AdFail()
    {
        UnregisterAdEvents();
    }

    private void UnregisterAdEvents()
    {
        AdsController.AdFailedEvent -= AdFail;
        AdsController.AdCompletedEvent -= AdComplete;
        UIScreenManager.Instance.UnregisterClickBlockSource("IdleRewardAd");
    }
}
