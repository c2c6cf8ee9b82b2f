/*
 * Gem store screen. On show it sets the header-with-dismiss menu and spawns one widget per active
 * special offer under specialOfferLayout; on hide it destroys those widgets and drops the cached
 * offers. Each gem button starts a store purchase by a fixed product ID. While the screen is
 * enabled, a successful purchase whose ID is in the current IAP list credits that package's moon
 * gems and removes the screen. Two scroll helpers move the content: one sets the ScrollRect's
 * normalized position, the other tweens scrollRect's local Y.
 */
using DG.Tweening;
using iOS2DCoffeeBar;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;
using PlayFab.ClientModels;
using Sirenix.OdinInspector;

public class StoreScreen : UIScreenManager.UIScreen
{
    public TransitionHelper transitionHelper;
    public RectTransform scrollRect;
    public ScrollRect scroll;

    public RectTransform specialOfferRoot;
    public RectTransform specialOfferLayout;

    [BoxGroup("QuickScroll")]
    public RectTransform coinArea;

    [BoxGroup("QuickScroll")]
    public RectTransform offerArea;

    [BoxGroup("QuickScroll")]
    public RectTransform moonGemArea;

    protected SpecialOfferData[] m_cachedSpecialOffers;
    protected UISpecialOfferIAPStoreWidget[] m_specialOfferInstances;

    public override void Show()
    {
        base.Show();
        MainGUI.ShowMenu(MainGUIConfig.HeaderWithDismiss);
        AudioController.Play("store_open");

        InitSpecialOffers();
    }

    protected override void OnDestroy()
    {
        AudioController.Play("store_close");
        base.OnDestroy();
    }

    public override void Hide()
    {
        base.Hide();
        DeInitSpecialOffers();
    }

    public void ScrollToRect(RectTransform positionToScrollTo)
    {

        CenterToItem(positionToScrollTo);
    }

    public void CenterToItem(RectTransform obj)
    {
        // CONSTANT AMOUNT OF CHILDREN 

        float anchorMinY = scrollRect.anchorMin.y;
        float position = anchorMinY - obj.anchoredPosition.y;

        // For constant amount of children
        position += (float)obj.transform.GetSiblingIndex() / (float)scroll.content.transform.childCount;

        // Example: anchorMin.y 1, item at y -400, sibling index 2 of 4 children: position = 1 +
        // 400 + 0.5 = 401.5, so normalized = 0.4015.
        float normalized = position / 1000f;
        // Clamp01 keeps the result in the ScrollRect's 0..1 range; the example above scrolls to 1
        // - 0.4015 = 0.5985, and items lower down give smaller values.
        normalized = Mathf.Clamp01(1f - normalized);
        scroll.verticalNormalizedPosition = normalized;
    }

    #region OnPurchase Stuffs
    private void OnEnable()
    {
        // Unsubscribing first keeps a repeated OnEnable from adding the handler twice.
        IAPSystem.OnPurchaseSuccessful -= IAPSystem_OnPurchaseSuccessful;
        IAPSystem.OnPurchaseSuccessful += IAPSystem_OnPurchaseSuccessful;
    }

    private void OnDisable()
    {
        IAPSystem.OnPurchaseSuccessful -= IAPSystem_OnPurchaseSuccessful;
    }

    private void IAPSystem_OnPurchaseSuccessful(string obj)
    {
        // try to find the gem package
        if (IAPSystem.CurrentIAPList.ContainsKey(obj))
        {
            IAPData packageData = IAPSystem.CurrentIAPList[obj];
            CurrencyManager.Earn(ResourceType.moongem,  packageData.CurrencyAdd, obj);
            RemoveSelf();
        }
    }
    #endregion

    #region IAP Actions
    protected void InitSpecialOffers()
    {
        m_cachedSpecialOffers = SingletonBehaviour<SpecialOfferManager>.Instance.GetActiveSpecialOffers();
        // A null or empty offer array creates no widgets and hides the whole special offer
        // section.
        bool shouldBeActive = m_cachedSpecialOffers != null && m_cachedSpecialOffers.Length > 0;
        
        if (shouldBeActive)
        {
            m_specialOfferInstances = new UISpecialOfferIAPStoreWidget[m_cachedSpecialOffers.Length];
            for (int i = 0; i < m_specialOfferInstances.Length; i++)
            {
                // Each offer supplies its own widget prefab, and the instance at index i receives
                // the offer at the same index through m_data.
                m_specialOfferInstances[i] = Instantiate(m_cachedSpecialOffers[i].widget, specialOfferLayout);
                m_specialOfferInstances[i].m_data = m_cachedSpecialOffers[i];
            } 
        }

        specialOfferRoot.gameObject.SetActive(shouldBeActive);
    }

    protected void DeInitSpecialOffers()
    {
        if(m_specialOfferInstances != null)
        {
            foreach (var instance in m_specialOfferInstances)
            {
                // Unity reports destroyed objects as equal to null, so widgets already destroyed
                // elsewhere are skipped.
                if (null != instance)
                {
                    Destroy(instance.gameObject);
                }
            }
        }
        // Both arrays are cleared so the next Show rebuilds the list from the manager's current
        // offers.
        m_specialOfferInstances = null;
        m_cachedSpecialOffers = null;
    }
    #endregion

    public void ScrollToArea(RectTransform rt)
    {
        float targetYPos = rt.anchoredPosition.y;
        float yPos = targetYPos;
        float height = rt.rect.height;
        float viewHeight = scrollRect.rect.height;
        // The target is capped at the view height when the area's height plus its y exceeds it.
        // Example: y -300, height 200, view 800 gives -100, which is not above 800, so the tween
        // goes to abs(-300) = 300.
        if(height + targetYPos > viewHeight)
        {
            yPos = viewHeight;
        }

        targetYPos = Mathf.Abs(yPos);

        // The tween runs for 0.15 seconds on scrollRect's local Y.
        scrollRect.DOLocalMoveY(targetYPos, 0.15f);
    }

    /// <summary>
    /// These Buy methods only start the purchase; gems are credited in
    /// IAPSystem_OnPurchaseSuccessful when the store reports success.
    /// </summary>
    public void BuyXXSmallGems()
    {
        IAPSystem.StartPurchase("com.fentetix.idle.tycoon.coffeecraze.moongems_xxsmall");
    }

    public void BuyXSmallGems()
    {
        IAPSystem.StartPurchase("com.fentetix.idle.tycoon.coffeecraze.moongems_xsmall");
    }

    public void BuySmallGems()
    {
        IAPSystem.StartPurchase("com.fentetix.idle.tycoon.coffeecraze.moongems_small");
    }

    public void BuyMediumGems()
    {
        IAPSystem.StartPurchase("com.fentetix.idle.tycoon.coffeecraze.moongems_medium");
    }

    public void BuyLargeGems()
    {
        IAPSystem.StartPurchase("com.fentetix.idle.tycoon.coffeecraze.moongems_large");
    }

    public void BuyXLargeGems()
    {
        IAPSystem.StartPurchase("com.fentetix.idle.tycoon.coffeecraze.moongems_xlarge");
    }

    public void OnCloseButton()
    {
        transitionHelper.TransitionOut();
    }
}
