using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

public static class IAPSystem
{
    #region Init and Definitions (IAPData and iapList)

    //Establishes system mapping IAPID's to internal data. Lets us detect and initialize the system
    public static Dictionary<string, IAPData> CurrentIAPList;

    /// <summary>
    /// Initializes the IAP System with a list of IAP information, which sets up the IAP store.
    /// </summary>
    /// <param name="iapList"></param>
    public static void InitIAPSystem(Dictionary<string, IAPData> iapList)
    {
        // A null or empty list leaves the system uninitialized, so StartPurchase finds no
        // BeginPurchase handler.
        if (iapList == null || iapList.Count < 1)
        {
            return;
        }

        CurrentIAPList = iapList;
        // Calling this again with a non-empty list adds PurchaseStartedMobile once more, so each
        // purchase would start more than once.
        BeginPurchase += PurchaseStartedMobile;
        UnityIAPs.InitController(CurrentIAPList);
    }
    #endregion

    #region Language Strings

    public static void UpdateIAPCostStrings()
    {
    }

    /// <summary>
    /// Invokes the current list of subscribed currency UI update behaviors to update any visible count elements to
    /// make it appear that a change in currency has occurred (before actual changes to save data are made).
    /// </summary>
    public static void UpdateCurrencySubscribers()
    {
        if (OnCurrencyDataUpdate != null)
        {
            OnCurrencyDataUpdate.Invoke();
        }
    }

    #endregion

    /// <summary>
    /// Standard entry point call for instantiating IAP purchase with
    /// the local id tags within the IAP system. Invokes the mobile
    /// IAP flow.
    /// </summary>
    /// <param name="productID"></param>
    public static void StartPurchase(string productID)
    {
        // Without initialization or with an empty id, only an Error event is logged.
        if (BeginPurchase != null && !string.IsNullOrEmpty(productID))
        {
            inPurchaseFlow = true;

			 // The activity indicator is stopped on failure by PurchaseFailure.
			 InputController.StartActivityIndicatorWithTimeout(5);
            BeginPurchase.Invoke(productID);
            // The dictionary indexer throws for ids that are not in CurrentIAPList, and this runs
            // after the purchase has already started.
            string productType = CurrentIAPList[productID].ProductType.ToString();
            double productValue = PurchaseIntToDouble(CurrentIAPList[productID].CostINT);

            // The value is converted from cents; for example CostINT 499 gives 4.99.
            Analytics.LogEvent(AnalyticsEvent.PurchaseInit, new Dictionary<string, object>() {
                {"content", productID},
                {"type"   , productType},
                {"value"  , productValue},
                {"currency"  , "USD"},
            });
        }
        else 
		{
			Analytics.LogEvent(AnalyticsEvent.Error, new Dictionary<string, object>() {
                {"content", "IAP Start: " + productID},
            });
		}
    }

    #region Mobile IAP Flow
    private static void PurchaseStartedMobile(string productID)
    {
        UnityIAPs.InitPurchase(productID);
    }

    /// <summary>
    /// Called when a purchase goes through, does _nothing_ platform
    /// specific other than pass the productID to the subscribers
    /// and request a cloud save.
    /// </summary>
    /// <param name="productID"></param>
    public static void SuccessRewardIAP(string productID)
    {

        // Straight call to subscribed behavior of successful IAP purchase event.
        if (OnPurchaseSuccessful != null)
        {
            OnPurchaseSuccessful.Invoke(productID);
        }

        // The save runs even when nobody is subscribed to the success event.
        PFCloudSave.AttemptSaveWithoutDelay(false);

    }    

    public static event Action<string> OnPurchaseFailure;

    /// <summary>
    /// This only occurs when Unity IAPs reports a failed IAP.
    /// IAP cancellations do NOT invoke this method, due to the fact
    /// that it immediately returns the player back to the game's store menus.
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="reason"></param>
    public static void PurchaseFailure(string productId, PurchaseFailureReason reason)
    {
		InputController.StopActivityIndicator();
        inPurchaseFlow = false;
        if (OnPurchaseFailure != null)
        {
            OnPurchaseFailure.Invoke(productId);
        }
        Analytics.LogEvent(AnalyticsEvent.Error, new Dictionary<string, object>() {
                {"content", "IAP Fail: " + reason.ToString()},
            });
    }

    /// <summary>
    /// Converts a cost in cents to a decimal amount: 1299 → 12 + 99/100 = 12.99. Zero or negative
    /// costs give 0.
    /// </summary>
    public static double PurchaseIntToDouble(int cost)
    {
        if (cost > 0)
        {
            int largerPart = cost / 100;
            int smallerPart = cost % 100;
            double val = largerPart;
            val += (((double)smallerPart) / 100d);
            return val;
        }
        return 0d;
    }
    #endregion

    #region Privates (and enumerators)
    private static void _validation(Dictionary<string, IAPData> iapList)
    {
        foreach (var id in iapList.Keys)
        {
            if (id != iapList[id].ProductID)
            {
            }

            if (string.IsNullOrEmpty(iapList[id].ProductID))
            {
            }

            if (string.IsNullOrEmpty(iapList[id].CostString))
            {
            }

            if (iapList[id].CostINT <= 0)
            {
            }

            if (string.IsNullOrEmpty(iapList[id].LocKey))
            {
            }
        }
    }

    #endregion

    #region events

    private static event Action<string> BeginPurchase;
    public static event Action<string> OnPurchaseSuccessful;
    public static event Action OnCurrencyDataUpdate;

    #endregion

	public static bool inPurchaseFlow = false;

}
