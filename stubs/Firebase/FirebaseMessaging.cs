// Stands in for Firebase Cloud Messaging (namespace Firebase.Messaging). There is no push service:
// the token event exists for the game to subscribe to, and nothing raises it.
using System;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }
    }
}
