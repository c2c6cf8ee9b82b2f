// Stand-in for PlayFab.PlayFabClientAPI: an in-memory title server for one run; answers arrive on a later frame.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine.StandIn;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        private class Player
        {
            public string Id;
            public string CustomId;
            public string AndroidDeviceId;
            public string DisplayName;
            public string PushToken;
            public readonly Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
        }

        private class ServerError : Exception
        {
            public readonly PlayFabErrorCode Code;

            public ServerError(PlayFabErrorCode code, string message) : base(message)
            {
                Code = code;
            }
        }

        private static readonly Dictionary<string, Player> byCustomId = new Dictionary<string, Player>();
        private static readonly Dictionary<string, Player> byDeviceId = new Dictionary<string, Player>();
        private static readonly List<Player> players = new List<Player>();
        private static Player current;

        public static bool IsClientLoggedIn()
        {
            return current != null;
        }

        // Runs the request on the next frame as the player logged in when it was made,
        // and hands its result or error to the caller's callbacks.
        private static void Call<TResult>(string api, bool needsLogin, Func<Player, TResult> work,
            Action<TResult> resultCallback, Action<PlayFabError> errorCallback, object customData)
        {
            Player caller = current;
            Engine.Post(() =>
            {
                TResult result;
                try
                {
                    if (needsLogin && caller == null)
                    {
                        throw new ServerError(PlayFabErrorCode.NotLoggedIn, "Must be logged in to call this method");
                    }
                    result = work(caller);
                }
                catch (ServerError e)
                {
                    if (errorCallback != null)
                    {
                        errorCallback(MakeError(api, e, customData));
                    }
                    return;
                }
                if (resultCallback != null)
                {
                    resultCallback(result);
                }
            });
        }

        private static PlayFabError MakeError(string api, ServerError e, object customData)
        {
            bool auth = e.Code == PlayFabErrorCode.NotLoggedIn;
            return new PlayFabError
            {
                ApiEndpoint = "/Client/" + api,
                HttpCode = auth ? 401 : 400,
                HttpStatus = auth ? "Unauthorized" : "BadRequest",
                Error = e.Code,
                ErrorMessage = e.Message,
                CustomData = customData
            };
        }

        private static Player NewPlayer()
        {
            var player = new Player { Id = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
            players.Add(player);
            return player;
        }

        private static LoginResult LogIn(Dictionary<string, Player> index, string key, bool? createAccount,
            Action<Player> attach)
        {
            if (string.IsNullOrEmpty(PlayFabSettings.TitleId))
            {
                throw new ServerError(PlayFabErrorCode.InvalidParams, "TitleId must be set");
            }
            if (string.IsNullOrEmpty(key))
            {
                throw new ServerError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
            }
            Player player;
            bool created = false;
            if (!index.TryGetValue(key, out player))
            {
                if (createAccount != true)
                {
                    throw new ServerError(PlayFabErrorCode.AccountNotFound, "User not found");
                }
                player = NewPlayer();
                attach(player);
                index[key] = player;
                created = true;
            }
            current = player;
            return new LoginResult { PlayFabId = player.Id, NewlyCreated = created };
        }

        // Login and account linking

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("LoginWithCustomID", false,
                me => LogIn(byCustomId, request.CustomId, request.CreateAccount, p => p.CustomId = request.CustomId),
                resultCallback, errorCallback, customData);
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("LoginWithAndroidDeviceID", false,
                me => LogIn(byDeviceId, request.AndroidDeviceId, request.CreateAccount, p => p.AndroidDeviceId = request.AndroidDeviceId),
                resultCallback, errorCallback, customData);
        }

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("LinkCustomID", true, me =>
            {
                if (string.IsNullOrEmpty(request.CustomId))
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                }
                Player owner;
                if (byCustomId.TryGetValue(request.CustomId, out owner) && owner != me)
                {
                    throw new ServerError(PlayFabErrorCode.LinkedIdentifierAlreadyClaimed, "This Custom ID is already linked to another account");
                }
                if (!string.IsNullOrEmpty(me.CustomId) && me.CustomId != request.CustomId)
                {
                    throw new ServerError(PlayFabErrorCode.AccountAlreadyLinked, "This account already has a Custom ID");
                }
                me.CustomId = request.CustomId;
                byCustomId[request.CustomId] = me;
                return new LinkCustomIDResult();
            }, resultCallback, errorCallback, customData);
        }

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("LinkAndroidDeviceID", true, me =>
            {
                string id = request.AndroidDeviceId;
                if (string.IsNullOrEmpty(id))
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                }
                bool force = request.ForceLink == true;
                Player owner;
                if (byDeviceId.TryGetValue(id, out owner) && owner != me)
                {
                    if (!force)
                    {
                        throw new ServerError(PlayFabErrorCode.LinkedIdentifierAlreadyClaimed, "This Android device ID is already linked to another account");
                    }
                    owner.AndroidDeviceId = null;
                }
                if (!string.IsNullOrEmpty(me.AndroidDeviceId) && me.AndroidDeviceId != id)
                {
                    if (!force)
                    {
                        throw new ServerError(PlayFabErrorCode.AccountAlreadyLinked, "This account already has an Android device ID");
                    }
                    byDeviceId.Remove(me.AndroidDeviceId);
                }
                me.AndroidDeviceId = id;
                byDeviceId[id] = me;
                return new LinkAndroidDeviceIDResult();
            }, resultCallback, errorCallback, customData);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetAccountInfo", true, me => new GetAccountInfoResult
            {
                AccountInfo = new UserAccountInfo
                {
                    CustomIdInfo = me.CustomId == null ? null : new UserCustomIdInfo { CustomId = me.CustomId }
                }
            }, resultCallback, errorCallback, customData);
        }

        // User data and display name

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetUserData", true, me =>
            {
                var data = new Dictionary<string, UserDataRecord>();
                foreach (var pair in me.Data)
                {
                    if (request.Keys == null || request.Keys.Count == 0 || request.Keys.Contains(pair.Key))
                    {
                        data[pair.Key] = new UserDataRecord { Value = pair.Value.Value, Permission = pair.Value.Permission };
                    }
                }
                return new GetUserDataResult { Data = data };
            }, resultCallback, errorCallback, customData);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("UpdateUserData", true, me =>
            {
                var permission = request.Permission ?? UserDataPermission.Private;
                if (request.Data != null)
                {
                    foreach (var pair in request.Data)
                    {
                        if (pair.Value == null)
                        {
                            me.Data.Remove(pair.Key);
                        }
                        else
                        {
                            me.Data[pair.Key] = new UserDataRecord { Value = pair.Value, Permission = permission };
                        }
                    }
                }
                if (request.KeysToRemove != null)
                {
                    foreach (var key in request.KeysToRemove)
                    {
                        me.Data.Remove(key);
                    }
                }
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback, customData);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request,
            Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("UpdateUserTitleDisplayName", true, me =>
            {
                string name = request.DisplayName;
                if (name == null || name.Length < 3 || name.Length > 25)
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "DisplayName must be between 3 and 25 characters");
                }
                foreach (var other in players)
                {
                    if (other != me && other.DisplayName == name)
                    {
                        throw new ServerError(PlayFabErrorCode.NameNotAvailable, "Name not available");
                    }
                }
                me.DisplayName = name;
                return new UpdateUserTitleDisplayNameResult();
            }, resultCallback, errorCallback, customData);
        }

        // Cloud script: this title has none uploaded.

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // The one function with something behind it here is the server's clock.
            if (request.FunctionName == "UnixCheck")
            {
                Call("ExecuteCloudScript", true, me => new ExecuteCloudScriptResult
                {
                    Logs = new List<LogStatement>(),
                    FunctionResult = new Newtonsoft.Json.Linq.JObject { ["unixtime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() }
                }, resultCallback, errorCallback, customData);
                return;
            }
            Call("ExecuteCloudScript", true, me => new ExecuteCloudScriptResult
            {
                Logs = new List<LogStatement>(),
                Error = new ScriptExecutionError
                {
                    Error = "CloudScriptNotFound",
                    Message = "No function named " + request.FunctionName + " exists in this title's cloud script"
                }
            }, resultCallback, errorCallback, customData);
        }

        // Inventory, containers and virtual currency: the title grants nothing, so all stay empty.

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetUserInventory", true, me => new GetUserInventoryResult
            {
                Inventory = new List<ItemInstance>(),
                VirtualCurrency = new Dictionary<string, int>()
            }, resultCallback, errorCallback, customData);
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call<ConsumeItemResult>("ConsumeItem", true,
                me => throw new ServerError(PlayFabErrorCode.ItemNotFound, "Item not found: " + request.ItemInstanceId),
                resultCallback, errorCallback, customData);
        }

        public static void UnlockContainerInstance(UnlockContainerInstanceRequest request, Action<UnlockContainerItemResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call<UnlockContainerItemResult>("UnlockContainerInstance", true,
                me => throw new ServerError(PlayFabErrorCode.ItemNotFound, "Item not found: " + request.ContainerItemInstanceId),
                resultCallback, errorCallback, customData);
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request,
            Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call<ModifyUserVirtualCurrencyResult>("SubtractUserVirtualCurrency", true,
                me => throw new ServerError(PlayFabErrorCode.InvalidVirtualCurrency, "Invalid virtual currency: " + request.VirtualCurrency),
                resultCallback, errorCallback, customData);
        }

        // Catalog, news, leaderboards, segments: nothing on this server.

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetCatalogItems", true, me => new GetCatalogItemsResult { Catalog = new List<CatalogItem>() },
                resultCallback, errorCallback, customData);
        }

        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetTitleNews", true, me => new GetTitleNewsResult { News = new List<TitleNewsItem>() },
                resultCallback, errorCallback, customData);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetLeaderboard", true, me => new GetLeaderboardResult { Leaderboard = new List<PlayerLeaderboardEntry>() },
                resultCallback, errorCallback, customData);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request,
            Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetLeaderboardAroundPlayer", true,
                me => new GetLeaderboardAroundPlayerResult { Leaderboard = new List<PlayerLeaderboardEntry>() },
                resultCallback, errorCallback, customData);
        }

        public static void GetPlayerSegments(GetPlayerSegmentsRequest request, Action<GetPlayerSegmentsResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetPlayerSegments", true, me => new GetPlayerSegmentsResult { Segments = new List<GetSegmentResult>() },
                resultCallback, errorCallback, customData);
        }

        // Push registration and receipts

        public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request,
            Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("AndroidDevicePushNotificationRegistration", true, me =>
            {
                if (string.IsNullOrEmpty(request.DeviceToken))
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                }
                me.PushToken = request.DeviceToken;
                return new AndroidDevicePushNotificationRegistrationResult();
            }, resultCallback, errorCallback, customData);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request,
            Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call<ValidateGooglePlayPurchaseResult>("ValidateGooglePlayPurchase", true,
                me => throw new ServerError(PlayFabErrorCode.InvalidReceipt, "Receipt could not be validated"),
                resultCallback, errorCallback, customData);
        }

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request,
            Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call<ValidateIOSReceiptResult>("ValidateIOSReceipt", true,
                me => throw new ServerError(PlayFabErrorCode.InvalidReceipt, "Receipt could not be validated"),
                resultCallback, errorCallback, customData);
        }
    }
}
