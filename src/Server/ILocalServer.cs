/*
 * Declares an internal request handler, set up from a Zenject container, that answers URLRequests
 * through a callback.
 */
using Engine.Net;
using System;
using Zenject;

namespace Server
{
    internal interface ILocalServer
    {
        void init (DiContainer container);

        void call(URLRequest request, Action<object, URLRequest> completeHandler);
    }
}
