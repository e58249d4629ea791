using LitJson;
using Engine.Net;
using Engine.Facades;

namespace Server
{
    public interface ISItem
    {
        /// <summary>
        /// Takes item ids as one string, not a collection.
        /// </summary>
        void useItems(string idsList);
    }
}
