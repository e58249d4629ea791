/*
 * Declares a server-polling controller that is initialized, processes untyped responses and
 * reports through allowSendRequest whether a request may be sent.
 */
using UnityEngine;
using Net;

namespace LogSupport
{
    public interface IResourcesAccruingController 
    {
        void init ();
        void startPollingServer();
        void processResponse(object data);
        bool allowSendRequest { get; }
    }
}
