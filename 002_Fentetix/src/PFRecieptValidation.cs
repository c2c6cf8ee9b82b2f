/*
 * Validates an in-app purchase first on the device and then with PlayFab before the reward is
 * granted. VerifyPurchase looks up the product's IAPData, builds an IAPpayload, runs
 * CrossPlatformValidator and passes the receipt to AndroidVerifySetup; the iOS methods form a
 * matching chain for Apple receipts. Each chain checks login with one auth retry and sends the
 * validation request. It then completes as Verified, fails through FailureCallback for the listed
 * receipt errors, or completes anyway as PlayFabError for any other error.
 */
using System;
using System.Collections.Generic;
using Fentetix;
using PlayFab;
using PlayFab.ClientModels;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;


public static class PFRecieptValidation
{
	/// <summary>
	/// Currency code sent with every PlayFab validation request, next to the price taken from
	/// IAPData.CostINT.
	/// </summary>
	private const string CURR_CODE = "RM";

	/// <summary>
	/// Passed to CompleteUnityPurchase, where only Verified increments IAPsPurchasedValid and logs
	/// PurchaseSuccess; any other value logs PurchaseUnverified.
	/// </summary>
	public enum PurchaseCompletedScenarios
	{
		Unverified,     // Local receipt verification failed, leads to unverified complete
		PassThrough,    // Unclear state: the verification ended, but never hit a callback
		Verified,       // Receipt verified by PlayFab
		UnityError,     // Validation boilerplate failure
		PlayFabError,   // Receipt verification failed due to other PF error code that is not covered by above reasons
		PlayFabLoginFailure,
		RetryLimit,     // Only one retry occurs, length set by call once PF has stabilized
	}

	/// <summary>
	/// Per-purchase state carried through the asynchronous chain: the Unity event, the matching
	/// catalog entry, and whichever platform request the setup method built.
	/// </summary>
	private class IAPpayload
    {
		public string OrderId = string.Empty;
		public PurchaseEventArgs iapArgs;
		public IAPData iapData;
		public ValidateIOSReceiptRequest iosRequest;
		public ValidateGooglePlayPurchaseRequest googleRequest;
		public ValidateAmazonReceiptRequest amazonRequest;

		public IAPpayload(PurchaseEventArgs eventArgs, IAPData itemData)
        {
			this.iapArgs = eventArgs;
			this.iapData = itemData;
        }

		public IAPpayload()
		{
		}
    }

	public static void VerifyPurchase(PurchaseEventArgs purchaseArgs)
	{
		// Products are keyed by store-specific id; a purchase with no IAPData entry is only
		// logged, and neither ConfirmPurchase nor any reward runs.
		if (!IAPSystem.CurrentIAPList.ContainsKey(purchaseArgs.purchasedProduct.definition.storeSpecificId))
        {
			Analytics.LogEvent(AnalyticsEvent.Error, "unity_iap_error_no_IAPdata");
			return;
		}

		// Build an easily digestible IAP Payload from the raw provided event
		var iap = new IAPpayload(purchaseArgs, IAPSystem.CurrentIAPList[purchaseArgs.purchasedProduct.definition.storeSpecificId]);
		
		// Perform a Local Receipt Validation
		if (LocalValidationFailCheck(iap))
		{
			return;
		}

		// NOW, verify via PF
		AndroidVerifySetup(iap);
	}

	/// <summary>
	/// Returns true when Validate throws, after FailureCallback has already reported the failure,
	/// so the caller only has to stop. The returned receipts are not inspected.
	/// </summary>
	private static bool LocalValidationFailCheck(IAPpayload iap)
	{
		// Built from the Google Play and Apple tangle data and the app's bundle identifier.
		CrossPlatformValidator validator = new CrossPlatformValidator(
		   GooglePlayTangle.Data(),
		   AppleTangle.Data(),
		   Application.identifier
		);
		
		try
		{
			// On Google Play, result has a single product ID.
			// On Apple stores, receipts contain multiple products.
			IPurchaseReceipt[] result = validator.Validate(iap.iapArgs.purchasedProduct.receipt);

			return false;
		}
		catch (Exception ex)
		{
			FailureCallback(iap, "LocalValidationFailed", ex.ToString());
			return true;
		}
	}

	/// <summary>
	/// Takes the store payload from the "Payload" field of Unity's receipt JSON and sends it as the
	/// Apple receipt. A missing or empty payload is only logged, so the purchase is neither
	/// confirmed nor rewarded here.
	/// </summary>
	private static void iOSVerifySetup(IAPpayload iap)
    {
		JToken token;
		JObject o = JObject.Parse(iap.iapArgs.purchasedProduct.receipt);
		if (o.TryGetValue("Payload", out token))
		{
			string payLoad = token.ToObject<string>();
			if (!string.IsNullOrEmpty(payLoad))
			{
				iap.iosRequest = new ValidateIOSReceiptRequest
				{
					ReceiptData = payLoad,
					CurrencyCode = CURR_CODE,
					PurchasePrice = iap.iapData.CostINT
				};
				iOSVerfyCall(iap);
				return;
			}
		}
		Analytics.LogEvent(AnalyticsEvent.Error, "unity_iap_error_no_receipt");
	}

