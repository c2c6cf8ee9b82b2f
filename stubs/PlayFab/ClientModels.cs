// Stand-in for PlayFab.ClientModels: the request and result shapes of the client calls the game makes.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// Only Private exists here; PlayFab also has Public, which lets other players read the record.
    /// </summary>
    public enum UserDataPermission
    {
        Private
    }

    public class UserDataRecord
    {
        public string Value;
        public UserDataPermission? Permission;
    }

    /// <summary>
    /// PlayFab's ItemInstance also has fields such as PurchaseDate, CatalogVersion, UnitPrice,
    /// CustomData and BundleContents, none of which exist here.
    /// </summary>
    public class ItemInstance
    {
        public string ItemInstanceId;
        public string ItemId;
        public string ItemClass;
        public string DisplayName;
        public string BundleParent;
        public int? RemainingUses;
        public DateTime? Expiration;
    }

    /// <summary>
    /// PlayFab's catalog item also carries its class, display name, description, prices and
    /// consumable, container and bundle settings.
    /// </summary>
    public class CatalogItem
    {
        public string ItemId;
        public string CustomData;
    }

    public class TitleNewsItem
    {
        public string Title;
        public string Body;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
    }

    public class GetSegmentResult
    {
        public string Id;
        public string Name;
    }

    /// <summary>
    /// Empty here; PlayFab's log statement carries Level, Message and Data.
    /// </summary>
    public class LogStatement { }

    public class ScriptExecutionError
    {
        public string Error;
        public string Message;

        public override string ToString()
        {
            return Error + ": " + Message;
        }
    }

    public class UserCustomIdInfo
    {
        public string CustomId;
    }

    public class UserAccountInfo
    {
        public UserCustomIdInfo CustomIdInfo;
    }

    // Login and account linking

    public class LoginWithCustomIDRequest
    {
        public string TitleId;
        public string CustomId;
        public bool? CreateAccount;
    }

    public class LoginWithAndroidDeviceIDRequest
    {
        public string TitleId;
        public string AndroidDeviceId;
        public string OS;
        public string AndroidDevice;
        public bool? CreateAccount;
    }

    /// <summary>
    /// There is no SessionTicket or EntityToken here, though PlayFab's login result carries both.
    /// </summary>
    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
    }

    public class LinkCustomIDRequest
    {
        public string CustomId;
    }

    public class LinkCustomIDResult { }

    public class LinkAndroidDeviceIDRequest
    {
        public string AndroidDeviceId;
        public string OS;
        public string AndroidDevice;
        public bool? ForceLink;
    }

    public class LinkAndroidDeviceIDResult { }

    public class GetAccountInfoRequest { }

    public class GetAccountInfoResult
    {
        public UserAccountInfo AccountInfo;
    }

    // User data

    public class GetUserDataRequest
    {
        public List<string> Keys;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataResult { }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    /// <summary>
    /// Empty here; PlayFab's result returns the display name that was set.
    /// </summary>
    public class UpdateUserTitleDisplayNameResult { }

    // Cloud script

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class ExecuteCloudScriptResult
    {
        public object FunctionResult;
        public List<LogStatement> Logs;
        public ScriptExecutionError Error;
    }

    // Inventory, containers and virtual currency

    public class GetUserInventoryRequest { }

    public class GetUserInventoryResult
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
    }

    public class ConsumeItemRequest
    {
        public string ItemInstanceId;
        public int ConsumeCount;
    }

    /// <summary>
    /// PlayFab's result also reports RemainingUses, which this one lacks.
    /// </summary>
    public class ConsumeItemResult
    {
        public string ItemInstanceId;
    }

    public class UnlockContainerInstanceRequest
    {
        public string ContainerItemInstanceId;
    }

    public class UnlockContainerItemResult
    {
        public string UnlockedItemInstanceId;
        public Dictionary<string, uint> VirtualCurrency;
        public List<ItemInstance> GrantedItems;
    }

    public class SubtractUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class ModifyUserVirtualCurrencyResult
    {
        public string VirtualCurrency;
        public int BalanceChange;
    }

    // Catalog, news, leaderboards, segments

    public class GetCatalogItemsRequest { }

    public class GetCatalogItemsResult
    {
        public List<CatalogItem> Catalog;
    }

    public class GetTitleNewsRequest { }

    public class GetTitleNewsResult
    {
        public List<TitleNewsItem> News;
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetLeaderboardAroundPlayerRequest
    {
        public string StatisticName;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardAroundPlayerResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetPlayerSegmentsRequest { }

    public class GetPlayerSegmentsResult
    {
        public List<GetSegmentResult> Segments;
    }

    // Push and receipts

    public class AndroidDevicePushNotificationRegistrationRequest
    {
        public string DeviceToken;
        public bool? SendPushNotificationConfirmation;
    }

    public class AndroidDevicePushNotificationRegistrationResult { }

    public class ValidateGooglePlayPurchaseRequest
    {
        public string ReceiptJson;
        public string Signature;
        public string CurrencyCode;
        public uint? PurchasePrice;
    }

    public class ValidateGooglePlayPurchaseResult { }

    public class ValidateIOSReceiptRequest
    {
        public string ReceiptData;
        public string CurrencyCode;
        public int PurchasePrice;
    }

    public class ValidateIOSReceiptResult { }

    /// <summary>
    /// Empty here; PlayFab's request carries the receipt ID, user ID, currency code and purchase
    /// price.
    /// </summary>
    public class ValidateAmazonReceiptRequest { }
}
