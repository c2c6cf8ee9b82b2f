// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the events exist and never fire (no device token, no pushes).
using System;
using System.Collections.Generic;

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
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
