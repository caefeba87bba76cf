// Stand-in for Firebase Cloud Messaging (push notifications): the events exist and push never
// fires by itself.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public class FirebaseNotification { public string Title { get; set; } public string Body { get; set; } }
    public class FirebaseMessage
    {
        public string From { get; set; } = "";
        public string MessageId { get; set; } = "";
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
        public FirebaseNotification Notification { get; set; }
    }
    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }
        public string Token { get; }
    }
    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
        public FirebaseMessage Message { get; }
    }
    public static class FirebaseMessaging
    {
        /// <summary>
        /// The stub never raises this, unlike the real SDK.
        /// </summary>
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
        public static bool TokenRegistrationOnInitEnabled { get; set; } = true;
    }
}
