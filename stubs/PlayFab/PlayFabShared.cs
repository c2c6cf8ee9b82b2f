// Stand-in for the PlayFab SDK (PlayFab, PlayFab.Json): errors, settings read from Resources, JSON wrapper.
using UnityEngine;

namespace PlayFab
{
    /// <summary>
    /// Only a subset of codes, numbered from zero in declaration order; the SDK's enum has many
    /// more codes with fixed numbers, so a numeric error code maps to other members here.
    /// </summary>
    public enum PlayFabErrorCode
    {
        NotLoggedIn,
        InvalidParams,
        AccountNotFound,
        AccountAlreadyLinked,
        LinkedIdentifierAlreadyClaimed,
        NameNotAvailable,
        ItemNotFound,
        InvalidVirtualCurrency,
        InvalidCurrencyCode,
        InvalidReceipt,
        ReceiptAlreadyUsed,
        ReceiptCancelled,
        ReceiptDoesNotContainInAppItems,
        ReceiptContainsMultipleInAppItems,
        InvalidBundleID,
        NoMatchingCatalogItemForReceipt,
        InvalidSessionTicket,
        ExpiredAuthToken,
        NotAuthenticated
    }

    public class PlayFabError
    {
        public string ApiEndpoint;
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public object CustomData;

        public string GenerateErrorReport()
        {
            return ApiEndpoint + ": " + ErrorMessage;
        }

        public override string ToString()
        {
            return GenerateErrorReport();
        }
    }

    // The SDK's shared settings asset, shipped as Resources/PlayFabSharedSettings.
    public class PlayFabSharedSettings : ScriptableObject
    {
        public string TitleId;
    }

    public static class PlayFabSettings
    {
        private static bool loaded;
        private static string titleId;

        public static string TitleId
        {
            get
            {
                if (!loaded)
                {
                    loaded = true;
                    var shared = Resources.Load<PlayFabSharedSettings>("PlayFabSharedSettings");
                    if (shared != null)
                    {
                        titleId = shared.TitleId;
                    }
                }
                return titleId;
            }
            set
            {
                loaded = true;
                titleId = value;
            }
        }
    }
}

namespace PlayFab.Json
{
    public static class JsonWrapper
    {
        public static T DeserializeObject<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }
}