	/// <summary>
	/// When logged out, asks PFAuthController to re-authenticate and calls itself once with
	/// retryCall true, so a second logged-out state returns silently.
	/// </summary>
	private static void iOSVerfyCall(IAPpayload iap, bool retryCall = false)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			// Only retry authentication once
			if (retryCall)
			{
				return;
			}

			PFAuthController.AuthRetryWithCallback(() =>
			{
				iOSVerfyCall(iap, true);
			});

			return;
		}

		// retryCall is passed on so the error handler knows whether the single auth retry is
		// already spent.
		PlayFabClientAPI.ValidateIOSReceipt(iap.iosRequest, result => { CompleteUnityPurchase(iap, PurchaseCompletedScenarios.Verified); },
			err => { iOSVerifyError(err, iap, retryCall); });
	}

	/// <summary>
	/// Sorts a PlayFab error into three outcomes: an auth error on the first attempt retries after
	/// re-authenticating, a listed receipt error fails the purchase, and anything else completes it
	/// as unverified.
	/// </summary>
	private static void iOSVerifyError(PlayFabError pError, IAPpayload iap, bool retryCall)
	{
		PFErrorHandler.LogFullErrorToConsole(pError);

		if (PFErrorHandler.IsKnownAuthError(pError) && !retryCall)
		{
			PFAuthController.AuthRetryWithCallback(() =>
			{
				iOSVerfyCall(iap, true);
			});

			return;
		}
		else if (
				pError.Error == PlayFabErrorCode.InvalidParams
				|| pError.Error == PlayFabErrorCode.InvalidReceipt
				|| pError.Error == PlayFabErrorCode.ReceiptDoesNotContainInAppItems
				|| pError.Error == PlayFabErrorCode.ReceiptContainsMultipleInAppItems
				|| pError.Error == PlayFabErrorCode.InvalidBundleID
				|| pError.Error == PlayFabErrorCode.InvalidVirtualCurrency
				|| pError.Error == PlayFabErrorCode.NoMatchingCatalogItemForReceipt
				|| pError.Error == PlayFabErrorCode.InvalidCurrencyCode
				|| (pError.Error == PlayFabErrorCode.ReceiptAlreadyUsed && iap.iapData.ProductType == ProductType.Consumable)
			)
		{
			// ReceiptAlreadyUsed fails the purchase only for consumables; for other product types
			// it falls through and the purchase is still granted.
			FailureCallback(iap, ((int)pError.Error).ToString(), pError.ErrorMessage);
			return;
		}

		// Passthrough case 
		CompleteUnityPurchase(iap, PurchaseCompletedScenarios.PlayFabError);

		// The event name carries the numeric error code, so an error with code N is logged as
		// playfab_iap_error_N.
		Analytics.LogEvent(AnalyticsEvent.Error, "playfab_iap_error_" + ((int)pError.Error));
	}

	/// <summary>
	/// Google receipts nest two JSON levels: Unity's receipt holds a Payload string, which is
	/// itself JSON holding the purchase "json" and its "signature". Both must be non-empty, or the
	/// problem is only logged.
	/// </summary>
	private static void AndroidVerifySetup(IAPpayload iap)
	{
		JToken token;
		JObject o = JObject.Parse(iap.iapArgs.purchasedProduct.receipt);
		if (o.TryGetValue("Payload", out token))
		{
			string payLoad = token.ToObject<string>();
			if (!string.IsNullOrEmpty(payLoad))
			{
				JToken innerToken;
				JObject o2 = JObject.Parse(payLoad);
				if (o2.TryGetValue("json", out innerToken))
				{
					string json = innerToken.ToObject<string>();
					string signature;

					if (o2.TryGetValue("signature", out innerToken))
					{
						signature = innerToken.ToObject<string>();
						if (!string.IsNullOrEmpty(json) && !string.IsNullOrEmpty(signature))
						{
							// CostINT is cast to uint because the Google request takes an unsigned
							// price.
							uint cost = (uint)iap.iapData.CostINT;
							iap.googleRequest = new ValidateGooglePlayPurchaseRequest
							{
								ReceiptJson = json,
								Signature = signature,
								CurrencyCode = CURR_CODE,
								PurchasePrice = cost,
							};
							AndroidVerfyCall(iap);
							return;
						}
					}
				}
			}
		}
		Analytics.LogEvent(AnalyticsEvent.Error, "unity_iap_error_no_receipt");
	}

	/// <summary>
	/// Same single auth retry as iOSVerfyCall, aimed at the Google Play validation endpoint.
	/// </summary>
	private static void AndroidVerfyCall(IAPpayload iap, bool retryCall = false)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			// Only retry authentication once
			if (retryCall)
			{
				return;
			}

			PFAuthController.AuthRetryWithCallback(() =>
			{
				AndroidVerfyCall(iap, true);
			});

			return;
		}

		PlayFabClientAPI.ValidateGooglePlayPurchase(iap.googleRequest, result => { CompleteUnityPurchase(iap, PurchaseCompletedScenarios.Verified); },
			err => { AndroidVerifyError(err, iap, retryCall); });
	}

	/// <summary>
	/// Same three-way split as iOSVerifyError, with the Google-specific failure codes, among them
	/// ReceiptCancelled.
	/// </summary>
	private static void AndroidVerifyError(PlayFabError pError, IAPpayload iap, bool retryCall)
	{
		PFErrorHandler.LogFullErrorToConsole(pError);
		
		if (PFErrorHandler.IsKnownAuthError(pError) && !retryCall)
		{
			PFAuthController.AuthRetryWithCallback(() =>
			{
				AndroidVerfyCall(iap, true);
			});

			return;
		}
		else if (
				pError.Error == PlayFabErrorCode.InvalidParams
				|| pError.Error == PlayFabErrorCode.InvalidReceipt
				|| pError.Error == PlayFabErrorCode.ReceiptCancelled
				|| pError.Error == PlayFabErrorCode.NoMatchingCatalogItemForReceipt
				|| (pError.Error == PlayFabErrorCode.ReceiptAlreadyUsed && iap.iapData.ProductType == ProductType.Consumable)
			)
		{
			FailureCallback(iap, ((int)pError.Error).ToString(), pError.ErrorMessage);
			return;
		}

		// Passthrough case: Google Play is buggy, fails because the receipt is cancelled shortly after the purchase...

		CompleteUnityPurchase(iap, PurchaseCompletedScenarios.PlayFabError);

		Analytics.LogEvent(AnalyticsEvent.Error, "playfab_iap_error_" + ((int)pError.Error));
	}

	/// <summary>
	/// Called when the verification/purchase process ends in a known failed ending
	/// </summary>
	/// <param name="errorCode"></param>
	private static void FailureCallback(IAPpayload iap, string errorCode, string errorExtra = null)
	{
		// The Unity purchase is confirmed even on failure, which finishes the pending store
		// transaction without a reward; the null check covers a payload built without event args.
		if (iap.iapArgs != null)
		{
			UnityIAPs.ConfirmPurchase(iap.iapArgs.purchasedProduct);
		}
		// Reported to IAPSystem as SignatureInvalid whatever the actual cause; the real code or
		// message goes into the analytics fields below.
		IAPSystem.PurchaseFailure(iap.iapData.ProductID, PurchaseFailureReason.SignatureInvalid);

		var data = new Dictionary<string, object>
		{
			{"content", iap.iapData.ProductID},
			{"error", errorCode},
			{"purchase_count", RecordsController.GetRecordInt(Record.IAPsPurchasedValid)}
		};

		if (!string.IsNullOrEmpty(errorExtra))
		{
			data.Add("extra", errorExtra);
		}

		Analytics.LogEvent(AnalyticsEvent.PurchaseFailure, data);
	}

	/// <summary>
	/// Confirms the Unity purchase and grants the reward in every scenario; the scenario only
	/// decides whether IAPsPurchasedValid grows and which analytics events fire.
	/// </summary>
	private static void CompleteUnityPurchase(IAPpayload iap, PurchaseCompletedScenarios scenario)
	{
		UnityIAPs.ConfirmPurchase(iap.iapArgs.purchasedProduct);

		// Only a receipt verified by PlayFab counts as a valid purchase
		if (scenario == PurchaseCompletedScenarios.Verified)
		{
			// record IAP as valid
			RecordsController.IncrementRecord(Record.IAPsPurchasedValid);
		}

		// IAPsAwarded counts every granted purchase, verified or not.
		RecordsController.IncrementRecord(Record.IAPsAwarded);

		IAPSystem.SuccessRewardIAP(iap.iapData.ProductID);

		// Log several analytics metrics

		double purchaseValue = IAPSystem.PurchaseIntToDouble(iap.iapData.CostINT);

		// Logged after the increment, so first_purchase and purchase_count already include this
		// purchase when it was verified.
		var eventName = (scenario == PurchaseCompletedScenarios.Verified) ? AnalyticsEvent.PurchaseSuccess : AnalyticsEvent.PurchaseUnverified;
		Analytics.LogEvent(eventName, new Dictionary<string, object>()
		{
			{"content", iap.iapData.ProductID},
			{"currency", iap.iapArgs.purchasedProduct.metadata.isoCurrencyCode},
			{"value", purchaseValue},
			{"first_purchase", RecordsController.GetRecordInt(Record.IAPsPurchasedValid) == 1},
			{"purchase_count", RecordsController.GetRecordInt(Record.IAPsPurchasedValid)}
		});

		// Conversion is logged when the valid count reads exactly 1, for example on the first
		// verified purchase, which moves it from 0 to 1.
		if (RecordsController.GetRecordInt(Record.IAPsPurchasedValid) == 1)
		{
			Analytics.LogEvent(AnalyticsEvent.PurchaseConversion, new Dictionary<string, object>()
			{
				{"content", iap.iapData.ProductID},
				{"currency", iap.iapArgs.purchasedProduct.metadata.isoCurrencyCode},
				{"value", purchaseValue}
			});
		}
	}
}
