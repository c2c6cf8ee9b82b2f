// Stand-in for Firebase Remote Config (Firebase.RemoteConfig, static API): no overrides on the server, so every value is the game's default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Throttled,
        Error
    }

    public class ConfigSettings { }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
    }

    public struct ConfigValue
    {
        private readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public string StringValue
        {
            get { return text ?? string.Empty; }
        }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly object gate = new object();
        private static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        private static readonly ConfigInfo info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        public static ConfigSettings Settings { get; set; } = new ConfigSettings();

        public static ConfigInfo Info
        {
            get { return info; }
        }

        public static IEnumerable<string> Keys
        {
            get
            {
                lock (gate)
                {
                    return defaults.Keys.ToList();
                }
            }
        }

        public static void SetDefaults(IDictionary<string, object> defaultsMap)
        {
            lock (gate)
            {
                defaults.Clear();
                foreach (var pair in defaultsMap)
                {
                    defaults[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                }
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (gate)
            {
                string text;
                defaults.TryGetValue(key, out text);
                return new ConfigValue(text);
            }
        }

        public static IEnumerable<string> GetKeysByPrefix(string prefix)
        {
            lock (gate)
            {
                return defaults.Keys.Where(k => k.StartsWith(prefix ?? string.Empty, StringComparison.Ordinal)).ToList();
            }
        }

        /// <summary>
        /// The cache expiration is ignored, no request is made, and the status turns to Success at
        /// once. The Firebase SDK contacts the server, so its fetch can fail or be throttled.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            info.LastFetchStatus = LastFetchStatus.Success;
            return Task.CompletedTask;
        }

        // Nothing was fetched that differs from the defaults, so there is nothing to activate.
        public static bool ActivateFetched()
        {
            return false;
        }
    }
}
