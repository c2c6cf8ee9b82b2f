// Stand-in for Firebase Analytics (Firebase.Analytics): events, user id and user properties are printed to stdout.
using System;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        /// <summary>
        /// Only string and double constructors exist in this stub, while the Firebase SDK also has
        /// one for long. An int argument therefore binds to double here, where the SDK would pick
        /// its long overload.
        /// </summary>
        public Parameter(string parameterName, double parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public override string ToString()
        {
            return name + "=" + Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventAppOpen = "app_open";
        public const string EventBeginCheckout = "begin_checkout";
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string EventShare = "share";
        public const string EventUnlockAchievement = "unlock_achievement";

        public const string ParameterAchievementId = "achievement_id";
        public const string ParameterContent = "content";
        public const string ParameterContentType = "content_type";
        public const string ParameterCurrency = "currency";
        public const string ParameterLevel = "level";
        public const string ParameterScore = "score";
        public const string ParameterTransactionId = "transaction_id";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        public static void LogEvent(string name)
        {
            Console.WriteLine("[Firebase] LogEvent " + name);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Console.WriteLine("[Firebase] LogEvent " + name + " {" + string.Join(", ", parameters.Select(p => p.ToString())) + "}");
        }

        public static void SetUserId(string userId)
        {
            Console.WriteLine("[Firebase] SetUserId " + userId);
        }

        public static void SetUserProperty(string name, string property)
        {
            Console.WriteLine("[Firebase] SetUserProperty " + name + "=" + property);
        }
    }
}
