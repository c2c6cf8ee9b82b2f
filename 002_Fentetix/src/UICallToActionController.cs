/*
 * Shows or hides each child call-to-action badge from save data, records and game balance, and
 * fades it in or out with DOTween. Start collects the badges once, checks them right away, then
 * checks them again on the "CallToActionCheck" timer and on every screen change. OnDestroy removes
 * both subscriptions. Each check picks a rule by the badge's call type, then hides every badge
 * while a craze event is active. After OnClickSpecialOffer sets its flag, the special-offer badge
 * stays hidden, and nothing here clears that flag.
 */
using DG.Tweening;
using UnityEngine;

public class UICallToActionController : SingletonBehaviour<UICallToActionController>
{

    /// <summary>
    /// Filled once in Start, so badges added later are never checked.
    /// </summary>
    private UICallToAction[] callsToAction;
    protected bool m_specialOfferSeen;

    private void Start()
    {
        // Passing true also collects inactive children, which is needed because a hidden badge has
        // its target object deactivated.
        callsToAction = GetComponentsInChildren<UICallToAction>(true);
        UpdateCallsToAction();
        TimerController.SubscribeToTimer("CallToActionCheck", UpdateCallsToAction);

        UIScreenManager.Instance.OnScreenChange += OnScreenChange;
    }

    private void OnDestroy()
    {
        TimerController.UnsubscribeToTimer("CallToActionCheck", UpdateCallsToAction);
        UIScreenManager.Instance.OnScreenChange -= OnScreenChange;
    }

    public void UpdateCallsToAction()
    {
        // Returns until these singletons exist; the next timer tick or screen change runs the
        // check again.
        if (SaveData.Instance == null || GameBalance.Instance == null || null == CrazeManager.Instance)
        {
            return;
        }

        for (var i = 0; i < callsToAction.Length; i++)
        {
            var cta = callsToAction[i];
            if (cta == null || cta.targetObject == null)
            {
                continue;
            }

            bool shouldBeOn = false;
            switch (cta.callType)
            {

                case CallToActionType.MoonGemDrip:
                    // Needs a full drip timer, at least one craze event played and at least one
                    // bit chest opened, and is hidden while the boutique screen is active.
                    shouldBeOn = SaveData.Instance.MoonGemDripSeconds >= GameBalance.Instance.moon_gem_drip_timer_max &&
                                    RecordsController.GetRecordInt(CoffeeRecord.CrazeEventsPlayed) > 0 &&
                                    RecordsController.GetRecordInt(CoffeeRecord.BitChestsOpened) > 0;

                    shouldBeOn = shouldBeOn && !UIScreenManager.Instance.HasActiveScreenComponent<BoutiqueScreen>();
                    break;
                case CallToActionType.PFRedemption:
                    shouldBeOn = SaveData.Instance.RedemptionBundles.Count > 0;
                    break;
                case CallToActionType.SpecialOffer:
                    var offers = SpecialOfferManager.Instance.GetActiveSpecialOffers();
                    // Shown only when active offers exist, the player has used captain abilities
                    // at least once, and OnClickSpecialOffer has not been called on this
                    // controller.
                    if (offers != null && offers.Length > 0 &&
                        !m_specialOfferSeen &&
                        RecordsController.GetRecordInt(CoffeeRecord.CaptainAbilitiesUses) > 0)
                    {
                        shouldBeOn = true;
                    }
                    break;
                case CallToActionType.DailyReward:
                    bool rewardAvailable = Fentetix.ScriptableSingleton<DailyRewardDataSO>.Instance.IsDailyRewardAvailable;
                    bool isValidForReward = false;
                    // With no "youngstown" shop saved, isValidForReward stays false. Example: in
                    // youngstown with only two stations the badge is hidden, but the same save
                    // viewed from another shop shows it.
                    if (rewardAvailable && SaveData.Instance.shops.ContainsKey("youngstown"))
                    {
                        var youngsData = SaveData.Instance.shops["youngstown"];
                        isValidForReward = !string.IsNullOrEmpty(youngsData.equippedCaptain) && youngsData.equippedCaptain != "defaultcaptain" && youngsData.stations.Count >= 3 && youngsData.stations[2].isUnlocked;
                        isValidForReward = isValidForReward || SaveData.CurrentShop.ShopID != "youngstown";
                    }
                    shouldBeOn = rewardAvailable && isValidForReward;
                    break;
            }

            shouldBeOn = shouldBeOn && !CrazeManager.Instance.IsCrazeEventActive();
            // Acts only when the wanted state differs from the object's active state, so an
            // unchanged badge is not faded again on every tick.
            if (shouldBeOn != cta.targetObject.activeSelf)
            {
                if (shouldBeOn)
                {
                    // The object is activated before the fade-in so the fade can be seen; the
                    // fade-out deactivates it only when its tween completes.
                    cta.targetObject.SetActive(true);
                    TransitionInObject(cta);
                } else
                {
                    TransitionOutObject(cta);
                }
            }
        }
    }

    private void OnScreenChange(string p_screenName, bool p_isModal)
    {
        UpdateCallsToAction();
    }

    public void OnClickSpecialOffer()
    {
        m_specialOfferSeen = true;
    }

    private void TransitionInObject(UICallToAction cta)
    {
        cta.canvasGroup.DOFade(1, .3f);
    }

    private void TransitionOutObject(UICallToAction cta)
    {
        cta.canvasGroup.DOFade(0, .3f)
            .OnComplete(() => cta.targetObject.SetActive(false));
    }

}
