// Stand-in for PlayFab.PlayFabClientAPI: the title's server. It answers from its title data and keeps its
// players in a file in the data folder, so accounts, links, user data and inventories outlive a run;
// answers arrive on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;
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
            public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
            public List<ItemInstance> Inventory = new List<ItemInstance>();
        }

        // The title's data, read from PlayFab/TitleData.json beside the build (or the file named by
        // PLAYFAB_TITLE_DATA): its catalog, what a new player is granted, its news, the segments its
        // players are in and the other players' statistics.
        private class Title
        {
            public List<TitleItem> Catalog = new List<TitleItem>();
            public List<string> NewPlayerItems = new List<string>();
            public List<TitleNewsItem> News = new List<TitleNewsItem>();
            public List<GetSegmentResult> Segments = new List<GetSegmentResult>();
            public List<TitlePlayer> Players = new List<TitlePlayer>();
        }

        private class TitleItem
        {
            public string ItemId;
            public string ItemClass;
            public string DisplayName;
            public JToken CustomData;
            public int? UsageCount;
            public int? UsagePeriodSeconds;
            public List<string> Contents;
        }

        private class TitlePlayer
        {
            public string PlayFabId;
            public string DisplayName;
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        private class ServerError : Exception
        {
            public readonly PlayFabErrorCode Code;

            public ServerError(PlayFabErrorCode code, string message) : base(message)
            {
                Code = code;
            }
        }

        // The players live in a file in the data folder, beside the save, read before each call and
        // written when the call changed them; the player logged in on this device is kept by id.
        private const string PlayersFile = "playfab-players.json";
        private static List<Player> players;
        private static Title title;
        private static string currentId;

        public static bool IsClientLoggedIn()
        {
            return currentId != null;
        }

        private static string TitlePath()
        {
            return Environment.GetEnvironmentVariable("PLAYFAB_TITLE_DATA") ?? Path.Combine(AppContext.BaseDirectory, "PlayFab", "TitleData.json");
        }

        // Runs the request on the next frame as the player logged in when it was made,
        // and hands its result or error to the caller's callbacks.
        private static void Call<TResult>(string api, bool needsLogin, Func<Player, TResult> work,
            Action<TResult> resultCallback, Action<PlayFabError> errorCallback, object customData)
        {
            string callerId = currentId;
            // No call here fails for transport reasons; the SDK reports lost connections and
            // timeouts through the error callback, while the only PlayFab errors returned here are
            // the ServerError cases the work throws.
            Engine.Post(() =>
            {
                string file = Path.Combine(Application.persistentDataPath, PlayersFile);
                string before = File.Exists(file) ? File.ReadAllText(file) : "[]";
                players = JsonConvert.DeserializeObject<List<Player>>(before);
                title = JsonConvert.DeserializeObject<Title>(File.ReadAllText(TitlePath()));
                TResult result;
                try
                {
                    Player caller = players.Find(p => p.Id == callerId);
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
                string after = JsonConvert.SerializeObject(players, Formatting.Indented);
                if (after != before)
                {
                    File.WriteAllText(file, after);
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

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
        }

        // A new account holds what the title grants every new player.
        private static Player NewPlayer()
        {
            var player = new Player { Id = NewId() };
            foreach (string itemId in title.NewPlayerItems)
            {
                Grant(player, itemId, null);
            }
            players.Add(player);
            return player;
        }

        private static TitleItem CatalogItem(string itemId)
        {
            TitleItem item = title.Catalog.Find(i => i.ItemId == itemId);
            if (item == null)
            {
                throw new ServerError(PlayFabErrorCode.ItemNotFound, "No catalog item " + itemId);
            }
            return item;
        }

        // A fresh instance of the catalog item in the player's inventory, with its uses and the end of its usage period.
        private static ItemInstance Grant(Player player, string itemId, string bundleParent)
        {
            TitleItem item = CatalogItem(itemId);
            var instance = new ItemInstance
            {
                ItemInstanceId = NewId(),
                ItemId = item.ItemId,
                ItemClass = item.ItemClass,
                DisplayName = item.DisplayName,
                BundleParent = bundleParent,
                RemainingUses = item.UsageCount,
                Expiration = item.UsagePeriodSeconds == null ? null : DateTime.UtcNow.AddSeconds(item.UsagePeriodSeconds.Value)
            };
            player.Inventory.Add(instance);
            return instance;
        }

        // What the player holds: an item whose usage period has ended is gone.
        private static List<ItemInstance> Inventory(Player player)
        {
            player.Inventory.RemoveAll(i => i.Expiration != null && i.Expiration.Value <= DateTime.UtcNow);
            return player.Inventory;
        }

        private static ItemInstance Owned(Player player, string instanceId)
        {
            ItemInstance item = Inventory(player).Find(i => i.ItemInstanceId == instanceId);
            if (item == null)
            {
                throw new ServerError(PlayFabErrorCode.ItemNotFound, "Item not found: " + instanceId);
            }
            return item;
        }

        private static LoginResult LogIn(Func<Player, string> idOf, string key, bool? createAccount,
            Action<Player> attach)
        {
            // Only PlayFabSettings.TitleId is checked and the request's own TitleId is ignored,
            // whereas the SDK uses the request's TitleId when set and falls back to the settings.
            if (string.IsNullOrEmpty(PlayFabSettings.TitleId))
            {
                throw new ServerError(PlayFabErrorCode.InvalidParams, "TitleId must be set");
            }
            if (string.IsNullOrEmpty(key))
            {
                throw new ServerError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
            }
            Player player = players.Find(p => idOf(p) == key);
            bool created = false;
            if (player == null)
            {
                if (createAccount != true)
                {
                    throw new ServerError(PlayFabErrorCode.AccountNotFound, "User not found");
                }
                player = NewPlayer();
                attach(player);
                created = true;
            }
            currentId = player.Id;
            return new LoginResult { PlayFabId = player.Id, NewlyCreated = created };
        }

        // Login and account linking

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // extraHeaders is ignored by every call here, whereas the SDK adds those headers to
            // its HTTP request.
            Call("LoginWithCustomID", false,
                me => LogIn(p => p.CustomId, request.CustomId, request.CreateAccount, p => p.CustomId = request.CustomId),
                resultCallback, errorCallback, customData);
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("LoginWithAndroidDeviceID", false,
                me => LogIn(p => p.AndroidDeviceId, request.AndroidDeviceId, request.CreateAccount, p => p.AndroidDeviceId = request.AndroidDeviceId),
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
                Player owner = players.Find(p => p.CustomId == request.CustomId);
                if (owner != null && owner != me)
                {
                    throw new ServerError(PlayFabErrorCode.LinkedIdentifierAlreadyClaimed, "This Custom ID is already linked to another account");
                }
                if (!string.IsNullOrEmpty(me.CustomId) && me.CustomId != request.CustomId)
                {
                    throw new ServerError(PlayFabErrorCode.AccountAlreadyLinked, "This account already has a Custom ID");
                }
                me.CustomId = request.CustomId;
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
                Player owner = players.Find(p => p.AndroidDeviceId == id);
                if (owner != null && owner != me)
                {
                    if (!force)
                    {
                        throw new ServerError(PlayFabErrorCode.LinkedIdentifierAlreadyClaimed, "This Android device ID is already linked to another account");
                    }
                    owner.AndroidDeviceId = null;
                }
                if (!string.IsNullOrEmpty(me.AndroidDeviceId) && me.AndroidDeviceId != id && !force)
                {
                    throw new ServerError(PlayFabErrorCode.AccountAlreadyLinked, "This account already has an Android device ID");
                }
                me.AndroidDeviceId = id;
                return new LinkAndroidDeviceIDResult();
            }, resultCallback, errorCallback, customData);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Only the custom ID is filled in; PlayFab's account info also holds the PlayFab ID,
            // creation time, title info and the other linked identities.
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
                if (players.Any(p => p != me && p.DisplayName == name) || title.Players.Any(p => p.DisplayName == name))
                {
                    throw new ServerError(PlayFabErrorCode.NameNotAvailable, "Name not available");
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

        // Inventory, containers and virtual currency: each player holds what was granted to them; nobody
        // holds any virtual currency.

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetUserInventory", true, me => new GetUserInventoryResult
            {
                Inventory = new List<ItemInstance>(Inventory(me)),
                VirtualCurrency = new Dictionary<string, int>()
            }, resultCallback, errorCallback, customData);
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("ConsumeItem", true, me =>
            {
                ItemInstance item = Owned(me, request.ItemInstanceId);
                if (item.RemainingUses == null || request.ConsumeCount < 1 || request.ConsumeCount > item.RemainingUses)
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "Cannot consume " + request.ConsumeCount + " of " + item.ItemId);
                }
                item.RemainingUses -= request.ConsumeCount;
                if (item.RemainingUses == 0)
                {
                    me.Inventory.Remove(item);
                }
                return new ConsumeItemResult { ItemInstanceId = item.ItemInstanceId };
            }, resultCallback, errorCallback, customData);
        }

        // Opening a container takes it out of the inventory and grants what the catalog lists in it.
        public static void UnlockContainerInstance(UnlockContainerInstanceRequest request, Action<UnlockContainerItemResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("UnlockContainerInstance", true, me =>
            {
                ItemInstance container = Owned(me, request.ContainerItemInstanceId);
                // Contents are granted exactly as listed; PlayFab containers can also require a
                // key item, roll drop tables and grant virtual currency, none of which this
                // catalog models.
                List<string> contents = CatalogItem(container.ItemId).Contents;
                if (contents == null)
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, container.ItemId + " is not a container");
                }
                me.Inventory.Remove(container);
                return new UnlockContainerItemResult
                {
                    UnlockedItemInstanceId = container.ItemInstanceId,
                    VirtualCurrency = new Dictionary<string, uint>(),
                    GrantedItems = contents.Select(id => Grant(me, id, container.ItemId)).ToList()
                };
            }, resultCallback, errorCallback, customData);
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request,
            Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call<ModifyUserVirtualCurrencyResult>("SubtractUserVirtualCurrency", true,
                me => throw new ServerError(PlayFabErrorCode.InvalidVirtualCurrency, "Invalid virtual currency: " + request.VirtualCurrency),
                resultCallback, errorCallback, customData);
        }

        // Catalog, news, leaderboards, segments: from the title's data.

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetCatalogItems", true, me => new GetCatalogItemsResult
            {
                Catalog = title.Catalog.Select(i => new CatalogItem
                {
                    ItemId = i.ItemId,
                    CustomData = i.CustomData == null ? null : i.CustomData.ToString(Formatting.None)
                }).ToList()
            }, resultCallback, errorCallback, customData);
        }

        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // The whole news list is returned; PlayFab's request takes a Count, ten by default,
            // and its news items also carry an id and a timestamp.
            Call("GetTitleNews", true, me => new GetTitleNewsResult { News = title.News },
                resultCallback, errorCallback, customData);
        }

        // The title's other players with a value of that statistic, highest first. The game writes its
        // player's own statistics through a cloud script, which this title lacks, so the player is not ranked.
        private static List<PlayerLeaderboardEntry> Ranked(string statistic)
        {
            return title.Players.Where(p => p.Statistics.ContainsKey(statistic))
                .OrderByDescending(p => p.Statistics[statistic])
                .Select((p, rank) => new PlayerLeaderboardEntry
                {
                    PlayFabId = p.PlayFabId,
                    DisplayName = p.DisplayName,
                    StatValue = p.Statistics[statistic],
                    Position = rank
                }).ToList();
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetLeaderboard", true, me => new GetLeaderboardResult
            {
                Leaderboard = Ranked(request.StatisticName).Take(request.MaxResultsCount ?? 10).ToList()
            }, resultCallback, errorCallback, customData);
        }

        // An unranked player stands below everyone ranked, so the entries around them are the lowest ones.
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request,
            Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetLeaderboardAroundPlayer", true, me =>
            {
                // PlayFab centers this list on the player and includes the player's own entry,
                // which this list never contains.
                List<PlayerLeaderboardEntry> ranked = Ranked(request.StatisticName);
                return new GetLeaderboardAroundPlayerResult
                {
                    Leaderboard = ranked.Skip(Math.Max(0, ranked.Count - (request.MaxResultsCount ?? 10))).ToList()
                };
            }, resultCallback, errorCallback, customData);
        }

        public static void GetPlayerSegments(GetPlayerSegmentsRequest request, Action<GetPlayerSegmentsResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Every player gets the same list, all of the title data's segments, whereas PlayFab
            // returns only the segments the player belongs to.
            Call("GetPlayerSegments", true, me => new GetPlayerSegmentsResult { Segments = title.Segments },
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
                // The token is only stored, and SendPushNotificationConfirmation is ignored;
                // PlayFab registers the device for push and, when that flag is true, sends a test
                // message.
                me.PushToken = request.DeviceToken;
                return new AndroidDevicePushNotificationRegistrationResult();
            }, resultCallback, errorCallback, customData);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request,
            Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Every receipt is rejected here, while PlayFab checks it with the store and grants
            // the catalog items bought.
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
