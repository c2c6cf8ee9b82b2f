// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): like the service, it hands the app this device's
// registration token on a later frame once the app subscribes to TokenReceived; no message ever arrives.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace Firebase.Messaging
{
    public class FirebaseNotification { }

    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; internal set; }
        public FirebaseNotification Notification { get; internal set; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }

        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }
    }

    public static class FirebaseMessaging
    {
        private static EventHandler<TokenReceivedEventArgs> tokenReceived;

        // The token names this app on this device.
        private static string DeviceToken()
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Application.identifier + "/" + SystemInfo.deviceUniqueIdentifier)));
        }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                tokenReceived += value;
                Engine.Post(() =>
                {
                    if (tokenReceived != null && Array.IndexOf(tokenReceived.GetInvocationList(), value) >= 0)
                    {
                        value(null, new TokenReceivedEventArgs(DeviceToken()));
                    }
                });
            }
            remove
            {
                tokenReceived -= value;
            }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
