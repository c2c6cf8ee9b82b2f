// Stand-in for the PlayFab SDK (PlayFab, PlayFab.Json): errors, settings read from Resources, JSON wrapper.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        Success = 0,
        Unknown = 1,
        NotLoggedIn = 2,
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountAlreadyLinked = 1011,
        LinkedIdentifierAlreadyClaimed = 1012,
        NameNotAvailable = 1058,
        ItemNotFound = 1047,
        InvalidVirtualCurrency = 1078,
        InvalidCurrencyCode = 1079,
        InvalidReceipt = 1080,
        ReceiptAlreadyUsed = 1081,
        ReceiptCancelled = 1082,
        ReceiptDoesNotContainInAppItems = 1083,
        ReceiptContainsMultipleInAppItems = 1084,
        InvalidBundleID = 1085,
        NoMatchingCatalogItemForReceipt = 1086,
        InvalidSessionTicket = 1100,
        ExpiredAuthToken = 1101,
        NotAuthenticated = 1102,
    }

    public class PlayFabError
    {
        public string ApiEndpoint;
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
        public object CustomData;

        public string GenerateErrorReport()
        {
            var sb = new StringBuilder();
            sb.Append(ApiEndpoint).Append(": ").Append(ErrorMessage);
            if (ErrorDetails != null)
            {
                foreach (var pair in ErrorDetails)
                {
                    foreach (var msg in pair.Value)
                    {
                        sb.Append('\n').Append(pair.Key).Append(": ").Append(msg);
                    }
                }
            }
            return sb.ToString();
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
