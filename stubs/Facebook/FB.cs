// Stand-in for the Facebook SDK (Facebook.Unity): initialises on a later frame, no one is logged in, app events are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult { }

    public interface ILoginResult : IResult { }

    internal class LoginResult : ILoginResult { }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            // This is fixed at false, even after a login call; the SDK reports true while a
            // current access token exists.
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            Engine.Post(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[Facebook] ActivateApp");
        }

        // No Facebook account on this device: the login dialog answers cancelled.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Console.WriteLine("[Facebook] LogInWithReadPermissions " + string.Join(",", permissions ?? Enumerable.Empty<string>()));
            Engine.Post(() =>
            {
                if (callback != null)
                {
                    // The result passed here carries no access token, error or cancelled flag,
                    // unlike the SDK's login result, which reports them.
                    callback(new LoginResult());
                }
            });
        }

        public static void LogOut()
        {
            Console.WriteLine("[Facebook] LogOut");
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("[Facebook] LogPurchase " + logPurchase + " " + currency + Format(parameters));
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("[Facebook] LogAppEvent " + logEvent + " " + valueToSum + Format(parameters));
        }

        private static string Format(Dictionary<string, object> parameters)
        {
            if (parameters == null)
            {
                return string.Empty;
            }
            return " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }

    public static class Utilities
    {
        public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
        {
            object found;
            if (dictionary != null && dictionary.TryGetValue(key, out found) && found is T typed)
            {
                value = typed;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
