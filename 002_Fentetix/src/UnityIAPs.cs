using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class UnityIAPs : MonoBehaviour, IStoreListener
{
    private static UnityIAPs _instance = null;
    public static UnityIAPs Instance { get { return _instance; } }

    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private bool InitInProgress = false;

    private void Awake()
    {
        // A second copy destroys its own GameObject, so _instance stays the first one made.
        if (_instance != null) // only one instance of this object should ever exist
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;  // save this (only) instance of this object
    }

    /// <summary>
    /// Creates a persistent host object on first use so the store listener survives scene loads.
    /// </summary>
    public static void InitController(Dictionary<string, IAPData> iapList)
    {
        if (_instance == null)
        {
            var gObj = new GameObject("UnityIAPs");
            DontDestroyOnLoad(gObj);
            _instance = gObj.AddComponent<UnityIAPs>();
        }
        _instance.Initalize(iapList);
    }

    private void Initalize(Dictionary<string, IAPData> iapList)
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized() || _instance.InitInProgress || iapList == null || iapList.Count == 0)
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier with its store-specific identifiers.
        foreach (IAPData iap in iapList.Values)
        {
            // Products sharing an ID with an earlier entry are registered again with the builder.
            builder.AddProduct(iap.ProductID, iap.ProductType);
        }

        // Set before the asynchronous call so a second InitController or a retry from InitPurchase
        // does not start a parallel initialization.
        InitInProgress = true;
        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration and this class' instance.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Reads _instance without a null check, so InitController must have run before this,
    /// ConfirmPurchase or InitPurchase is called.
    /// </summary>
    public static bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return !(_instance.m_StoreController == null);
    }

    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and return
            return;
        }

        // If we are running on an Apple device ...
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // The indicator is stopped only in the restore callback; the timeout covers the case
            // where no callback arrives.
            InputController.StartActivityIndicatorWithTimeout(5); // restore can be slow
                                                                  // ... begin restoring purchases
                                                                  // Fetch the Apple store-specific subsystem.

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                InputController.StopActivityIndicator();
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
        }
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController initController, IExtensionProvider initExtensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        this.m_StoreController = initController;
        // Store specific subsystem, for accessing device-specific store features.
        this.m_StoreExtensionProvider = initExtensions;

        // Runs after the controller is stored, so cost strings can read localized prices from it.
        IAPSystem.UpdateIAPCostStrings();

        // Only reset after success or failure, so an empty list or a pending call leaves later
        // attempts blocked until one of these callbacks runs.
        InitInProgress = false;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        InitInProgress = false;
        // No retry here; the next InitPurchase or ConfirmPurchase call starts initialization
        // again.
        Analytics.LogEvent(AnalyticsEvent.Error, "Unity IAP Init: " + error.ToString());
    }

    /// <summary>
    /// Always returns Pending, so the store keeps redelivering this purchase on each launch until
    /// ConfirmPurchase is called for it.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs eventArgs)
    {

        // Restored or redelivered purchases arrive here without a player-started purchase, so they
        // are logged but still go on to verification.
        if (!IAPSystem.inPurchaseFlow)
        {
            Analytics.LogEvent(AnalyticsEvent.Error, "Unity IAP out of flow : " + eventArgs.purchasedProduct.definition.storeSpecificId);
        }

        // Cleared before verification so a later callback outside a player-started purchase is
        // logged as out of flow.
        IAPSystem.inPurchaseFlow = false;

        // A product has been purchased by this user.
        PFRecieptValidation.VerifyPurchase(eventArgs);

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        IAPSystem.PurchaseFailure(item.definition.storeSpecificId, reason);
    }

    public static void ConfirmPurchase(Product prod)
    {
        if (IsInitialized())
        {
            _instance.m_StoreController.ConfirmPendingPurchase(prod);
        }
        else
        {
            // Confirming is not possible yet; this starts initialization and the confirmation
            // itself is not retried here.
            _instance.Initalize(IAPSystem.CurrentIAPList);
        }
    }

    public static void InitPurchase(string iapId)
    {
        if (IsInitialized())
        {
            _instance.m_StoreController.InitiatePurchase(iapId);
        }
        else
        {
            // The purchase is dropped and initialization starts instead; the player has to start
            // it again once setup completes.
            _instance.Initalize(IAPSystem.CurrentIAPList);
        }
    }
}
