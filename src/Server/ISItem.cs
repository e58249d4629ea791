/*
 * Declares a single call that uses items given as one ID-list string.
 */
using LitJson;
using Engine.Net;

namespace Server
{
    public interface ISItem
    {
        void useItems(string idsList);
    }
}
