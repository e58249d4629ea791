// Stands in for Firebase Cloud Messaging (namespace Firebase.Messaging). There is no push service:
// the token event exists for the game to subscribe to, and only a test raises it
// (FirebaseMessaging.receiveToken).
using System;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

        public static void receiveToken(string token)
        {
            TokenReceived?.Invoke(null, new TokenReceivedEventArgs(token));
        }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }
}
